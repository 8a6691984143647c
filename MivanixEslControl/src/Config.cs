namespace Mivanix.EslControl
{
    /// <summary>
    /// Switches of the library: logging of the raw exchange with the stations, of messages, and
    /// whether labels may roam between base stations.
    /// </summary>
    public static class Config
    {
        public static bool LogComm { get; set; }
        public static bool LogMessages { get; set; }
        public static bool RoamingEnabled { get; set; }
    }
}
