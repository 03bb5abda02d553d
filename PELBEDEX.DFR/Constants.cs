using System.Collections.Generic;

namespace PELBEDEX.DFR
{
    /// <summary>
    /// The tables the export lists when no Languages.ini or Locations.ini exists: name -> header.
    /// </summary>
    public static class Constants
    {
        public static Dictionary<string, string> Languages { get; } = new Dictionary<string, string> { { "EN", "English" } };

        public static Dictionary<string, string> Locations { get; } = new Dictionary<string, string> { { "US", "United States" } };
    }
}
