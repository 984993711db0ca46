using BaseTypes.ChannelsTreeFormat;

namespace ChList
{
    /// <summary>
    /// Channel list options, kept in section "ChList" of the providers engine config
    /// (PEMain.st.peConfig). Load must run before the providers and the channel list are loaded.
    /// </summary>
    public class ChListOptions
    {
        public enum EChNumberStrategy
        {
            None,
            /// <summary>
            /// Numbers from the source (the list's or broadcaster's numbers), sequential when the
            /// source gives none; FromSource is the option's name for it.
            /// </summary>
            Force,
            ChName,
            /// <summary>
            /// One numbering over all channels of all lists.
            /// </summary>
            AllChannels,
            /// <summary>
            /// Only the numbers the user gave (asked when the user types channel numbers).
            /// </summary>
            UserNumbers,
            FromSource = Force,
        }

        /// <summary>
        /// Settings of the generated "most popular" tree.
        /// </summary>
        public class MostPopularSettings
        {
            public int m_Count = 20;
            public int m_MinClicks = 3;
            public bool m_bCompactStyle = true;
            public ESortType m_SortType = ESortType.ByClickCounter;
            public EChannelNumberMode m_NumbersStyle = EChannelNumberMode.UserChNumberEnabled;
        }

        public static ChListOptions _m = new ChListOptions();
        public static ParentControl g_ParentControl = new ParentControl();

        const string SECTION = "ChList";

        public bool m_bShowFavoritesList = true;
        public bool m_bShowMostPopularChannels = true;
        public bool m_bSkipCryptedChannels = false;
        public bool m_bNeedSortOfListOfTrees = false;
        public int m_CurrentFavoriteBitIndex = 0;
        public EChNumberStrategy m_ChNumberStrategy = EChNumberStrategy.None;
        public EChNumberStrategy m_DefaultChNumberStrategy = EChNumberStrategy.None;
        public MostPopularSettings m_MostPopularSettings = new MostPopularSettings();

        public void Load()
        {
            Tools.NetIniFile ini = PEMain.st.peConfig;
            if (ini == null)
                return;
            m_bShowFavoritesList = ini.ReadInt(SECTION, "ShowFavoritesList", m_bShowFavoritesList ? 1 : 0) != 0;
            m_bShowMostPopularChannels = ini.ReadInt(SECTION, "ShowMostPopular", m_bShowMostPopularChannels ? 1 : 0) != 0;
            m_bSkipCryptedChannels = ini.ReadInt(SECTION, "SkipCrypted", m_bSkipCryptedChannels ? 1 : 0) != 0;
            m_bNeedSortOfListOfTrees = ini.ReadInt(SECTION, "SortListOfTrees", m_bNeedSortOfListOfTrees ? 1 : 0) != 0;
            m_CurrentFavoriteBitIndex = ini.ReadInt(SECTION, "CurrentFavoriteBitIndex", m_CurrentFavoriteBitIndex);
            m_ChNumberStrategy = (EChNumberStrategy)ini.ReadInt(SECTION, "ChNumberStrategy", (int)m_DefaultChNumberStrategy);
            m_MostPopularSettings.m_Count = ini.ReadInt(SECTION, "MostPopularCount", m_MostPopularSettings.m_Count);
            m_MostPopularSettings.m_MinClicks = ini.ReadInt(SECTION, "MostPopularMinClicks", m_MostPopularSettings.m_MinClicks);
            m_MostPopularSettings.m_bCompactStyle = ini.ReadInt(SECTION, "MostPopularCompact", m_MostPopularSettings.m_bCompactStyle ? 1 : 0) != 0;
            m_MostPopularSettings.m_SortType = (ESortType)ini.ReadInt(SECTION, "MostPopularSortType", (int)m_MostPopularSettings.m_SortType);
            m_MostPopularSettings.m_NumbersStyle = (EChannelNumberMode)ini.ReadInt(SECTION, "MostPopularNumbers", (int)m_MostPopularSettings.m_NumbersStyle);
        }

        /// <summary>
        /// The user chose how channels get their numbers: the choice is stored and every tree is
        /// renumbered by it; the trees whose numbers changed are saved and the list on screen is
        /// refreshed.
        /// </summary>
        public void SetChNumberStrategyAndUpdateLists(EChNumberStrategy st)
        {
            m_ChNumberStrategy = st;
            Save();
            if (ChannelList._m == null)
                return;
            bool changed = false;
            foreach (ChannelTree tree in ChannelList._m.GetTreesList())
            {
                if (!tree.ApplyChNumberStrategy(st))
                    continue;
                changed = true;
                IUIChannelTree ui = ChannelList._m.GetUiChannelTreeIfCurrent(tree);
                if (ui != null)
                    ui.RefreshDataInNodes(null);
            }
            if (changed)
            {
                // The numbers are stored with the channels (all device groups), not in the trees.
                SaveParameters sp = new SaveParameters();
                sp.bIncludeTrees = false;
                ChannelList._m.Save(sp);
            }
        }

        public void Save()
        {
            Tools.NetIniFile ini = PEMain.st.peConfig;
            if (ini == null || PEMain.st.g_bSkipAnyDataSaving)
                return;
            ini.WriteInt(SECTION, "ShowFavoritesList", m_bShowFavoritesList ? 1 : 0);
            ini.WriteInt(SECTION, "ShowMostPopular", m_bShowMostPopularChannels ? 1 : 0);
            ini.WriteInt(SECTION, "SkipCrypted", m_bSkipCryptedChannels ? 1 : 0);
            ini.WriteInt(SECTION, "SortListOfTrees", m_bNeedSortOfListOfTrees ? 1 : 0);
            ini.WriteInt(SECTION, "CurrentFavoriteBitIndex", m_CurrentFavoriteBitIndex);
            ini.WriteInt(SECTION, "ChNumberStrategy", (int)m_ChNumberStrategy);
            ini.WriteInt(SECTION, "MostPopularCount", m_MostPopularSettings.m_Count);
            ini.WriteInt(SECTION, "MostPopularMinClicks", m_MostPopularSettings.m_MinClicks);
            ini.WriteInt(SECTION, "MostPopularCompact", m_MostPopularSettings.m_bCompactStyle ? 1 : 0);
            ini.WriteInt(SECTION, "MostPopularSortType", (int)m_MostPopularSettings.m_SortType);
            ini.WriteInt(SECTION, "MostPopularNumbers", (int)m_MostPopularSettings.m_NumbersStyle);
            ini.Save();
        }

        /// <summary>
        /// File name of the tree that was on screen last; empty when none was stored.
        /// </summary>
        public string ReadCurrentChannelTree()
        {
            Tools.NetIniFile ini = PEMain.st.peConfig;
            return ini == null ? "" : ini.ReadString(SECTION, "CurrentTree", "");
        }

        public void SaveCurrentChannelTree(string fileName)
        {
            Tools.NetIniFile ini = PEMain.st.peConfig;
            if (ini == null || PEMain.st.g_bSkipAnyDataSaving)
                return;
            ini.WriteString(SECTION, "CurrentTree", fileName ?? "");
            ini.Save();
        }
    }
}
