namespace CPC.UI
{
    /// <summary>
    /// The "open URL" dialog's choice to put opened URLs into the channel list.
    /// </summary>
    public static class OpenUrlManager
    {
        static bool _bAddChannelToList = false;

        /// <summary>
        /// The choice for the URL playing now (taken when it was opened).
        /// </summary>
        public static bool bCurrentAddChannelToList = false;

        public static void LoadSettings()
        {
            _bAddChannelToList = UIOptions.Ini.ReadBool("UI", "AddOpenedUrlToList", false);
        }

        public static bool bAddChannelToList
        {
            get { return _bAddChannelToList; }
            set
            {
                _bAddChannelToList = value;
                UIOptions.Ini.WriteBool("UI", "AddOpenedUrlToList", value);
            }
        }
    }
}
