namespace PELBEDEX.DFR
{
    /// <summary>
    /// Records the weaver versions used to build the PropertyChanged notifications.
    /// </summary>
    internal class ProcessedByFody
    {
        /// <summary>
        /// The version of Fody used in this weave.
        /// </summary>
        internal const string FodyVersion = "6.1.1.0";
        /// <summary>
        /// The version of PropertyChanged used in this weave.
        /// </summary>
        internal const string PropertyChanged = "3.2.8.0";
    }
}
