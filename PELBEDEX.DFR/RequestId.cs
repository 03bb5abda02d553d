namespace PELBEDEX.DFR
{
    /// <summary>
    /// Identify current request user performed
    /// </summary>
    public enum RequestId
    {
        /// <summary>
        /// No request pending.
        /// </summary>
        None = 0,
        LoadRFAFile = 1,
        LoadDWGFile = 2
    }
}
