using System.Collections.Generic;
using BaseTypes;
using NoPCL;

namespace ExchangeHub
{
    /// <summary>
    /// Channel logos downloaded from the providers, kept in the "Logos" folder of the application
    /// data.
    /// </summary>
    public class LogosDownloader
    {
        public delegate void UpdateChLogoEventHandler(ChannelID id);
        /// <summary>
        /// A channel's logo file was replaced.
        /// </summary>
        public static event UpdateChLogoEventHandler OnUpdateChLogoEvent = null;

        /// <summary>
        /// Tells the UI that the logo of the channel id is new.
        /// </summary>
        public static void RaiseUpdateChLogo(ChannelID id)
        {
            UpdateChLogoEventHandler ev = OnUpdateChLogoEvent;
            if (ev != null)
                ev(id);
        }

        public static PclFolder GetLogosFolder()
        {
            return PEMain.st.InitParameters.ApplicationDataPath.OpenOrCreateFolder("Logos");
        }

        /// <summary>
        /// Every folder that holds logos (for the disk usage page).
        /// </summary>
        public static List<PclFolder> GetLogoFolders()
        {
            List<PclFolder> list = new List<PclFolder>();
            PclFolder f = GetLogosFolder();
            list.Add(f);
            foreach (string sub in f.GetDirectoriesShortNames())
                list.Add(f.OpenDirInfo(sub));
            return list;
        }
    }
}
