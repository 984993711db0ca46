/*
 * Keeps an automatic list of the most clicked channels, limited to m_Settings.m_Count entries that
 * each have at least m_MinClicks on m_ChCounter. TotalRecreate2 rebuilds the list from the full
 * channel list. Each click then moves or adds one node through AfterChannelClick. The static
 * helpers create the tree when the option is on and some channel qualifies, and delete it when the
 * option is turned off. Display and sort options come from the shared
 * ChListOptions._m.m_MostPopularSettings.
 */
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using ProvidersEngine;
using System.Collections.Generic;

namespace ChList
{
    public class MostPoularTreeView : ChannelTree
    {
        private ChListOptions.MostPopularSettings m_Settings = null;
        static public string FILE_NAME = "MostPopular.tree";

        /// <summary>
        /// The sort type set here is replaced by the configured one in UpdateSettings before the
        /// constructor returns.
        /// </summary>
        public MostPoularTreeView()
            : base()
        {
            m_Settings = ChListOptions._m.m_MostPopularSettings;

            m_Parameters = new TreeParams();
            m_Parameters.m_bLocalNumber = true;
            m_Parameters.m_SortType = ESortType.ByClickCounter;
            m_Parameters.m_FileName = FILE_NAME;
            m_NameForSave3 = m_Parameters.m_FileName;

            UpdateSettings();
        }

        public override string GetTreeCaption()
        {
            return Helpers.PredefindedTreeCaptions._m.GetMostPopularCaption();
        }
        public override void SetTreeCaption(string s)
        {
            Helpers.PredefindedTreeCaptions._m.SetMostPopularCaption(s);
        }

        /// <summary>
        /// Copies sort, compact style and numbering mode from the settings into the tree
        /// parameters; call it again after the settings change.
        /// </summary>
        public void UpdateSettings()
        {
            m_Parameters.m_SortType = m_Settings.m_SortType;
            m_Parameters.m_bCompactStyle = m_Settings.m_bCompactStyle;
            m_Parameters.m_ChannelNumberMode = m_Settings.m_NumbersStyle;
        }

        /// <summary>
        /// Picks the top channels by insertion into a list kept in descending click order. A new
        /// channel goes before the first entry with fewer clicks, so ties keep list order. Example
        /// with m_Count 2 and counters 5, 3, 7, 0: the list becomes [5], then [5,3], then [7,5,3],
        /// which is trimmed to [7,5] with min_clicks raised to 5, and 0 is skipped.
        /// </summary>
        public void TotalRecreate2()
        {
            List<Channel> global_channels = ChannelList._m.GetSubChannelListProc(ESubListType.General, null, null);

            // sort ch_list
            List<Channel> lst = new List<Channel>();

            int min_clicks = m_Settings.m_MinClicks;
            for (int i = 0; i < global_channels.Count; i++)
            {
                Channel ch = global_channels[i];

                if (ch.m_ChCounter < min_clicks)
                    continue;

                int found_index = -1;
                for (int n = 0; (found_index == -1) && (n < lst.Count); n++)
                {
                    if (lst[n].m_ChCounter < ch.m_ChCounter)
                    {
                        found_index = n;
                    }
                }
                if (found_index < 0)
                {
                    // A channel with no smaller entry can only be appended, and only while the
                    // list still has room.
                    if (lst.Count < m_Settings.m_Count)
                    {
                        lst.Add(ch);
                    }
                    continue;
                }
                lst.Insert(found_index, ch);
                if (lst.Count > m_Settings.m_Count)
                {
                    lst.RemoveAt(m_Settings.m_Count);
                    // Once the list is full, the last kept counter becomes the bar, so channels
                    // below it are skipped without a scan.
                    min_clicks = lst[m_Settings.m_Count - 1].m_ChCounter;
                }
            }

            Nodes.Clear();
            for (int i = 0; i < lst.Count; i++)
            {
                Nodes.Add(new Node(lst[i], null));
            }
            // Nodes are re-sorted by the tree's own sort type, which can differ from the click
            // order used to choose them.
            SortNodes(Nodes);

            IUIChannelTree ui_tree = ChannelList._m.GetUiChannelTreeIfCurrent(this);
            if (ui_tree != null)
                ui_tree.TotalRecreate();
        }

        /// <summary>
        /// True as soon as any channel reaches the configured minimum click count.
        /// </summary>
        static public bool IsMostPopularChannelsPressent(List<Channel> global_channels)
        {
            for (int i = 0; i < global_channels.Count; i++)
            {
                Channel ch = global_channels[i];
                if (ch.m_ChCounter >= ChListOptions._m.m_MostPopularSettings.m_MinClicks)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Moves the clicked channel's node to its sorted place without a full rebuild. A channel
        /// below the threshold is ignored. A channel not yet listed is added only while the list
        /// has room. The node is found by object reference, not by ID.
        /// </summary>
        private void AfterChannelClick(Channel clicked_channel)
        {
            if ((clicked_channel == null)
                || (clicked_channel.m_ChCounter < m_Settings.m_MinClicks))
                return;

            int ogl = -1;
            for (int i = 0; ogl < 0 && i < Nodes.Count; i++)
            {
                if (Nodes[i].Type == Node.EType.Channel)
                {
                    if (clicked_channel == Nodes[i].Channel)
                        ogl = i;
                }
            }

            Node node2Move = null;
            if (ogl == -1)
            {
                if (Nodes.Count < m_Settings.m_Count)
                {
                    node2Move = new Node(clicked_channel, null);
                }
            }
            else
            {
                node2Move = Nodes[ogl];
            }

            if (node2Move == null)
                return;

            // The target is the first node that Compare ranks after the moved node, or the end of
            // the list.
            int new_pos = Nodes.Count;
            for (int i = 0; i < Nodes.Count; i++)
            {
                if (Compare(Nodes[i], node2Move) > 0)
                {
                    new_pos = i;
                    break;
                }
            }

            if (new_pos == ogl)
                return;

            IUIChannelTree ui_tree = ChannelList._m.GetUiChannelTreeIfCurrent(this);
            if (ui_tree != null)
                ui_tree.BeginUpdate();

            if (ogl >= 0)
            {
                Nodes.RemoveAt(ogl);
                // Removing the node from before the target shifts later nodes down by one. For
                // example, with ogl 1 and new_pos 4, the insert lands at index 3.
                if (ogl < new_pos)
                    new_pos--;
            }

            Nodes.Insert(new_pos, node2Move);

            if (ui_tree != null)
                ui_tree.EndUpdate();

            Save(null);
        }

        /// <summary>
        /// Only forwards to the base save.
        /// </summary>
        public override void Save(SortedDictionary<uint, bool> mapDevIDListOrNull)
        {
            base.Save(mapDevIDListOrNull);
        }

        public override EListCaps GetCaps(Node n, bool isMask, int selectedNodesCount)
        {
            EListCaps ecr = base.GetCaps(n, isMask, selectedNodesCount);
            // Strips opening, renaming and caption editing from whatever the base tree allows.
            ecr &= ~(EListCaps.Open | EListCaps.SetTreeCaption | EListCaps.Rename | EListCaps.ResetCaption);
            return ecr;
        }

        public static void RefreshMostPopularListState()
        {
            if (ChListOptions._m.m_bShowMostPopularChannels)
            {
                CreateMostPopularListIfNeed();
            }
            else
            {
                var list = InfoFunctions.GetMostPopularList();
                ChannelList._m.DeleteTree(list);
            }
        }

        /// <summary>
        /// Returns true only when it actually created the list. It returns false when the option is
        /// off, the list already exists, or no channel has enough clicks. The new list is added
        /// without being selected, filled, and the whole channel list is saved with default
        /// parameters.
        /// </summary>
        static public bool CreateMostPopularListIfNeed()
        {
            if (!ChListOptions._m.m_bShowMostPopularChannels)
                return false;

            if (InfoFunctions.GetMostPopularList() != null)
                return false;

            List<Channel> global_channels = ChannelList._m.GetSubChannelListProc(ESubListType.General, null, null);

            if (!IsMostPopularChannelsPressent(global_channels))
                return false;

            MostPoularTreeView most_popular = new MostPoularTreeView();
            ChannelList._m.AddNewTree(most_popular
                , PEMain.st.GetString(EStrings.ChannelListCaption_MostPopular), false);

            most_popular.TotalRecreate2();

            SaveParameters save_parameters = new SaveParameters();
            ChannelList._m.Save(save_parameters);

            return true;
        }

        /// <summary>
        /// Click hook that does nothing while the option is off or PEMain.st.g_bIsNotSameOS is set.
        /// Without an existing list, it tries to create one from the current counters; with a list,
        /// it repositions the clicked channel.
        /// </summary>
        static public void stAfterChannelClick(Channel ch)
        {
            if (!ChListOptions._m.m_bShowMostPopularChannels)
                return;

            if (PEMain.st.g_bIsNotSameOS)
                return;

            MostPoularTreeView most_popular = InfoFunctions.GetMostPopularList();

            if (most_popular == null)
            {
                RefreshMostPopularListState();
            }
            else
            {
                most_popular.AfterChannelClick(ch);
            }
        }
    }
}
