/*
 * Keeps one channel tree for each favorites bit, where each instance owns bit m_BitIndex of
 * Channel.Favorites and lists only channels with that bit set. Static helpers keep the set of
 * trees in step with the channels: a tree is created when some channel carries its bit and deleted
 * when none does, and only while ChListOptions._m.m_bShowFavoritesList is on. Edits to favorites
 * go through stAfterChangeAttr. It patches the matching tree through AfterChangeAttr, then deletes
 * the tree if it is empty or saves it otherwise, then refreshes the UI and quick-saves each
 * changed channel. UI redraws happen only when ChannelList reports the tree as the current one.
 */
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using ChList.Helpers;
using ProvidersEngine;
using System.Collections.Generic;
using Tools;

namespace ChList
{
    public class FavoritesTreeView : ChannelTree
    {
        /// <summary>
        /// Number of favorites bits handled, so trees exist only for bits 0 to 8 of
        /// Channel.Favorites.
        /// </summary>
        public const int BIT_COUNT = 9;
        /// <summary>
        /// Single-bit mask for this tree's favorites bit. Every membership test ANDs a channel's
        /// Favorites with it.
        /// </summary>
        private uint m_Mask;
        private int m_BitIndex;

        static public string BASE_FILE_NAME = "Favorites.tree";

        /// <summary>
        /// Index 0 maps to the base name; any other index is appended, so 3 gives
        /// "Favorites3.tree".
        /// </summary>
        public static string GetFileName(int index)
        {
            if (index == 0)
                return "Favorites.tree";
            return string.Format("Favorites{0}.tree", index);
        }
        /// <summary>
        /// Expects an already lower-cased name, because the prefix is compared case-sensitively
        /// with "favorites". Returns -1 when the name is not longer than the prefix or does not
        /// start with it; otherwise MyStrings.SafeToInt parses whatever follows the prefix.
        /// </summary>
        public static int GetIndexByFileName(string low_name)
        {
            int len = "favorites".Length;

            if ((low_name.Length > len)
                && (low_name.Substring(0, len) == "favorites"))
            {
                return MyStrings.SafeToInt(low_name.Substring(len));
            }
            return -1;
        }

        public FavoritesTreeView(int bit_index)
            : base()
        {
            // For bit_index 3 the mask is 8, and GetFileName gives "Favorites3.tree" for both the
            // parameters and the save name.
            m_Mask = 1u << bit_index;
            m_BitIndex = bit_index;

            m_Parameters = new TreeParams();
            m_Parameters.m_bLocalNumber = true;
            m_Parameters.m_GroupType = EGroupType.ByFavorites;
            m_Parameters.m_SortType = ESortType.ByLocalNumber;
            m_Parameters.m_FileName = GetFileName(bit_index);
            m_NameForSave3 = m_Parameters.m_FileName;
        }
        public override string GetTreeCaption()
        {
            return PredefindedTreeCaptions._m.GetFavoritesCaption(m_BitIndex);
        }
        public override void SetTreeCaption(string s)
        {
            PredefindedTreeCaptions._m.SetFavoritesCaption(m_BitIndex, s);
        }
        /// <summary>
        /// A channel belongs here exactly when its bit is set; Favorites 0b0101 matches trees 0 and
        /// 2 only.
        /// </summary>
        protected override bool IsItGoodChannelForThisTree(Channel ch)
        {
            return (ch.Favorites & m_Mask) != 0;
        }
        /// <summary>
        /// Intentionally empty: membership comes from the Favorites bit, so this tree keeps no
        /// undelete state.
        /// </summary>
        public override void UndeleteChannels(List<Channel> channels)
        {
            return;
        }

        /// <summary>
        /// Rebuilds the tree from the full channel list by keeping only channels with this bit, in
        /// list order, and handing them to FillGroupAndSoftFromList.
        /// </summary>
        public void TotalRecreate(List<Channel> global_channels)
        {
            List<Channel> lst = new List<Channel>();

            for (int i = 0; i < global_channels.Count; i++)
            {
                Channel ch = global_channels[i];
                if ((ch.Favorites & m_Mask) != 0)
                {
                    lst.Add(ch);
                }
            }

            FillGroupAndSoftFromList(lst, false);

            IUIChannelTree ui_tree = ChannelList._m.GetUiChannelTreeIfCurrent(this);
            if (ui_tree != null)
                ui_tree.TotalRecreate();
        }

        /// <summary>
        /// Applies a favorites change to the existing tree without rebuilding it. Existing nodes
        /// whose channel now lacks the bit are deleted. Changed channels not yet in the tree are
        /// added at top level if they carry the bit. Example with mask 4: channel A in the tree
        /// with Favorites 0 is removed, B outside with 4 is added, and C outside with 1 is dropped.
        /// </summary>
        public void AfterChangeAttr(List<Node> nodes)
        {
            List<Channel> channels = new List<Channel>();
            foreach (Node n in nodes)
            {
                if (n.Type == Node.EType.Channel)
                {
                    channels.Add(n.Channel);
                }
            }

            List<Node> delete_nodes = new List<Node>();

            // Matching is by ChannelID comparison, not by reference, so a changed Channel object
            // still finds the node that holds an older object with the same ID.
            foreach (Node n in this)
            {
                if (n.Type == Node.EType.Channel)
                {
                    Channel old = n.Channel;
                    Channel new_ = null;
                    foreach (Channel ch in channels)
                    {
                        if (ch.m_ID.CompareIDes(old.m_ID) == 0)
                        {
                            new_ = ch;
                            break;
                        }
                    }
                    if (new_ != null)
                    {
                        if ((new_.Favorites & m_Mask) == 0)
                        {
                            delete_nodes.Add(n);
                        }
                        // Removing the matched channel leaves in the list only the channels that
                        // had no node in this tree, which are the candidates for new nodes.
                        channels.Remove(new_);
                    }
                }
            }
            // new_nodes
            for (int i = 0; i < channels.Count; i++)
            {
                if ((channels[i].Favorites & m_Mask) == 0)
                {
                    // The index is decremented after removal so the element shifted into slot i is
                    // checked on the next pass.
                    channels.RemoveAt(i--);
                }
            }

            DeleteListOfNodes(delete_nodes);
            foreach (Channel ch in channels)
            {
                Nodes.Add(new Node(ch, null));
            }

            IUIChannelTree ui_tree = ChannelList._m.GetUiChannelTreeIfCurrent(this);
            if (ui_tree != null)
                ui_tree.TotalRecreate();
        }

        /// <summary>
        /// Acts only when this tree is shown in the UI; a null list falls back to the UI selection.
        /// Clearing the bit on each selected channel and then calling stAfterChangeAttr removes
        /// their nodes, deletes the tree if it is left empty, and quick-saves the channels.
        /// </summary>
        public override void DeleteSelectedOrList(List<Node> SelectedNodes)
        {
            IUIChannelTree ui_tree = ChannelList._m.GetUiChannelTreeIfCurrent(this);
            if (ui_tree == null)
                return;

            if (SelectedNodes == null)
            {
                SelectedNodes = ui_tree.GetSelectedNodes();
            }

            if (SelectedNodes == null)
                return;

            uint not_mask = ~m_Mask;
            foreach (Node node in SelectedNodes)
            {
                if (node.Type == Node.EType.Channel)
                {
                    node.Channel.Favorites &= not_mask;
                }
            }
            stAfterChangeAttr(SelectedNodes, m_BitIndex);
        }
        /// <summary>
        /// Removes this bit from every channel in the tree, deletes the tree, then saves with trees
        /// and extended data excluded. DevIDList gathers each distinct device ID once, so the save
        /// is limited to the devices whose channels changed.
        /// </summary>
        public void Clear()
        {
            SaveParameters save_parameters = new SaveParameters();
            save_parameters.bIncludeTrees = false;
            save_parameters.bIncludeExt = false;

            uint not_mask = ~m_Mask;
            foreach (Node node in this)
            {
                if (node.Type == Node.EType.Channel)
                {
                    uint devid = node.Channel.m_ID.m_DevID.All;

                    if (save_parameters.DevIDList.IndexOf(devid) < 0)
                        save_parameters.DevIDList.Add(devid);

                    node.Channel.Favorites &= not_mask;
                }
            }

            ChannelList._m.DeleteTree(this);
            ChannelList._m.Save(save_parameters);
        }

        public override EListCaps GetCaps(Node n, bool isMask, int selectedNodesCount)
        {
            EListCaps ecr = base.GetCaps(n, isMask, selectedNodesCount);
            // Strips opening, renaming and caption editing from whatever the base tree allows.
            ecr &= ~(EListCaps.Open | EListCaps.SetTreeCaption | EListCaps.Rename | EListCaps.ResetCaption);
            return ecr;
        }

        /// <summary>
        /// Shown option on: create or drop trees to match the bits in use. Option off: delete every
        /// favorites tree.
        /// </summary>
        public static void RefreshFavoritesListState()
        {
            if (ChListOptions._m.m_bShowFavoritesList)
            {
                CreateAllFavoritesIfNeed();
            }
            else
            {
                List<FavoritesTreeView> deleted_list = InfoFunctions.GetFavoritesTreeView();
                foreach (FavoritesTreeView tree in deleted_list)
                {
                    ChannelList._m.DeleteTree(tree);
                }
            }
        }
        /// <summary>
        /// Returns false only when the option is off. CurrentPresess ORs all channels' Favorites.
        /// For each bit 0 to 8, a missing tree is created, filled and saved when some channel has
        /// the bit, and an existing tree is deleted when none does. Example: channels with 0b101
        /// and 0b010 give 0b111, so trees 0, 1 and 2 are ensured and trees 3 to 8 are removed.
        /// </summary>
        public static bool CreateAllFavoritesIfNeed()
        {
            if (!ChListOptions._m.m_bShowFavoritesList)
                return false;

            List<Channel> FavChannels = ChannelList._m.GetSubChannelListProc(ESubListType.General, null, null);
            uint CurrentPresess = GetFavoritesChannelsPressent(FavChannels);

            FavoritesTreeView[] FavoritesNamed = new FavoritesTreeView[BIT_COUNT];
            List<FavoritesTreeView> FavoritesExisting = InfoFunctions.GetFavoritesTreeView();
            foreach (FavoritesTreeView tree in FavoritesExisting)
            {
                // Indexes existing trees by bit so each bit is looked up directly; a tree with a
                // bit index outside the array is ignored.
                if (tree.m_BitIndex < FavoritesNamed.Length)
                    FavoritesNamed[tree.m_BitIndex] = tree;
            }

            for (int i = 0, mask = 1; i < BIT_COUNT; i++, mask <<= 1)
            {
                FavoritesTreeView tree = FavoritesNamed[i];

                if ((CurrentPresess & mask) != 0)
                {
                    if (tree == null)
                    {
                        FavoritesTreeView new_list = new FavoritesTreeView(i);
                        // not selected: the list on the screen (UIChList.State) stays the current one
                        ChannelList._m.AddNewTree(new_list,
                            PredefindedTreeCaptions._m.GetFavoritesCaption(i), false);

                        new_list.TotalRecreate(FavChannels);
                        new_list.Save(null);
                    }
                }
                else
                {
                    if (tree != null)
                    {
                        ChannelList._m.DeleteTree(tree);
                    }
                }
            }

            // Tree creation and deletion change the set of lists, so their placement is saved once
            // after the loop.
            ChannelList._m.SaveOnlyChannelListPlaces();

            return true;
        }
        static private uint GetFavoritesChannelsPressent(List<Channel> global_channels)
        {
            uint FavPressent = 0;
            foreach (Channel ch in global_channels)
            {
                FavPressent |= ch.Favorites;
            }
            return FavPressent;
        }
        /// <summary>
        /// Entry point after favorites bits on the given nodes were changed. An empty or null list
        /// does nothing. While favorites lists are shown, the tree for bit_index is updated and
        /// then deleted if empty or saved otherwise. If no such tree exists,
        /// RefreshFavoritesListState creates whatever is now needed. UI data refresh and
        /// per-channel saving run whether the option is on or off.
        /// </summary>
        static public void stAfterChangeAttr(List<Node> nodes, int bit_index)
        {
            if ((nodes == null) || (nodes.Count == 0))
                return;

            if (ChListOptions._m.m_bShowFavoritesList)
            {
                bool present = false;
                List<FavoritesTreeView> FavoritesExisting = InfoFunctions.GetFavoritesTreeView();
                foreach (FavoritesTreeView tree in FavoritesExisting)
                {
                    if (tree.m_BitIndex == bit_index)
                    {
                        tree.AfterChangeAttr(nodes);

                        if (tree.Nodes.Count == 0)
                        {
                            ChannelList._m.DeleteTree(tree);
                        }
                        else
                        {
                            tree.Save(null);
                        }
                        present = true;
                    }
                }

                if (!present)
                {
                    RefreshFavoritesListState();
                    InfoFunctions.GetFavoritesTreeView();
                }
            }

            IUIChannelTree ui_tree = ChannelList._m.m_UiChannelTree;
            if (ui_tree != null)
                ui_tree.RefreshDataInNodes(nodes.Count == 1 ? nodes[0] : null);

            foreach (Node node in nodes)
            {
                if (node.Type == Node.EType.Channel)
                {
                    // Saving stops at the first channel that TryQuickChannelSave rejects, so later
                    // channels are not attempted.
                    if (!ChannelList._m.TryQuickChannelSave(node.Channel, node.Channel.m_ID, false))
                    {
                        break;
                    }
                }
            }
        }
    }
}
