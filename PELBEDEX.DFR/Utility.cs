using System.Collections.Generic;
using System.Linq;

namespace PELBEDEX.DFR
{
    /// <summary>
    /// Text helpers for the language and location tables.
    /// </summary>
    public static class Utility
    {
        /// <summary>
        /// The language's table text for the text's key; the text itself when the table or the key
        /// is missing.
        /// </summary>
        public static string ConvertToSelectedLang(string text, string language)
        {
            Dictionary<string, Dictionary<string, string>> languages = DFRApplication.thisApp?.DictionaryLanguages;
            if (languages != null
                && language != null
                && languages.TryGetValue(language, out Dictionary<string, string> table)
                && table.TryGetValue(ConvertToKeyLang(text), out string translated))
            {
                return translated;
            }

            return text;
        }

        /// <summary>
        /// The key a text is stored under in the language tables, the same for the shipped tables
        /// and an imported workbook: its letters and digits.
        /// </summary>
        public static string ConvertToKeyLang(string text)
        {
            return RemoveSpecialCharacters(text);
        }

        /// <summary>
        /// Keeps the letters and digits of the text, so that it can stand before the "|" of a
        /// table line.
        /// </summary>
        public static string RemoveSpecialCharacters(string text)
        {
            return new string(text.Where(char.IsLetterOrDigit).ToArray());
        }
    }
}
