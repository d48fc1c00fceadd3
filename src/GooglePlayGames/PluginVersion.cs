namespace GooglePlayGames
{
    /// <summary>Version number constants for the Play Games plugin.</summary>
    public class PluginVersion
    {
        /// <summary>
        /// Kept by hand beside VersionString; update both together.
        /// </summary>
        public const int VersionInt = 2321;
        public const string VersionString = "0.9.11";

        // Play Services-specific constants.
        public const long MinGmsCoreVersionCode = 6111000L;
    }
}
