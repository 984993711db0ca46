using System.Collections.Generic;
using System.IO;
using BaseTypes;
using NoPCL;

namespace Providers.Satellite.TranspondersBase
{
    /// <summary>
    /// IPTV "mux tables": playlists (*.m3u, *.m3u8) in the IPTV transponder folders, offered as
    /// transponder lists.
    /// </summary>
    class M3uFormatMuxTables
    {
        /// <summary>
        /// One entry per playlist, user folder first; a name found in both folders is listed once.
        /// </summary>
        public static void LoadTranspondersListInfoLists(List<ListInfo> list)
        {
            TransponderList tl = new TransponderList();
            HashSet<string> seen = new HashSet<string>();
            foreach (bool user in new bool[] { true, false })
            {
                PclFolder folder = tl.GetTranspondersPath2(ETunerTypes.IPTV, user);
                if (folder == null || !folder.DirectoryExists())
                    continue;
                foreach (string mask in new string[] { "*.m3u", "*.m3u8" })
                {
                    foreach (string name in folder.GetShortFileNames(mask))
                    {
                        string id = Path.GetFileNameWithoutExtension(name);
                        if (!seen.Add(id.ToLowerInvariant()))
                            continue;
                        ListInfo li = new ListInfo();
                        li.m_ID = new CTransponderListID(ETunerTypes.IPTV, id);
                        li.Caption = id;
                        list.Add(li);
                    }
                }
            }
        }
    }
}
