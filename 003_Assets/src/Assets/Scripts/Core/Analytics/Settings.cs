namespace SydaNex.Analytics
{
    /// <summary>
    /// Where and what the analytics sends: the descriptor's defaults, replaced in part by the remote settings.
    /// </summary>
    public class Settings
    {
        public string AppKey { get; set; }
        public string EndPoint { get; set; }

        /// <summary>
        /// Milliseconds between two flushes while the game has focus (0: the default for the build)
        /// </summary>
        public int FlushInterval { get; set; }
        public string SelfHostURL { get; set; }

        /// <summary>
        /// Comma separated event names, or "*" for all
        /// </summary>
        public string Include { get; set; }

        /// <summary>
        /// Comma separated event names, or "*" for all
        /// </summary>
        public string Exclude { get; set; }
    }
}
