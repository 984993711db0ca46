using System.Collections.Generic;
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using ChList.Storage;
using NoPCL;
using ProvidersEngine;

namespace ChList
{
    /// <summary>
    /// The channel list: the channel base (device groups) plus the channel trees shown to the user.
    /// One instance is created by the host (008 UiChannelList) and set as _m in
    /// ProvidersEngineInterface.Init. The virtual hooks are overridden by the UI.
    /// </summary>
    public class ChannelList : ChannelsStorage
    {
        public static ChannelList _m = null;
        public static Tools.Log g_Log = null;

        /// <summary>
        /// The UI view of the current tree; null while no UI is attached.
        /// </summary>
        public IUIChannelTree m_UiChannelTree = null;
        public TreesCollection m_Trees = new TreesCollection();
        protected ChannelTree m_CurrentTree = null;

        public ChannelList(PclFolder path)
            : base(path)
        {
        }

        /// <summary>
        /// Folder of the channel base and the guide base inside the application data folder.
        /// </summary>
        public static PclFolder GetDefaultChannelsPath()
        {
            return PEMain.st.InitParameters.ApplicationDataPath.OpenOrCreateFolder("Channels");
        }

        /// <summary>
        /// Loads the channel base and all trees and selects the tree fname (a tree file name), or
        /// the first tree. Returns false when no channels could be loaded.
        /// </summary>
        public virtual bool Load(string fname, bool bRemoveEmptyChannelTreesAfterLoad, IInitProgress ip)
        {
            lock (m_Trees)
            {
                m_Trees.m_TreeList.Clear();
            }
            m_CurrentTree = null;

            bool loaded = LoadDevGroups();
            if (ip != null)
                ip.InitProgress_AfterStep();

            List<string> names = ReadListOfTrees();
            foreach (string name in names)
            {
                if (m_Trees.FindByCaption(name, false) >= 0)
                    continue;
                ChannelTree tree = CreateTreeByFileName(name);
                try
                {
                    bool old_format;
                    if (!tree.Load(CurrentPath, name, out old_format))
                    {
                        WriteLog("Channel tree " + name + " is not loaded");
                        continue;
                    }
                }
                catch (System.Exception e)
                {
                    WriteLog("Channel tree " + name + " is not loaded: " + e.Message);
                    continue;
                }
                lock (m_Trees)
                {
                    m_Trees.m_TreeList.Add(tree);
                }
            }

            if (bRemoveEmptyChannelTreesAfterLoad)
            {
                foreach (ChannelTree tree in GetTreesList())
                {
                    Node first;
                    if (tree.GetType() == typeof(ChannelTree) && tree.GetCountOfChannels(out first) == 0)
                        DeleteTree(tree);
                }
            }

            FavoritesTreeView.CreateAllFavoritesIfNeed();
            MostPoularTreeView.CreateMostPopularListIfNeed();

            SelectByFileNameOrFirst(fname);
            if (ip != null)
                ip.InitProgress_AfterStep();
            return loaded;
        }

        /// <summary>
        /// File of the list of trees: the file names of the trees in display order, one a line.
        /// </summary>
        public const string TREES_LIST_FILE_NAME = "ChannelTrees.txt";

        /// <summary>
        /// The tree file names of the stored list; without a list file, the tree and playlist
        /// files found in CurrentPath.
        /// </summary>
        private List<string> ReadListOfTrees()
        {
            List<string> names = new List<string>();
            try
            {
                PclFile file = CurrentPath.OpenFileInfo(TREES_LIST_FILE_NAME);
                if (file.IsExists())
                {
                    foreach (string line in file.ReadAllLines(null))
                    {
                        string name = line.Trim();
                        if (name.Length > 0)
                            names.Add(name);
                    }
                }
                else
                {
                    names.AddRange(CurrentPath.GetShortFileNames("*.tree"));
                    foreach (string name in new string[] { PlaylistTreeView.PLAY_FILE_NAME, RecordedTreeView.REC_FILE_NAME })
                    {
                        if (CurrentPath.FileExists(name))
                            names.Add(name);
                    }
                }
            }
            catch (System.Exception e)
            {
                WriteLog("List of channel trees is not read: " + e.Message);
            }
            return names;
        }

        /// <summary>
        /// The tree object a stored tree file belongs to, chosen by the file name.
        /// </summary>
        private static ChannelTree CreateTreeByFileName(string name)
        {
            string low = name.ToLower();
            int fav = FavoritesTreeView.GetIndexByFileName(low);
            if (fav >= 0 && fav < FavoritesTreeView.BIT_COUNT)
                return new FavoritesTreeView(fav);
            if (low == MostPoularTreeView.FILE_NAME.ToLower())
                return new MostPoularTreeView();
            if (low == PlaylistTreeView.PLAY_FILE_NAME.ToLower())
                return new PlaylistTreeView();
            if (low == RecordedTreeView.REC_FILE_NAME.ToLower())
                return new RecordedTreeView();
            return new ChannelTree();
        }

        /// <summary>
        /// Writes the channel base (the device groups of p.DevIDList, all when empty) and, with
        /// p.bIncludeTrees, every tree and the list of trees.
        /// </summary>
        public override void Save(SaveParameters p)
        {
            if (PEMain.st.g_bSkipAnyDataSaving)
                return;
            base.Save(p);
            if (p.bIncludeTrees)
            {
                // Trees of a per-device save get the device map, so a tree holding none of those
                // devices is not rewritten.
                SortedDictionary<uint, bool> map = null;
                if (p.DevIDList.Count > 0)
                {
                    map = new SortedDictionary<uint, bool>();
                    foreach (uint id in p.DevIDList)
                        map[id] = true;
                }
                foreach (ChannelTree tree in GetTreesList())
                    tree.Save(map);
                SaveOnlyChannelListPlaces();
            }
        }

        /// <summary>
        /// Writes only the list of trees (their file names in display order).
        /// </summary>
        public void SaveOnlyChannelListPlaces()
        {
            if (PEMain.st.g_bSkipAnyDataSaving)
                return;
            List<string> names = new List<string>();
            foreach (ChannelTree tree in GetTreesList())
            {
                if (tree.m_Parameters != null && !string.IsNullOrEmpty(tree.m_Parameters.m_FileName))
                    names.Add(tree.m_Parameters.m_FileName);
            }
            try
            {
                PclFile tmp = CurrentPath.OpenFileInfo(TREES_LIST_FILE_NAME + ".tmp");
                tmp.WriteAllLinesDef(names.ToArray());
                tmp.MoveTo(CurrentPath.OpenFileInfo(TREES_LIST_FILE_NAME));
            }
            catch (System.Exception e)
            {
                WriteLog("List of channel trees is not written: " + e.Message);
            }
        }

        /// <summary>
        /// The tree a list ID names (the file name of the tree, as the channel history keeps it);
        /// null when no tree has it.
        /// </summary>
        public ChannelTree FindTreeForListID(string listID)
        {
            if (string.IsNullOrEmpty(listID))
                return null;
            foreach (ChannelTree tree in GetTreesList())
            {
                if (GetListID(tree) == listID.ToLowerInvariant())
                    return tree;
            }
            return null;
        }

        /// <summary>
        /// The ID of a tree for FindTreeForListID: its file name in lower case ("" without one).
        /// </summary>
        public static string GetListID(ChannelTree tree)
        {
            if (tree == null || tree.m_Parameters == null || string.IsNullOrEmpty(tree.m_Parameters.m_FileName))
                return "";
            return tree.m_Parameters.m_FileName.ToLowerInvariant();
        }

        /// <summary>
        /// After the lists were reloaded a node kept by the UI no longer belongs to a tree: the node
        /// of the same channel, looked for in the current tree first and then in the others; null
        /// when the channel is gone or the node is not a channel.
        /// </summary>
        public Node FindNewNodeForOld(Node old)
        {
            if (old == null || old.Channel == null)
                return null;
            List<ChannelTree> trees = GetTreesList();
            ChannelTree cur = GetCurrentTree();
            if (cur != null)
            {
                trees.Remove(cur);
                trees.Insert(0, cur);
            }
            foreach (ChannelTree tree in trees)
            {
                Node n = tree.FindChannel(old.Channel);
                if (n != null)
                    return n;
            }
            return null;
        }

        /// <summary>
        /// The user reordered the trees: they take the given order (trees not in the list follow
        /// in their old order) and the list of trees is saved.
        /// </summary>
        public void ApplyTreesOrder(List<ChannelTree> order)
        {
            lock (m_Trees)
            {
                List<ChannelTree> rest = new List<ChannelTree>(m_Trees.m_TreeList);
                m_Trees.m_TreeList.Clear();
                foreach (ChannelTree t in order)
                {
                    if (rest.Remove(t))
                        m_Trees.m_TreeList.Add(t);
                }
                m_Trees.m_TreeList.AddRange(rest);
            }
            SaveOnlyChannelListPlaces();
        }

        /// <summary>
        /// Raised by ResetLogoCache: views that keep the logo images of channels drop them.
        /// </summary>
        public static event System.Action OnResetLogoCache;

        /// <summary>
        /// The logo source of a provider changed, so the logos shown so far may be the wrong ones.
        /// </summary>
        public virtual void ResetLogoCache()
        {
            System.Action a = OnResetLogoCache;
            if (a != null)
                a();
        }

        public List<ChannelTree> GetTreesList()
        {
            lock (m_Trees)
            {
                return new List<ChannelTree>(m_Trees.m_TreeList);
            }
        }

        /// <summary>
        /// Adds a tree at the end of the list of trees. A tree without a caption gets caption.
        /// </summary>
        public virtual bool AddNewTree(ChannelTree tree, string caption, bool select)
        {
            if (tree == null)
                return false;
            lock (m_Trees)
            {
                if (m_Trees.m_TreeList.IndexOf(tree) < 0)
                    m_Trees.m_TreeList.Add(tree);
            }
            if (!string.IsNullOrEmpty(caption) && string.IsNullOrEmpty(tree.GetTreeCaption()))
                tree.SetTreeCaption(caption);
            SaveOnlyChannelListPlaces();
            if (select && tree.m_Parameters != null)
                SelectList(tree.m_Parameters.m_FileName, false);
            return true;
        }

        /// <summary>
        /// Removes a tree from the list and deletes its file. A null tree is ignored.
        /// </summary>
        public void DeleteTree(ChannelTree tree)
        {
            if (tree == null)
                return;
            UpdateUiBeforeDelete(tree);
            bool wasCurrent = GetCurrentTree() == tree;
            lock (m_Trees)
            {
                if (!m_Trees.m_TreeList.Remove(tree))
                    return;
            }
            if (m_CurrentTree == tree)
                m_CurrentTree = null;
            // the list shown goes: the first list left is shown instead
            if (wasCurrent)
                SelectByFileNameOrFirst(null);
            if (tree.m_Parameters != null && !string.IsNullOrEmpty(tree.m_Parameters.m_FileName) && !PEMain.st.g_bSkipAnyDataSaving)
            {
                try
                {
                    PclFile f = CurrentPath.OpenFileInfo(tree.m_Parameters.m_FileName);
                    if (f.IsExists())
                        f.DeleteFile();
                }
                catch
                {
                }
            }
            SaveOnlyChannelListPlaces();
        }

        /// <summary>
        /// The UI view when tree is the tree on screen, otherwise null.
        /// </summary>
        public IUIChannelTree GetUiChannelTreeIfCurrent(ChannelTree tree)
        {
            if (m_UiChannelTree == null || tree == null)
                return null;
            return GetCurrentTree() == tree ? m_UiChannelTree : null;
        }

        public virtual ChannelTree GetCurrentTree()
        {
            return m_CurrentTree;
        }

        /// <summary>
        /// Makes the tree with the given caption or file name the current one.
        /// </summary>
        public virtual bool SelectList(string name, bool bycaption)
        {
            int ind = m_Trees.FindByCaption(name, bycaption);
            if (ind < 0)
                return false;
            m_CurrentTree = m_Trees.m_TreeList[ind];
            if (m_CurrentTree.m_Parameters != null)
                ChListOptions._m.SaveCurrentChannelTree(m_CurrentTree.m_Parameters.m_FileName);
            return true;
        }

        public void SelectByFileNameOrFirst(string fname)
        {
            if (SelectList(fname, false))
                return;
            List<ChannelTree> trees = GetTreesList();
            if (trees.Count > 0 && trees[0].m_Parameters != null)
                SelectList(trees[0].m_Parameters.m_FileName, false);
        }

        /// <summary>
        /// The first tree whose scan points include the provider, or null.
        /// </summary>
        public ChannelTree FindTreeForProvider(Providers.Provider prov)
        {
            if (prov == null)
                return null;
            ShortProviderID spid = prov.GetShortProviderID();
            foreach (ChannelTree tree in GetTreesList())
            {
                if (tree.m_Parameters != null && tree.IsScanPointPressent(spid))
                    return tree;
            }
            return null;
        }

        /// <summary>
        /// Channels of the base for a sub-list request of the engine or the UI; both General and
        /// AllChannels give every channel of every device group.
        /// </summary>
        public List<Channel> GetSubChannelListProc(ESubListType slt, Channel chForTransponder, List<string> folders)
        {
            return GetAllChannels();
        }

        public delegate void ImportChannelsEventHandler(ImportChannelsParams p);
        /// <summary>
        /// Raised before an import is merged; a handler may edit or filter p.Channels.
        /// </summary>
        public static event ImportChannelsEventHandler OnAsyncImportChannelBeforeImport;
        /// <summary>
        /// Raised after an import was merged and before it is saved; p.Channels then holds the
        /// channels of the base, so changes made by a handler are saved.
        /// </summary>
        public static event ImportChannelsEventHandler OnAsyncImportChannelButBeforeSave;
        /// <summary>
        /// Raised when an import is complete.
        /// </summary>
        public event ImportChannelsEventHandler OnAsyncImportChannel;

        /// <summary>
        /// Merges the new channel list of a provider into the base and the trees. A channel already
        /// in the base (same ID) stays the same object, so the trees keep it; it takes the
        /// provider's data but keeps what the user set (favourites, click counter, audio choice,
        /// picture settings, and number, EPG shift and URL where the user changed them). With
        /// UpdateWithoutDialog the channels of the scan points that the new list no longer has are
        /// removed; with Add nothing is removed. The counters and lists of p are filled in, and
        /// p.Channels becomes the channels of the base in the order of the import.
        /// </summary>
        public void ImportChannels(ImportChannelsParams p, bool bSave)
        {
            if (p == null)
                return;
            ImportChannelsEventHandler before = OnAsyncImportChannelBeforeImport;
            if (before != null)
                before(p);
            if (p.Channels == null)
                p.Channels = new List<Channel>();
            bool bUpdate = p.m_Mode == EUpdateChannelsMode.UpdateWithoutDialog;

            // The imported channels by device, in list order.
            List<uint> devices = new List<uint>();
            Dictionary<uint, List<Channel>> byDevice = new Dictionary<uint, List<Channel>>();
            foreach (Channel ch in p.Channels)
            {
                if (ch == null)
                    continue;
                uint dev = ch.m_ID.m_DevID.All;
                List<Channel> l;
                if (!byDevice.TryGetValue(dev, out l))
                {
                    l = new List<Channel>();
                    byDevice[dev] = l;
                    devices.Add(dev);
                }
                l.Add(ch);
            }
            // An update also empties the scan points whose device the new list does not name.
            if (bUpdate)
            {
                foreach (ShortProviderID sp in p.m_ScanPoints)
                {
                    uint dev = sp.m_DeviceID.All;
                    if (!byDevice.ContainsKey(dev) && GetDevGroup(dev) != null)
                    {
                        byDevice[dev] = new List<Channel>();
                        devices.Add(dev);
                    }
                }
            }

            List<Channel> merged = new List<Channel>();
            p.m_NewChannels.Clear();
            p.m_DeletedChannels.Clear();
            p.m_UpdatedChannelsCount = 0;
            foreach (uint dev in devices)
            {
                DevChannelsGroup g = GetOrCreateDevGroup(dev);
                lock (g)
                {
                    List<Channel> old = g.Channels;
                    Dictionary<string, Channel> oldByID = new Dictionary<string, Channel>();
                    foreach (Channel oc in old)
                        oldByID[oc.m_ID.GetAsString()] = oc;

                    HashSet<Channel> used = new HashSet<Channel>();
                    HashSet<string> listed = new HashSet<string>();
                    List<Channel> imported = new List<Channel>();
                    foreach (Channel nc in byDevice[dev])
                    {
                        string key = nc.m_ID.GetAsString();
                        // A second entry with the same ID is the same channel.
                        if (!listed.Add(key))
                            continue;
                        Channel oc;
                        if (oldByID.TryGetValue(key, out oc))
                        {
                            string before_text = Helpers.XmlConvertor.GetAsXmlString(oc);
                            MergeImportedChannel(oc, nc);
                            if (before_text != Helpers.XmlConvertor.GetAsXmlString(oc))
                                p.m_UpdatedChannelsCount++;
                            used.Add(oc);
                            imported.Add(oc);
                        }
                        else
                        {
                            nc.m_ScannerTag = 0;
                            imported.Add(nc);
                            p.m_NewChannels.Add(nc);
                        }
                    }

                    List<Channel> result = new List<Channel>();
                    if (bUpdate)
                    {
                        foreach (Channel oc in old)
                        {
                            if (used.Contains(oc))
                                continue;
                            if (IsInScanPoints(oc, p.m_ScanPoints))
                            {
                                oc.m_ScannerTag = Channel.EScannerTag.eDeletedChannel;
                                p.m_DeletedChannels.Add(oc);
                            }
                            else
                            {
                                result.Add(oc);
                            }
                        }
                        result.AddRange(imported);
                    }
                    else
                    {
                        // Add keeps the order of the base: the channels that were there, then the
                        // new ones.
                        result.AddRange(old);
                        foreach (Channel nc in imported)
                        {
                            if (!used.Contains(nc))
                                result.Add(nc);
                        }
                    }
                    g.Channels = result;
                    g.m_bChanged = true;
                    merged.AddRange(imported);
                }
            }
            p.m_NewChannelsCount = p.m_NewChannels.Count;
            p.m_DeletedChannelsCount = p.m_DeletedChannels.Count;
            p.Channels = merged;
            if (p.m_ScanPoints.Count == 0)
            {
                // An import without a provider (a channel the user made) belongs to the scan
                // points of its channels.
                foreach (Channel ch in merged)
                {
                    ShortProviderID sp = new ShortProviderID(ch);
                    if (!IsInScanPoints(ch, p.m_ScanPoints))
                        p.m_ScanPoints.Add(sp);
                }
            }

            // The trees
            if (p.m_DeletedChannels.Count > 0)
            {
                foreach (ChannelTree tree in GetTreesList())
                    tree.DeleteLostChannels(p.m_DeletedChannels);
            }
            bool bTreeFound = false;
            foreach (ChannelTree tree in GetTreesList())
            {
                if (tree.m_Parameters == null)
                    continue;
                if (tree.TryAppendNewChannel(p.m_ScanPoints, p.m_NewChannels))
                {
                    bTreeFound = true;
                    // Folders made from the channel data follow changed names and groups;
                    // folders the user made are left alone.
                    if (IsNeedRegoupChannelTreeAfterImport() && p.IsAnyChanges && IsGroupTypeFromChannelData(tree.m_Parameters.m_GroupType))
                        tree.Regroup(tree.m_Parameters.m_GroupType);
                }
            }
            if (!bTreeFound && merged.Count > 0 && p.m_ScanPoints.Count > 0)
            {
                string caption = GetImportCaption(p);
                ChannelTree tree = new ChannelTree();
                tree.New(caption, p.m_Provider, null);
                tree.SetScanPoints(p.m_ScanPoints);
                AddNewTree(tree, caption, GetCurrentTree() == null);
                tree.RecreateDynamicTree(GetAllChannels());
            }
            foreach (Channel ch in p.m_DeletedChannels)
            {
                if (ch.Favorites != 0)
                {
                    FavoritesTreeView.CreateAllFavoritesIfNeed();
                    break;
                }
            }

            ImportChannelsEventHandler beforeSave = OnAsyncImportChannelButBeforeSave;
            if (beforeSave != null)
                beforeSave(p);
            if (bSave)
            {
                SaveParameters sp = new SaveParameters();
                sp.DevIDList.AddRange(devices);
                if (sp.DevIDList.Count > 0)
                    Save(sp);
            }
            RefreshChannelLists(p);
            AfterImportChannels();
            ImportChannelsEventHandler after = OnAsyncImportChannel;
            if (after != null)
                after(p);
        }

        /// <summary>
        /// Caption of the tree made for an import: the provider's caption, or the one of its scan
        /// point.
        /// </summary>
        private static string GetImportCaption(ImportChannelsParams p)
        {
            string caption = null;
            try
            {
                if (p.m_Provider != null)
                    caption = p.m_Provider.GetCaption();
                if (string.IsNullOrEmpty(caption))
                    caption = Providers.ProvidersManager.stGetProviderCaptionByShortProviderID(p.m_ScanPoints[0]);
            }
            catch (System.Exception e)
            {
                WriteLog("No caption for the imported channels: " + e.Message);
            }
            return string.IsNullOrEmpty(caption) ? p.m_ScanPoints[0].m_DeviceID.All.ToString("X8") : caption;
        }

        private static bool IsGroupTypeFromChannelData(EGroupType gt)
        {
            return gt == EGroupType.OneGroup || gt == EGroupType.FewGroup || gt == EGroupType.Transponder
                || gt == EGroupType.Provider || gt == EGroupType.Net;
        }

        private static bool IsInScanPoints(Channel ch, List<ShortProviderID> scanPoints)
        {
            ShortProviderID spid = new ShortProviderID(ch);
            foreach (ShortProviderID sp in scanPoints)
            {
                if (sp.m_DeviceID.Compare(spid.m_DeviceID) == 0 && sp.m_Lnb == spid.m_Lnb && sp.m_Position == spid.m_Position)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Gives the channel of the base (oc) the provider's data of the imported one (nc), keeping
        /// what the user set.
        /// </summary>
        private static void MergeImportedChannel(Channel oc, Channel nc)
        {
            oc.m_ID = nc.m_ID;
            oc.m_TunerType = nc.m_TunerType;
            oc.m_Caption = nc.m_Caption;
            oc.m_ProviderName = nc.m_ProviderName;
            oc.m_NetworkName = nc.m_NetworkName;
            if (!oc.IsUserChangedFlag(EUserChangedFlags.Url))
                oc.m_Url = nc.m_Url;
            oc.m_Frequency = nc.m_Frequency;
            oc.m_SymbolRate = nc.m_SymbolRate;
            oc.m_IsVertPol = nc.m_IsVertPol;
            oc.m_DvbModulationPack = nc.m_DvbModulationPack;
            oc.m_S2Ext = nc.m_S2Ext;
            oc.m_TID = nc.m_TID;
            oc.m_NID = nc.m_NID;
            oc.m_PMT_PID = nc.m_PMT_PID;
            oc.m_PCR_PID = nc.m_PCR_PID;
            oc.m_ECM_PID = nc.m_ECM_PID;
            oc.m_VideoPID = nc.m_VideoPID;
            oc.m_ItvCodePage = nc.m_ItvCodePage;
            oc.m_SubChannelID = nc.m_SubChannelID;
            oc.m_VideoFormat = nc.m_VideoFormat;
            oc.m_LngStreams = nc.m_LngStreams;
            oc.m_PlaybackTag = nc.m_PlaybackTag;
            // The adult and blocked marks the user set stay.
            oc.m_Flags = nc.m_Flags | (oc.m_Flags & (EChFlags.Parental | EChFlags.Blocked));
            if (!oc.IsUserChangedFlag(EUserChangedFlags.eChanNumber))
                oc.m_ChannelNumber = nc.m_ChannelNumber;
            oc.m_OrigenalChannelNumber = nc.m_OrigenalChannelNumber;
            oc.m_IndexInSourceList = nc.m_IndexInSourceList;
            // Picture settings are the user's once set; the provider's fill the unset ones.
            if (oc.m_Ratio.Value == 0)
                oc.m_Ratio = nc.m_Ratio;
            if (oc.m_LetterBox == 0)
                oc.m_LetterBox = nc.m_LetterBox;
            if (oc.m_3DFormat == 0)
                oc.m_3DFormat = nc.m_3DFormat;
            if (oc.m_Zoom == 0)
                oc.m_Zoom = nc.m_Zoom;
            if (!oc.IsUserChangedFlag(EUserChangedFlags.EpgShift))
                oc.m_EpgShift = nc.m_EpgShift;
            if (nc.m_EpgAlias != null)
                oc.SetEpgAlias(nc.EpgAliasSourceType, nc.m_EpgAlias);
            if (!string.IsNullOrEmpty(nc.m_LogoUrl))
                oc.SetLogoUrl(nc.LogoSourceTypeByUser, nc.m_LogoUrl);
            oc.m_rawArchiveRecordTime = nc.m_rawArchiveRecordTime;
            oc.m_CatchupType = nc.m_CatchupType;
            oc.m_AdditionLinks = nc.m_AdditionLinks;
            if (!string.IsNullOrEmpty(nc.m_Description))
                oc.m_Description = nc.m_Description;
            oc.m_IptvUserAgent = nc.m_IptvUserAgent;
            oc.m_IptvReferer = nc.m_IptvReferer;
            oc.m_ScannerTag = 0;
        }

        /// <summary>
        /// Writes the channel to its device group; with bUpdateTrees the trees holding it are
        /// written too (they keep channel IDs, so a changed ID needs it).
        /// </summary>
        public override bool TryQuickChannelSave(Channel ch, ChannelID oldID, bool bUpdateTrees = false)
        {
            if (!base.TryQuickChannelSave(ch, oldID, bUpdateTrees))
                return false;
            if (bUpdateTrees)
            {
                foreach (ChannelTree tree in GetTreesList())
                {
                    if (tree.FindChannel(ch) != null)
                        tree.Save(null);
                }
            }
            return true;
        }

        /// <summary>
        /// Hook for the UI after an import changed the trees; the engine part has nothing to redraw.
        /// </summary>
        public virtual void RefreshChannelLists(ImportChannelsParams p)
        {
        }

        /// <summary>
        /// Hook for the UI after ImportChannels.
        /// </summary>
        protected virtual void AfterImportChannels()
        {
        }

        /// <summary>
        /// Hook for the UI before a tree is removed from the list.
        /// </summary>
        public virtual void UpdateUiBeforeDelete(ChannelTree tree)
        {
        }

        /// <summary>
        /// Whether trees are regrouped after an import; the UI turns this on.
        /// </summary>
        public virtual bool IsNeedRegoupChannelTreeAfterImport()
        {
            return false;
        }

        /// <summary>
        /// Hook for the UI after the logo of a channel was downloaded.
        /// </summary>
        public virtual void OnLogoUpdate(ChannelID id)
        {
        }
    }
}
