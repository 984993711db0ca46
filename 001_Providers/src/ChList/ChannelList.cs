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
            // FILL: 1) LoadDevGroups() from CurrentPath; 2) read the stored list of trees (the
            // file written by SaveOnlyChannelListPlaces) and for each entry create the right tree
            // object by file name (FavoritesTreeView.GetIndexByFileName / FILE_NAME of
            // MostPoularTreeView / PlaylistTreeView.PLAY_FILE_NAME / RecordedTreeView.REC_FILE_NAME /
            // plain ChannelTree) and call tree.Load(CurrentPath, name, out old) into m_Trees,
            // skipping files that fail; 3) with bRemoveEmptyChannelTreesAfterLoad drop plain trees
            // without channels; 4) FavoritesTreeView.CreateAllFavoritesIfNeed() and
            // MostPoularTreeView.CreateMostPopularListIfNeed(); 5) SelectList(fname, false) or the
            // first tree; call ip.InitProgress_AfterStep() (ip may be null) after the base and after
            // the trees. Callers: ProvidersEngineInterface.Init:75 (exceptions are logged there) and
            // ReloadConfigs:112; 008 UiChannelList.Load calls base then SelectByFileNameOrFirst.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Writes the channel base (the device groups of p.DevIDList, all when empty) and, with
        /// p.bIncludeTrees, every tree and the list of trees.
        /// </summary>
        public void Save(SaveParameters p)
        {
            if (PEMain.st.g_bSkipAnyDataSaving)
                return;
            SaveDevGroups(p.DevIDList, p.bIncludeExt);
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
            // FILL: write the file names (m_Parameters.m_FileName) of m_Trees.m_TreeList, in
            // order, to a list file in CurrentPath that Load reads back (e.g. one name per line
            // with NoPCL.PclFile.WriteAllLinesDef); nothing while PEMain.st.g_bSkipAnyDataSaving.
            // Callers: FavoritesTreeView.CreateAllFavoritesIfNeed:306, AddNewTree, DeleteTree, Save.
            throw new System.NotImplementedException("FILL");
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
            lock (m_Trees)
            {
                if (!m_Trees.m_TreeList.Remove(tree))
                    return;
            }
            if (m_CurrentTree == tree)
                m_CurrentTree = null;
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

        /// <summary>
        /// Merges the new channel list of a provider into the base and the trees.
        /// </summary>
        public void ImportChannels(ImportChannelsParams p, bool bSave)
        {
            // FILL: for p.m_Provider's device (p.m_ScanPoints) merge p.Channels into the device
            // group (GetOrCreateDevGroup(id.m_DevID.All)): keep user-changed fields of existing
            // channels (Channel.IsUserChangedFlag: caption, number, EPG shift, favourites, click
            // counter), add new ones, and with EUpdateChannelsMode.UpdateWithoutDialog remove the
            // channels of those scan points that are no longer listed (Channel.m_ScannerTag =
            // eDeletedChannel, then ChannelTree.DeleteLostChannels on every tree); with Add only
            // add. Fill p.m_NewChannelsCount/m_UpdatedChannelsCount/m_DeletedChannelsCount and
            // p.m_NewChannels/m_DeletedChannels. Then append new channels to the trees that hold
            // the scan points (ChannelTree.TryAppendNewChannel), regroup when
            // IsNeedRegoupChannelTreeAfterImport(), create a tree for the provider when none holds
            // it (ChannelTree.New(caption, provider, null) + RecreateDynamicTree + AddNewTree),
            // call RefreshChannelLists(p) and AfterImportChannels(); with bSave write the changed
            // groups (Save with DevIDList of the provider). Callers: BaseImportedChannel:81,88,
            // InternetTVProvider.Import:186, HtmlGrabber_Torrent_TV_ru:123 (all pass true), then
            // TaskReportManager.AddImportChannelsReportIfNeed(caption, p).
            throw new System.NotImplementedException("FILL");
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
