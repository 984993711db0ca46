using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using BaseTypes;
using NoPCL;

namespace Providers.InternetTV
{
    /// <summary>
    /// The internet TV/radio list files (one file per list, "&lt;list ID&gt;.itv" in the
    /// "InternetTV" folder of the application data).
    /// </summary>
    public class ItvFormat
    {
        public enum EChannelTypeSelector
        {
            All,
            TV,
            Radio
        }

        public static ItvFormat _m = new ItvFormat();

        const string MD5_SECTION = "ItvListsMd5";

        public static PclFile GetListFileName(string listID)
        {
            return PEMain.st.InitParameters.ApplicationDataPath.OpenOrCreateFolder("InternetTV").OpenFileInfo(listID + ".itv");
        }

        /// <summary>
        /// Compares the MD5 of the list file with the one stored at the last call and stores the
        /// new one; true when the file changed (or appeared).
        /// </summary>
        public bool IsUpdateMd5AndDetectIfChanged(string listID)
        {
            PclFile f = GetListFileName(listID);
            string md5 = "";
            try
            {
                if (f.IsExists())
                {
                    using (System.IO.Stream s = f.OpenExistsStreamForRead())
                    using (MD5 h = MD5.Create())
                    {
                        md5 = Convert.ToBase64String(h.ComputeHash(s));
                    }
                    f.AfterCloseLastStream();
                }
            }
            catch
            {
                return false;
            }
            Tools.NetIniFile ini = PEMain.st.peConfig;
            if (ini == null)
                return false;
            string old = ini.ReadString(MD5_SECTION, listID, "");
            if (old == md5)
                return false;
            ini.WriteString(MD5_SECTION, listID, md5);
            ini.Save();
            return md5 != "";
        }

        /// <summary>
        /// Reads the entries of a list file; sel keeps only TV or only radio entries.
        /// </summary>
        public static List<COnlineTvChannel> Load5(string listID, PclFile file, EChannelTypeSelector sel)
        {
            // FILL: parse the list file (the internet TV list format: per entry name, URL, genre,
            // TV/radio flag, optional logo; M3U with #EXTINF is accepted too) into
            // COnlineTvChannel with m_ListID = listID, keeping only sel (All / TV / Radio). A
            // missing or unreadable file gives an empty list (never null). Caller:
            // InternetTVProvider.Import:170 (an empty result keeps the user list unchanged).
            throw new NotImplementedException("FILL");
        }

        /// <summary>
        /// Turns list entries into channels of the list's device (by m_ListID), in list order.
        /// </summary>
        public static List<Channel> GetNormalChannels(List<COnlineTvChannel> list)
        {
            List<Channel> result = new List<Channel>();
            int index = 1;
            foreach (COnlineTvChannel c in list)
            {
                Channel ch = new Channel();
                c.GetAsEngineChannel(ch, ListIDManager.GetVirtualDeviceID(c.m_ListID), index++);
                result.Add(ch);
            }
            Tools.ItvFunctions.UpdateOnlyUniqChannelID(result.Count > 0 ? result[0].m_ID.m_DevID : new DeviceID(0), result);
            return result;
        }
    }
}
