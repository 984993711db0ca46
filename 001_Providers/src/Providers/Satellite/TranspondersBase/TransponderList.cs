/*
 * Reads and writes tuner channel lists on disk, with one branch for each tuner type. Two roots are
 * used, each holding one subfolder per type: a "Transponders" folder under the application path
 * and one under the user data path. LoadTranspondersListInfoLists lists the lists that can be
 * chosen. LoadTranspondersList and LoadNewTerristeralTransponderList load the rows of one chosen
 * list. SaveTranspondersList writes edits to the user folder, and the loaders prefer those saved
 * files to the application copies unless the caller forces the original. Terrestrial, cable and
 * ATSC lists use a text format of region:/city: blocks, IPTV uses M3U playlists, and the remaining
 * types use INI sections. Most file errors are caught and ignored, so callers get an empty or
 * partly filled list rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using BaseTypes;
using Tools;
using NoPCL;

namespace Providers.Satellite.TranspondersBase
{
    /// <summary>
    /// Also acts as the IComparer that LoadTranspondersListInfoLists passes to List.Sort, ordering
    /// entries by their m_ID.
    /// </summary>
    class TransponderList : IComparer<ListInfo>
    {
        /// <summary>
        /// Root for lists shipped with the application. If that folder cannot be opened it is set
        /// to the user root, and SetRootPathForTransponders can replace it later.
        /// </summary>
        PclFolder m_BaseAppDirecotry = null;
        /// <summary>
        /// Root under the user data path. Every save method writes below it.
        /// </summary>
        PclFolder m_BaseUserDirecotry = null;

        public TransponderList()
        {
            // Any exception while opening the application folder is swallowed, so construction
            // goes on with the fallback below.
            try
            {
                {
                    m_BaseAppDirecotry = PEMain.st.InitParameters.ApplicationRootPath.OpenOrCreateFolder("Transponders");
                }
            }
            catch { }
            // This call is outside the try, so a failure to open or create the user folder
            // propagates out of the constructor.
            m_BaseUserDirecotry = PEMain.st.InitParameters.ApplicationDataPath.OpenOrCreateFolder("Transponders");
            // After this fallback both roots point at the same folder, and NeedCheckAppFolder then
            // sees equal paths and skips a second read.
            if (m_BaseAppDirecotry == null)
                m_BaseAppDirecotry = m_BaseUserDirecotry;
        }

        /// <summary>
        /// Replaces only the application root. The user root set by the constructor stays
        /// unchanged.
        /// </summary>
        internal void SetRootPathForTransponders(PclFolder path)
        {
            m_BaseAppDirecotry = path;
        }

        /// <summary>
        /// Maps a tuner type to its subfolder name. DVB-T and DVB-T2 share "TerFiles", and every
        /// type not listed (satellite DVBS2, for example) gets "", so its files sit directly in the
        /// root.
        /// </summary>
        string GetSubFolderByType(ETunerTypes type)
        {
            switch (type)
            {
                default:
                    return "";


                case ETunerTypes.DVBT:
                case ETunerTypes.DVBT2:
                    return "TerFiles";


                case ETunerTypes.ATSC:
                    return "ATSC";

                case ETunerTypes.Analog:
                    return "AnalogTv";

                case ETunerTypes.IPTV:
                    return "IPTV";

                case ETunerTypes.InternetTV:
                    return "InternetTV";

                case ETunerTypes.CableT:
                    return "CabFiles";
            }
        }


        /// <summary>
        /// With user set, the subfolder is opened or created in the user root. Otherwise it is only
        /// opened in the application root, and some callers test the result for null or call
        /// DirectoryExists before reading.
        /// </summary>
        public PclFolder GetTranspondersPath2(ETunerTypes type, bool user)
        {
            string sPath = GetSubFolderByType(type);

            if (user) return m_BaseUserDirecotry.OpenOrCreateFolder(sPath);
            else return m_BaseAppDirecotry.OpenDirInfo(sPath);
        }

        /// <summary>
        /// Decides whether to read the application folder after the user folder gave count entries.
        /// Count 0 with app "/a" and user "/u" returns true. Count 0 with equal paths returns
        /// false, because the same empty result would come back. Any nonzero count returns false.
        /// </summary>
        public static bool NeedCheckAppFolder(int count, PclFolder userFolder, PclFolder appFolder)
        {
            if (count != 0) return false;
            if (appFolder == null) return false;
            if (userFolder == null) return true;
            if (appFolder.GetPath() == userFolder.GetPath()) return false;
            return true;
        }

        /// <summary>
        /// Appends region entries to list and does not clear it, because the caller does that. The
        /// user folder's index is used as long as it yields at least one entry, and only an empty
        /// result falls back to the application folder.
        /// </summary>
        void LoadTranspondersListInfoListsNewTerristeral(ETunerTypes type, List<ListInfo> list)
        {
            PclFolder pathUser = GetTranspondersPath2(type, true);
            PclFolder pathApp = GetTranspondersPath2(type, false);
            // A null user folder counts as an empty result. NeedCheckAppFolder then gets count 0
            // and userFolder null, and returns true when an application folder exists.
            List<ListInfo> lis = pathUser == null ? new List<ListInfo>() : LoadTranspondersListInfoListsNewTerristeral2(type, pathUser);

            if (NeedCheckAppFolder(lis.Count, pathUser, pathApp))
            {
                lis = LoadTranspondersListInfoListsNewTerristeral2(type, pathApp);
            }
            list.AddRange(lis);
        }

        /// <summary>
        /// Parses the index file: "list.txt" for ATSC and "all.list" for every other type. Blocks
        /// are separated by blank lines. A block's region: and city: lines become one ListInfo when
        /// the block ends; transponder rows and every other line are skipped here.
        /// </summary>
        List<ListInfo> LoadTranspondersListInfoListsNewTerristeral2(ETunerTypes type, PclFolder folder)
        {
            List<ListInfo> list2 = new List<ListInfo>();
            // The file name must match the one LoadNewTerristeralTransponderList reads from the
            // application folder for the same type.
            string lst = type == ETunerTypes.ATSC ? "list.txt" : "all.list";
            PclFile file = folder.OpenFileInfo(lst);
            if (file.IsExists())
            {
                try
                {
                    using (Stream stm = file.OpenExistsStreamForRead())
                    {
                        using (TextReader str = new StreamReader(stm))
                        {
                            string region = "";
                            string city = "";
                            while (true)
                            {
                                string line = str.ReadLine();
                                // At end of file line stays null, so it takes the empty-line
                                // branch below, which first flushes the last block and then
                                // breaks.
                                if (line != null) line = line.Trim();
                                if (string.IsNullOrEmpty(line))
                                {
                                    // A block without a region: line is dropped, even if it has a
                                    // city: line.
                                    if (!string.IsNullOrEmpty(region))
                                    {
                                        ListInfo item = new ListInfo();
                                        item.m_Region = region;
                                        item.m_City = city;
                                        item.m_ID = ListInfo.GetRegionID(type, region, city);
                                        list2.Add(item);
                                    }
                                    region = "";
                                    city = "";
                                    if (line == null)
                                    {
                                        break;
                                    }
                                    continue;
                                }
                                // The prefix test ignores case. Length > 7 means a bare "region:"
                                // with nothing after it is not taken as a header. The value is not
                                // trimmed, so "Region: North" gives " North".
                                if (line.Length > 7 && CfgString.ToLower(line.Substring(0, 7)) == "region:")
                                {
                                    region = line.Substring(7);
                                    continue;
                                }
                                // Same rule for city:. A bare "city:" is ignored and the value
                                // keeps any space after the colon.
                                if (line.Length > 5 && CfgString.ToLower(line.Substring(0, 5)) == "city:")
                                {
                                    city = line.Substring(5);
                                    continue;
                                }
                            }
                        }
                    }
                    // Runs only after both using blocks have closed the stream. If reading throws,
                    // this call is skipped because the catch sits outside it.
                    file.AfterCloseLastStream();
                }
                catch
                {
                }
            }
            return list2;
        }

        /// <summary>
        /// Rebuilds list from scratch for one tuner type. Terrestrial, cable and ATSC types read
        /// region blocks, and IPTV goes to M3uFormatMuxTables. Every other type reads the .ini
        /// files of the application subfolder, adds extra entries from all.list, and then sorts.
        /// The first two paths return before the sort, so only the INI path comes back ordered by
        /// ID.
        /// </summary>
        public void LoadTranspondersListInfoLists(ETunerTypes type, List<ListInfo> list)
        {
            list.Clear();
            try
            {
                // Only the INI path uses this folder. The earlier branches find their own folders.
                PclFolder path = GetTranspondersPath2(type, false);
                if (type == ETunerTypes.DVBT || type == ETunerTypes.DVBT2 || type == ETunerTypes.CableT || type == ETunerTypes.ATSC)
                {
                    LoadTranspondersListInfoListsNewTerristeral(type, list);
                    return;
                }
                if (type == ETunerTypes.IPTV)
                {
                    M3uFormatMuxTables.LoadTranspondersListInfoLists(list);
                    return;
                }

                // Section that holds each .ini file's caption. Types that reach this code use
                // SATTYPE, except Analog, which uses TERTYPE.
                string TYPENAME = "SATTYPE";
                if (type == ETunerTypes.CableT) TYPENAME = "CABTYPE";
                if (type == ETunerTypes.Analog) TYPENAME = "TERTYPE";
                if (type == ETunerTypes.DVBT) TYPENAME = "TERTYPE";
                if (type == ETunerTypes.DVBT2) TYPENAME = "TERTYPE";
                if (type == ETunerTypes.ATSC) TYPENAME = "TYPE";

                if (path != null)
                {
                    if (path.DirectoryExists())
                    {
                        // Each .ini file gives one entry, whose ID is built from the file name
                        // (see below).
                        string[] files = path.GetShortFileNames("*.ini");
                        foreach (string ss in files)
                        {
                            NetIniFile ini = new NetIniFile(path.OpenFileInfo(ss), false, null);
                            ListInfo d = new ListInfo();
                            if (type == ETunerTypes.ATSC)
                            {
                                d.Caption = ini.ReadString(TYPENAME, "1", "");
                            }
                            else
                            {
                                if (type == ETunerTypes.DVBT2 || type == ETunerTypes.DVBT)
                                {
                                    d.m_Region = ini.ReadString(TYPENAME, "1", "") + " - ";
                                    d.m_City += ini.ReadString(TYPENAME, "2", "noname");
                                }
                                else
                                {
                                    // Key "2" of the type section is appended to m_Region, with
                                    // "noname" when the key is missing.
                                    d.m_Region += ini.ReadString(TYPENAME, "2", "noname");
                                }
                            }
                            // The ID is the file name without its extension, so "abc.ini" gives
                            // "abc". all.list keys are compared against that same string below.
                            d.m_ID = new CTransponderListID(type, Path.GetFileNameWithoutExtension(ss));
                            list.Add(d);
                        }

                        // Only the .ini entries counted here are checked for duplicates. Entries
                        // added from all.list in the loop below are never compared with each
                        // other.
                        int cnt = list.Count;
                        PclFolder path2 = GetTranspondersPath2(type, true);
                        string All_list_fname = "all.list";
                        // A user copy of all.list wins over the application copy. It is read as
                        // Windows-1252, and its [List] section maps list IDs to captions.
                        PclFile all_list = path2.FileExists(All_list_fname) ? path2.OpenFileInfo(All_list_fname) : path.OpenFileInfo(All_list_fname);
                        NetIniFile all_ini = new NetIniFile(all_list, false, Encodings.GetEncoding(1252));
                        Dictionary<string, string> all_data = all_ini.ReadSection("List");

                        foreach (string ss in all_data.Keys)
                        {
                            bool bb = true;
                            // A linear scan that stops at the first match. Example: .ini files a
                            // and b with all.list keys a and c add only c, captioned from
                            // all.list.
                            for (int i = 0; i < cnt && bb; i++)
                            {
                                bb = list[i].m_ID.GetIDForTransponderListsBase() != ss;
                            }
                            if (bb)
                            {
                                ListInfo d = new ListInfo();
                                d.m_ID = new CTransponderListID(type, ss);
                                d.Caption = all_data[ss];
                                list.Add(d);
                            }
                        }
                    }
                }
                // Sorts with Compare below, so the order follows CTransponderListID.CompareTo.
                list.Sort(0, list.Count, this);
            }
            catch { }
        }

        /// <summary>
        /// Delegates entirely to the IDs' own ordering. Captions and regions play no part.
        /// </summary>
        public int Compare(ListInfo tx, ListInfo ty)
        {
            return tx.m_ID.CompareTo(ty.m_ID);
        }

        /// <summary>
        /// Looks for the playlist of an IPTV list in this order: user .m3u, user .m3u8, application
        /// .m3u, application .m3u8. It returns null if none exists. A list saved by
        /// SaveIPTVPlayList, which writes .m3u in the user folder, therefore hides the application
        /// copy.
        /// </summary>
        public PclFile GetM3uFileForID(string id)
        {
            PclFolder pathUser = GetTranspondersPath2(ETunerTypes.IPTV, true);
            string m3fname = id;

            if (pathUser != null)
            {
                PclFile m3File = pathUser.OpenFileInfo(m3fname + ".m3u");
                if (m3File.IsExists()) return m3File;

                m3File = pathUser.OpenFileInfo(m3fname + ".m3u8");
                if (m3File.IsExists()) return m3File;
            }

            PclFolder pathApp = GetTranspondersPath2(ETunerTypes.IPTV, false);
            if (pathApp != null)
            {
                PclFile m3File = pathApp.OpenFileInfo(m3fname + ".m3u");
                if (m3File.IsExists()) return m3File;

                m3File = pathApp.OpenFileInfo(m3fname + ".m3u8");
                if (m3File.IsExists()) return m3File;
            }

            return null;
        }

        /// <summary>
        /// Loads the rows of one region block into list, which is cleared first. The source is the
        /// user "&lt;id&gt;.UserList" unless force_origenal is set or that file is missing, in
        /// which case the application index file is used. Returns false when that application
        /// folder or file is missing; otherwise returns true, even if reading failed partway.
        /// </summary>
        public bool LoadNewTerristeralTransponderList(ETunerTypes type, List<TransponderInfo> list, string current_id, bool force_origenal)
        {
            list.Clear();
            PclFolder user_path = GetTranspondersPath2(type, true);
            PclFile flt = null;

            PclFile l2 = user_path.OpenFileInfo(current_id + ".UserList");
            if (force_origenal || !l2.IsExists())
            {
                PclFolder app_path = GetTranspondersPath2(type, false);
                if (app_path == null) return false;
                flt = app_path.OpenFileInfo(type == ETunerTypes.ATSC ? "list.txt" : "all.list");
                if (!flt.IsExists()) return false;
            }
            else
            {
                flt = l2;
            }
            try
            {
                using (Stream stm = flt.OpenExistsStreamForRead())
                {
                    using (TextReader str = new StreamReader(stm))
                    {
                        string region = "";
                        string city = "";
                        while (true)
                        {
                            string line = str.ReadLine();
                            if (line == null)
                            {
                                break;
                            }
                            line = line.Trim();
                            // A region: line replaces the region. A city: line is stored as the
                            // combined ID from ListInfo.GetRegionStringID, so it can be compared
                            // with current_id directly.
                            if (line.Length > 7 && CfgString.ToLower(line.Substring(0, 7)) == "region:")
                            {
                                region = line.Substring(7) ?? "";
                                continue;
                            }
                            if (line.Length > 5 && CfgString.ToLower(line.Substring(0, 5)) == "city:")
                            {
                                city = ListInfo.GetRegionStringID(region, line.Substring(5));
                                continue;
                            }
                            // A blank line ends a block. Reading stops if the block just read was
                            // the requested one, or, when current_id is empty, if it had a region,
                            // so the first region block is loaded. Otherwise both values reset and
                            // scanning goes on.
                            if (line == "")
                            {
                                if (city == current_id)
                                {
                                    break;
                                }
                                if (!string.IsNullOrEmpty(region) && string.IsNullOrEmpty(current_id))
                                {
                                    break;
                                }
                                city = "";
                                region = "";
                                continue;
                            }
                            // Lines starting with ';' or '#' are comments and skipped.
                            if (line[0] == ';' || line[0] == '#')
                            {
                                continue;
                            }
                            // A block without a city: line gets its ID from the region alone, so
                            // lists keyed only by region still match. The ID is fixed at the
                            // block's first data row.
                            if (city == "") city = ListInfo.GetRegionStringID(region, "");
                            // With a non-empty current_id, rows of other blocks are skipped. With
                            // an empty one, every row up to the first blank line after a region is
                            // kept.
                            if (!string.IsNullOrEmpty(current_id) && city != current_id)
                            {
                                continue;
                            }
                            // A row is "frequency,rate[,third]". Rows with fewer than two fields
                            // are skipped.
                            string[] sList = line.Split(new char[] { ',' });
                            if (sList.Length < 2)
                            {
                                continue;
                            }
                            TransponderInfo inf = new TransponderInfo();
                            inf.m_Frequency = MyStrings.SafeToInt(sList[0]);
                            // The second field is in thousands. For DVB-T, a value still below
                            // 500000 is multiplied again: "474000,8" gives 8 * 1000 = 8000, then
                            // 8000 * 1000 = 8000000. A saved "8000" gives 8000000 directly and is
                            // left unchanged.
                            inf.m_SymbolRate = MyStrings.SafeToInt(sList[1]) * 1000;
                            if (type == ETunerTypes.DVBT || type == ETunerTypes.DVBT2)
                            {
                                inf.m_S2Ext = S2ExtParams.GetAutoPlpValue();
                                if (inf.m_SymbolRate < 500000)
                                {
                                    inf.m_SymbolRate = inf.m_SymbolRate * 1000;
                                }
                            }
                            // Both conditions test for a third field. That field is parsed as a
                            // modulation and is also stored, trimmed, as the channel name.
                            if (sList.Length >= 3)
                            {
                                inf.m_DvbModulationPack.Modulation = Values.ModulationFromString(sList[2]);
                            }
                            if (sList.Length > 2)
                            {
                                inf.m_ChName = sList[2].Trim();
                            }
                            // Rows whose frequency or rate ends up 0 are not added.
                            if (inf.m_Frequency == 0 || inf.m_SymbolRate == 0)
                            {
                                continue;
                            }
                            list.Add(inf);
                        }
                    }
                }
                flt.AfterCloseLastStream();
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Replaces the user "&lt;id&gt;.UserList" with one block: region:, an optional city:, the
        /// rows, and a trailing blank line. The blank line lets the loader's blank-line rule close
        /// the block that matches current_id. Returns false if the ID cannot be split into region
        /// and city; otherwise returns true, even when writing threw.
        /// </summary>
        bool SaveNewTerristeralTransponderList(ETunerTypes type, List<TransponderInfo> list, string current_id)
        {
            PclFile pathUser = GetTranspondersPath2(type, true).OpenFileInfo(current_id + ".UserList");
            try
            {
                List<string> lines = new List<string>();

                // The old file is deleted before the ID is checked, so a false return still leaves
                // no user list behind.
                if (pathUser.IsExists()) pathUser.DeleteFile();

                string region, city;
                if (!ListInfo.ExtractRegionID(current_id, out region, out city)) return false;

                lines.Add("region:" + region);
                if (!string.IsNullOrEmpty(city))
                {
                    lines.Add("city:" + city);
                }
                foreach (TransponderInfo info in list)
                {
                    if (type == ETunerTypes.DVBT || type == ETunerTypes.DVBT2)
                    {
                        // Dividing by 1000 undoes the loader's first scaling: 8000000 is written
                        // as "8000" and reads back as 8000000. The channel name goes in the third
                        // field when present.
                        string str = string.Format("{0},{1}", info.m_Frequency, info.m_SymbolRate / 1000);
                        if (!string.IsNullOrEmpty(info.m_ChName)) str = str + "," + info.m_ChName;
                        lines.Add(str);
                    }
                    else
                    {
                        // Other types write the modulation name as the third field, which the
                        // loader reads back through Values.ModulationFromString.
                        lines.Add(string.Format("{0},{1},{2}", info.m_Frequency, info.m_SymbolRate / 1000, Values.ModulationAsString(info.m_DvbModulationPack.Modulation, false)));
                    }
                }
                lines.Add("");
                pathUser.WriteAllLinesDef(lines.ToArray());
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Writes a UTF-8 M3U playlist to the user IPTV folder as "&lt;id&gt;.m3u". It has an
        /// #EXTM3U header, then an #EXTINF line with duration 0 and the channel name, then the URL
        /// for each entry. GetM3uFileForID finds this file before any application copy. Always
        /// returns true.
        /// </summary>
        bool SaveIPTVPlayList(List<TransponderInfo> list, string current_id)
        {
            string path = GetTranspondersPath2(ETunerTypes.IPTV, true).OpenFileInfo(current_id + ".m3u").GetLongFileName();
            try
            {
                List<string> lines = new List<string>();

                lines.Add("#EXTM3U");

                foreach (TransponderInfo info in list)
                {
                    lines.Add(string.Format("#EXTINF:0,{0}", info.m_ChName));
                    lines.Add(info.m_Url);
                }
                File.WriteAllLines(path, lines.ToArray(), Encoding.UTF8);
            }
            catch
            {
            }
            return true;
        }

        /// <summary>
        /// Chooses the writer from the ID's tuner type. Terrestrial, cable and ATSC write text
        /// blocks, IPTV writes M3U, and DVBS2 writes INI. Any other type writes nothing.
        /// </summary>
        public void SaveTranspondersList(List<TransponderInfo> list, CTransponderListID _id)
        {
            ETunerTypes type = _id.Type;
            string current_id = _id.GetIDForTransponderListsBase();
            if (type == ETunerTypes.DVBT || type == ETunerTypes.DVBT2 || type == ETunerTypes.CableT || type == ETunerTypes.ATSC)
            {
                SaveNewTerristeralTransponderList(type, list, current_id);
                return;
            }
            else if (type == ETunerTypes.IPTV)
            {
                SaveIPTVPlayList(list, current_id);
                return;
            }

            if (type == ETunerTypes.DVBS2)
            {
                PclFolder path = GetTranspondersPath2(type, true);
                // No file is written when the user folder cannot be obtained.
                if (path == null) return;
                PclFile pathUser = GetTranspondersPath2(type, true).OpenFileInfo(current_id + ".UserList");
                try
                {
                    // Deleting first means the INI starts empty and no rows from an earlier,
                    // longer list remain. A failed delete is ignored.
                    if (pathUser.IsExists()) pathUser.DeleteFile();
                }
                catch
                {

                }
                NetIniFile ini = new NetIniFile(pathUser, false, null);
                // The layout is a section named after the list ID, key "0" holding the row count
                // and keys "1" to "n" holding the rows. LoadTranspondersList reads this layout
                // from a .UserList file.
                ini.WriteInt(current_id, "0", list.Count);
                for (int i = 0; i < list.Count; i++)
                {
                    TransponderInfo inf = list[i];
                    // FEC values are written as digits, and the loader maps the same digits back.
                    // Any value not listed here, such as Auto, is written as "34".
                    string fecs = "34";
                    switch (inf.m_DvbModulationPack.FEC)
                    {
                        case EFecValues.FEC_1_2: fecs = "12"; break;
                        case EFecValues.FEC_2_3: fecs = "23"; break;
                        case EFecValues.FEC_3_4: fecs = "34"; break;
                        case EFecValues.FEC_3_5: fecs = "35"; break;
                        case EFecValues.FEC_4_5: fecs = "45"; break;
                        case EFecValues.FEC_5_6: fecs = "56"; break;
                        case EFecValues.FEC_5_11: fecs = "511"; break;
                        case EFecValues.FEC_7_8: fecs = "78"; break;
                        case EFecValues.FEC_8_9: fecs = "89"; break;
                        case EFecValues.FEC_9_10: fecs = "910"; break;
                        case EFecValues.FEC_1_4: fecs = "14"; break;
                        case EFecValues.FEC_1_3: fecs = "13"; break;
                        case EFecValues.FEC_2_5: fecs = "25"; break;
                    }

                    // i + 1 has no placeholder in the format, so the row starts with the
                    // frequency: frequency, V or H, rate / 1000, FEC. Example: 12000000, vertical,
                    // 27500000, FEC 3/4 gives "12000000,V,27500,34", and the loader turns 27500
                    // back into 27500000.
                    string str = string.Format("{1},{2},{3},{4}",
                        i + 1, //%1
                        inf.m_Frequency, //%2
                        inf.m_IsVertPol ? "V" : "H", //%3
                        inf.m_SymbolRate / 1000, //%4  
                        fecs);

                    // Non-QPSK rows get a modulation name in the fifth field, then pilot and
                    // roll-off tags only for defined values. The loader reads those tags from the
                    // sixth field onward.
                    if (inf.m_DvbModulationPack.Modulation != EModulationValues.QPSK)
                    {
                        str = str + "," + Values.ModulationAsString(inf.m_DvbModulationPack.Modulation, false);

                        switch (inf.m_DvbModulationPack.Pilot)
                        {
                            case EPilotValues.off: str += ",p:off"; break;
                            case EPilotValues.on: str += ",p:on"; break;
                        }
                        switch (inf.m_DvbModulationPack.RollOff)
                        {
                            case ERollOffValues.Alpha_0_20: str += ",r:20"; break;
                            case ERollOffValues.Alpha_0_25: str += ",r:25"; break;
                            case ERollOffValues.Alpha_0_35: str += ",r:35"; break;
                        }
                    }

                    // The "mis" tag is written only for DVB-S2 modulations with multistream ID
                    // control. On load, "mis" resets m_S2Ext to the auto value.
                    if (type == ETunerTypes.DVBS2 && Values.IsDvbS2(inf.m_DvbModulationPack.Modulation) && inf.m_S2Ext.MultiInputStreamIDCtl)
                    {
                        str = str + ",mis";
                    }
                    ini.WriteString(current_id, (i + 1).ToString(), str);
                }

                ini.Save();
            }
        }

        /// <summary>
        /// Clears p.m_ResultList and leaves it empty when p.m_ID is null. Terrestrial, cable and
        /// ATSC reuse the region-block loader. IPTV and InternetTV read the local M3U copy of the
        /// device's provider. Every other type parses INI rows, with one case per tuner type.
        /// </summary>
        public void LoadTranspondersList(LoadTranspondersListParams p)
        {
            p.m_ResultList.Clear();
            if (p.m_ID == null) return;
            string current_id = p.m_ID.GetIDForTransponderListsBase();

            if (p.m_TunerType == ETunerTypes.DVBT || p.m_TunerType == ETunerTypes.DVBT2 || p.m_TunerType == ETunerTypes.CableT || p.m_TunerType == ETunerTypes.ATSC)
            {
                LoadNewTerristeralTransponderList(p.m_TunerType, p.m_ResultList, current_id, p.m_bForceOrigenal);
            }
            else if (p.m_TunerType == ETunerTypes.IPTV || p.m_TunerType == ETunerTypes.InternetTV)
            {
                if (ProvidersManager._m != null)
                {
                    Provider pr = ProvidersManager._m.FindProviderForDeviceID(p.m_DeviceID);
                    // Only a provider that is a CustomListProvider is loaded. Otherwise, or when
                    // ProvidersManager._m is null, the result stays empty.
                    if (pr != null && pr is CustomListProvider isup)
                    {
                        // The playlist comes from the provider's own list ID, not from p.m_ID. A
                        // new M3uFileInfo is created for every call and handed to the loader.
                        PclFile provrFile =  Providers.IPTV.M3uLocalCopes.GetLocalFileName(pr.GetTranponderListID());
                        p.m_M3uFileInfo = new ChList.Import.M3uFormat.M3uFileInfo();
                        ChList.Import.M3uFormat.LoadM3uTransponders(p.m_ResultList, provrFile, p.m_M3uFileInfo, isup);
                    }
                }
            }
            else
            {
                PclFolder pathUser = GetTranspondersPath2(p.m_TunerType, true);
                PclFolder pathApp = GetTranspondersPath2(p.m_TunerType, false);

                // A saved user list is preferred. bFromAll stays true for it, so its section named
                // after current_id is read, which matches the layout the DVBS2 save writes.
                PclFile flt = pathUser.OpenFileInfo(current_id + ".UserList");

                bool bFromAll = true;
                if (p.m_bForceOrigenal || !flt.IsExists())
                {
                    if (pathApp != null)
                    {
                        // Without a user file, or when forced, the newer of the application
                        // all.list and "<id>.ini" is used. If the two write times are equal, the
                        // .ini wins. If pathApp is null, flt stays the missing user file.
                        bFromAll = pathApp.OpenFileInfo("all.list").GetWriteDateTime() > pathApp.OpenFileInfo(current_id + ".ini").GetWriteDateTime();
                        flt = pathApp.OpenFileInfo((bFromAll ? "all.list" : current_id + ".ini"));
                    }
                }

                // Code page 1252, the same encoding used when reading all.list in
                // LoadTranspondersListInfoLists.
                NetIniFile ini = new NetIniFile(flt, false, Encodings.GetEncoding(1252));
                // all.list keeps each list in a section named by its ID. A per-list .ini uses
                // section "DVB", or "ATSC" for ATSC.
                string s0 = bFromAll ? current_id : ((p.m_TunerType == ETunerTypes.ATSC) ? "ATSC" : "DVB");
                // Key "0" holds the row count, and keys "1" to "cnt" hold the rows. A missing
                // count gives zero rows.
                int cnt = ini.ReadInt(s0, "0", 0);
                for (int i = 1; i <= cnt; i++)
                {
                    string str = ini.ReadString(s0, i.ToString(), "");
                    // Anything after ';' is a comment and is cut off. A row that is empty after
                    // trimming adds nothing.
                    int x = str.IndexOf(';');
                    if (x > -1)
                        str = str.Substring(0, x);
                    str = str.Trim();

                    if (str.Length > 0)
                    {
                        string[] strl = str.Split(new char[] { ',' });

                        for (int j = 0; j < strl.Length; j++)
                        {
                            strl[j] = strl[j].Trim();
                        }

                        TransponderInfo t = new TransponderInfo();
                        switch (p.m_TunerType)
                        {
                            case ETunerTypes.DVBT:
                            case ETunerTypes.DVBT2:
                                {
                                    // DVB-T rows are name, frequency, and so on, with a bandwidth
                                    // code in the fifth field. A frequency below 10000 is
                                    // multiplied by 1000, so "474.0" gives 474000.
                                    t.m_ChName = strl[0];
                                    double v = CfgString.ToDouble(strl[1]);
                                    if (v < 10000) v *= 1000;
                                    t.m_Frequency = (int)v;
                                    // Bandwidth code to stored rate: "2k" gives 2000000, "6" or
                                    // "0" gives 6000000, "7" or "1" gives 7000000, and anything
                                    // else gives 8000000.
                                    switch (strl[4])
                                    {
                                        case "2k":
                                            t.m_SymbolRate = 2000000;
                                            break;

                                        case "6":
                                        case "0":
                                            t.m_SymbolRate = 6000000;
                                            break;

                                        case "7":
                                        case "1":
                                            t.m_SymbolRate = 7000000;
                                            break;

                                        default:
                                            t.m_SymbolRate = 8000000;
                                            break;
                                    }
                                }
                                break;

                            case ETunerTypes.CableT:
                                // Cable rows are frequency, symbol rate and QAM order. A rate
                                // below 1000000 is scaled by 1000, so "6900" gives 6900000. QAM
                                // orders 16 to 256 set the modulation; any other number leaves
                                // Auto.
                                t.m_Frequency = (int)CfgString.ToDouble(strl[0]);
                                t.m_SymbolRate = MyStrings.SafeToInt(strl[1]);
                                if (t.m_SymbolRate < 1000000) t.m_SymbolRate = t.m_SymbolRate * 1000;
                                int mt = MyStrings.SafeToInt(strl[2]);
                                t.m_DvbModulationPack.Modulation = EModulationValues.Auto;
                                switch (mt)
                                {
                                    case 16:
                                        t.m_DvbModulationPack.Modulation = EModulationValues.M_16QAM;
                                        break;
                                    case 32:
                                        t.m_DvbModulationPack.Modulation = EModulationValues.M_32QAM;
                                        break;

                                    case 64:
                                        t.m_DvbModulationPack.Modulation = EModulationValues.M_64QAM;
                                        break;

                                    case 128:
                                        t.m_DvbModulationPack.Modulation = EModulationValues.M_128QAM;
                                        break;

                                    case 256:
                                        t.m_DvbModulationPack.Modulation = EModulationValues.M_256QAM;
                                        break;
                                }
                                break;

                            // Satellite rows are frequency, polarisation and rate, then optional
                            // FEC, modulation and tags. A frequency below 40000 is scaled by 1000,
                            // so "11766" gives 11766000. Polarisation 'V' or 'R' means vertical,
                            // and any other letter means horizontal. The rate is scaled like the
                            // cable rate.
                            case ETunerTypes.DVBS2:
                                t.m_S2Ext = S2ExtParams.GetAutoPlpValue();
                                t.m_Frequency = (int)CfgString.ToDouble(strl[0]);
                                if (t.m_Frequency < 40000) t.m_Frequency = t.m_Frequency * 1000;
                                t.m_DvbModulationPack.Modulation = EModulationValues.QPSK;
                                char pol = strl[1][0];
                                t.m_IsVertPol = pol == 'V' || pol == 'R';
                                t.m_SymbolRate = MyStrings.SafeToInt(strl[2]);
                                t.m_DvbModulationPack.RollOff = ERollOffValues.notdefined;
                                t.m_DvbModulationPack.Pilot = EPilotValues.notdefined;
                                if (t.m_SymbolRate < 1000000) t.m_SymbolRate = t.m_SymbolRate * 1000;
                                t.m_DvbModulationPack.FEC = EFecValues.FEC_Auto;
                                if (strl.Length > 3)
                                {

                                    // FEC starts as Auto and changes only when the fourth field
                                    // matches one of these codes. Both "910" and "91" give 9/10.
                                    switch (strl[3])
                                    {
                                        case "12":
                                            t.m_DvbModulationPack.FEC = EFecValues.FEC_1_2;
                                            break;

                                        case "23":
                                            t.m_DvbModulationPack.FEC = EFecValues.FEC_2_3;
                                            break;

                                        case "34":
                                            t.m_DvbModulationPack.FEC = EFecValues.FEC_3_4;
                                            break;

                                        case "35":
                                            t.m_DvbModulationPack.FEC = EFecValues.FEC_3_5;
                                            break;

                                        case "45":
                                            t.m_DvbModulationPack.FEC = EFecValues.FEC_4_5;
                                            break;

                                        case "56":
                                            t.m_DvbModulationPack.FEC = EFecValues.FEC_5_6;
                                            break;

                                        case "511":
                                            t.m_DvbModulationPack.FEC = EFecValues.FEC_5_11;
                                            break;

                                        case "78":
                                            t.m_DvbModulationPack.FEC = EFecValues.FEC_7_8;
                                            break;

                                        case "89":
                                            t.m_DvbModulationPack.FEC = EFecValues.FEC_8_9;
                                            break;

                                        case "910":
                                            t.m_DvbModulationPack.FEC = EFecValues.FEC_9_10;
                                            break;

                                        case "91":
                                            t.m_DvbModulationPack.FEC = EFecValues.FEC_9_10;
                                            break;

                                        case "14":
                                            t.m_DvbModulationPack.FEC = EFecValues.FEC_1_4;
                                            break;

                                        case "13":
                                            t.m_DvbModulationPack.FEC = EFecValues.FEC_1_3;
                                            break;

                                        case "25":
                                            t.m_DvbModulationPack.FEC = EFecValues.FEC_2_5;
                                            break;
                                    }

                                    if (strl.Length >= 5)
                                    {
                                        // The fifth field is compared in upper case. "S2" and
                                        // "NBC_8PSK" set 8PSK with pilot off, and "NBC_QPSK" sets
                                        // 8PSK with pilot on. An unmatched name keeps QPSK.
                                        string s = CfgString.ToUpper(strl[4]);
                                        if (s == "S2") t.m_DvbModulationPack.Modulation = EModulationValues._8PSK_Pilot_Off;
                                        if (s == "NBC_8PSK") t.m_DvbModulationPack.Modulation = EModulationValues._8PSK_Pilot_Off;
                                        if (s == "NBC_QPSK") t.m_DvbModulationPack.Modulation = EModulationValues._8PSK_Pilot_On;
                                        if (s == "16APSK") t.m_DvbModulationPack.Modulation = EModulationValues._16APSK;
                                        if (s == "32APSK") t.m_DvbModulationPack.Modulation = EModulationValues._32APSK;
                                        if (s == "QPSK") t.m_DvbModulationPack.Modulation = EModulationValues.QPSK;
                                        // Fields from the sixth onward are tags, compared in lower
                                        // case. They set pilot and roll-off, or reset m_S2Ext for
                                        // "mis". Unknown tags are ignored.
                                        for (int q = 5; q < strl.Length; q++)
                                        {
                                            string s1 = CfgString.ToLower(strl[q]);
                                            if (s1 == "mis") t.m_S2Ext = S2ExtParams.GetAutoPlpValue();
                                            else
                                                if (s1 == "p:on") t.m_DvbModulationPack.Pilot = EPilotValues.on;
                                            else
                                                    if (s1 == "p:off") t.m_DvbModulationPack.Pilot = EPilotValues.off;
                                            else
                                                        if (s1 == "p:notdefined") t.m_DvbModulationPack.Pilot = EPilotValues.notdefined;
                                            else
                                                            if (s1 == "r:notdefined") t.m_DvbModulationPack.RollOff = ERollOffValues.notdefined;
                                            else
                                                                if (s1 == "r:20") t.m_DvbModulationPack.RollOff = ERollOffValues.Alpha_0_20;
                                            else
                                                                    if (s1 == "r:25") t.m_DvbModulationPack.RollOff = ERollOffValues.Alpha_0_25;
                                            else
                                                                        if (s1 == "r:35") t.m_DvbModulationPack.RollOff = ERollOffValues.Alpha_0_35;
                                        }
                                    }
                                }
                                break;

                            case ETunerTypes.ATSC:
                                // ATSC rows are frequency, rate and an optional modulation name.
                                // The rate is scaled like the cable rate.
                                t.m_Frequency = (int)CfgString.ToDouble(strl[0]);
                                t.m_DvbModulationPack.Modulation = EModulationValues.Auto;
                                t.m_SymbolRate = MyStrings.SafeToInt(strl[1]);
                                if (t.m_SymbolRate < 1000000) t.m_SymbolRate = t.m_SymbolRate * 1000;
                                if (strl.Length > 2)
                                {
                                    string name = CfgString.ToUpper(strl[2]);
                                    // The upper-cased name is compared with each enum value's
                                    // ModulationAsString text. The first match wins, and no match
                                    // keeps Auto.
                                    foreach (var v in Enum.GetValues(typeof(EModulationValues)))
                                    {
                                        if (name == Values.ModulationAsString((EModulationValues)v, false))
                                        {
                                            t.m_DvbModulationPack.Modulation = (EModulationValues)v;
                                            break;
                                        }
                                    }
                                }
                                break;
                        }
                        // Every non-empty row adds one entry. For a type without a case here, such
                        // as Analog, the entry keeps its default field values.
                        p.m_ResultList.Add(t);
                    }
                }
            }
        }
    }
}
