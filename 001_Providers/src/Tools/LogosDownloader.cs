using System.Collections.Generic;
using NoPCL;

namespace Tools
{
    /// <summary>
    /// Channel logos downloaded from the providers, kept in the "Logos" folder of the application
    /// data.
    /// </summary>
    public class LogosDownloader
    {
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
