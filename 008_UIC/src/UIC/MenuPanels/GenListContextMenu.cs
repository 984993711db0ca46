/*
 * Builds the item lists for the channel-list context menu and its submenus (logo style, sort,
 * grouping, numbering) and for the folder context menu, and handles the clicks from those items.
 * Each Create method appends MenuPanelItem entries to a list the caller owns, and some also set a
 * ref index for the item to highlight. An item either switches the left panel to a submenu mode,
 * passing the tree in MenuPanelInitParams so that submenu's builder reads it back from item.Node,
 * or acts on the tree directly, saves it and redraws through ShowEpgOrTvChannelList. The
 * adult-flag item depends on the static g_LastAdultValue, which is written when the folder menu is
 * built and read when its item is clicked.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace UIC.MenuPanels
{
    /// <summary>
    /// Holds only static menu builders and click handlers; it keeps no per-instance state.
    /// </summary>
    class GenListContextMenu
    {
        /// <summary>
        /// Uses item.Node when it is set and otherwise the current tree, and returns with nothing
        /// added when neither is a ChannelTree. Items that read tree settings are added only when
        /// m_Parameters is non-null; the sort, numbers, ratio or EPG, and resize items are added
        /// for any ChannelTree.
        /// </summary>
        public static void CreateListContextMenu(CPC.UI.MenuPanelInitParams item, List<CPC.UI.MenuPanels.MenuPanelItem> list)
        {
            // Read once when the menu is built, to choose between the EPG branch and the "Ratio
            // for all" item at the end.
            var mode = UIManager.MainUIManager._m.IUIMainApi_VideoPanel_GetMode();
            var node = item.Node;
            if (node == null) node = ChList.ChannelList._m.GetCurrentTree();
            if (node == null || !(node is ChList.ChannelTree)) return;

            var tree = (ChList.ChannelTree)node;
            if (tree != null && tree.m_Parameters != null)
            {
                AddEditListItem(list);
                // The logo-style submenu opens in Menu mode without changing the video panel, and
                // the tree goes along in the init params.
                var item2 = new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("StyleOfChannelsWithLogoShort"), () =>
                {
                    UIManager.MainUIManager._m.IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.Menu, CPC.UI.EVideoPanelMode.NoChange,
                        new CPC.UI.MenuPanelInitParams(CPC.UI.EMenuMode.ChannelList_LogoStyle, tree));
                });
                list.Add(item2);
                // A checkable toggle: clicking flips the global option and redraws the list at
                // once. Its Checked state shows the value the option had when the menu was built.
                var chListOnAllScreenOption = new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("ChList on all screen"), () =>
                {
                    CPC.UIOptions.bChListOnAllScreen = !CPC.UIOptions.bChListOnAllScreen;
                    CPC.UI.MenuPanels.MenuPanelFunctions.ShowEpgOrTvChannelList();
                });
                chListOnAllScreenOption.IsCheckable = true;
                chListOnAllScreenOption.Checked = CPC.UIOptions.bChListOnAllScreen;
                list.Add(chListOnAllScreenOption);

                // Same toggle pattern as the item above, but for forcing a single-column list.
                var chListForceOneColumn = new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("Always one column"), () =>
                {
                    CPC.UIOptions.bForceOneColumnList = !CPC.UIOptions.bForceOneColumnList;
                    CPC.UI.MenuPanels.MenuPanelFunctions.ShowEpgOrTvChannelList();
                });
                chListForceOneColumn.IsCheckable = true;
                chListForceOneColumn.Checked = CPC.UIOptions.bForceOneColumnList;
                list.Add(chListForceOneColumn);

                // Computed when the menu is built and captured by the toggle lambda below. For
                // example, a tree grouped by Network gives true, so a later click regroups to
                // None.
                var isGroup = tree.m_Parameters.m_GroupType != BaseTypes.ChannelsTreeFormat.EGroupType.None;
                // Trees with DVB content get the full GroupBy submenu, which offers Transponder
                // and Provider. Other trees get a single on/off toggle that switches between None
                // and Network.
                if (tree.IsDvbPressent())
                {
                    var item3 = new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("GroupBy"), () =>
                    {
                        UIManager.MainUIManager._m.IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.Menu, CPC.UI.EVideoPanelMode.NoChange,
                            new CPC.UI.MenuPanelInitParams(CPC.UI.EMenuMode.ChannelList_GroupBy, tree));
                    });
                    list.Add(item3);

                }
                else
                {
                    var gropItem = new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("EnableGroup"), () =>
                    {
                        if (isGroup)
                        {
                            tree.Regroup(BaseTypes.ChannelsTreeFormat.EGroupType.None);
                        }
                        else
                        {
                            tree.Regroup(BaseTypes.ChannelsTreeFormat.EGroupType.Network);
                        }
                        // The new grouping is saved and then the menu goes back one level, so the
                        // stale isGroup snapshot in this menu is not reused.
                        tree.Save(null);
                        UIManager.MainUIManager._m.IUIMainApi_Back(CPC.UI.EBackType.UpToNextMenuLevel, CPC.UI.EMenuPanelDialogButton.Unknow, false);
                    });
                    gropItem.IsCheckable = true;
                    gropItem.Checked = isGroup;
                    list.Add(gropItem);
                }
                if (tree is ChList.FavoritesTreeView)
                {
                    // Shown only for favorites trees. Clear empties the favorites, and DoRoot
                    // moves the list state back to the root before the menu closes.
                    var item3 = new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("Channel_numbers_Clear"), () =>
                    {
                        var ft = (ChList.FavoritesTreeView)tree;
                        ft.Clear();
                        CPC.UI.UIChList.State.DoRoot();
                        UIManager.MainUIManager._m.IUIMainApi_Back(CPC.UI.EBackType.UpToNextMenuLevel, CPC.UI.EMenuPanelDialogButton.Unknow, false);
                    });
                    list.Add(item3);

                }
            }
            {
                // Opens with the same tree even when its m_Parameters is null; in that case
                // CreateSortByMenu beeps and highlights nothing.
                var item2 = new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("Sort By"), () =>
                {
                    UIManager.MainUIManager._m.IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.Menu, CPC.UI.EVideoPanelMode.NoChange,
                        new CPC.UI.MenuPanelInitParams(CPC.UI.EMenuMode.ChannelList_SortBy, tree));
                });
                list.Add(item2);
            }
            {
                var item2 = new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("Channel numbers"), () =>
                {
                    UIManager.MainUIManager._m.IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.Menu, CPC.UI.EVideoPanelMode.NoChange,
                        new CPC.UI.MenuPanelInitParams(CPC.UI.EMenuMode.ChannelList_Numbers, tree));
                });
                list.Add(item2);
            }
            // In an EPG panel mode the EPG-language hook is called in place of the aspect-ratio
            // submenu item.
            if (CPC.UI.VideoPanelMode.IsEpgPanel(mode))
            {
                AddEpgLanguagesIfNeed(list);
            }
            else
            {
                var item2 = new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("Ratio for all"), () =>
                {
                    UIManager.MainUIManager._m.IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.Menu, CPC.UI.EVideoPanelMode.NoChange,
                        new CPC.UI.MenuPanelInitParams(CPC.UI.EMenuMode.ChannelList_RatioForAll, tree));
                });
                list.Add(item2);
            }
            // The resize item always comes last in this menu.
            GenMenuItems.CreateResizeMenuItem(list, false);
        }
        /// <summary>
        /// Adds one checkable item for each of the three styles and checks the one that matches the
        /// current option. Each style value is stored as the item's parameter and cast back from p
        /// when the item is clicked.
        /// </summary>
        public static void CreateLogoStyleMenu(List<CPC.UI.MenuPanels.MenuPanelItem> list, ref int selected)
        {

            CPC.UIOptions.EChListStyleForLogos[] all = new CPC.UIOptions.EChListStyleForLogos[] {
                    CPC.UIOptions.EChListStyleForLogos.Normal,
                    CPC.UIOptions.EChListStyleForLogos.LargeNormal,
                    CPC.UIOptions.EChListStyleForLogos.Grid,
                };
            foreach (var v in all)
            {
                var item2 = new CPC.UI.MenuPanels.MenuPanelItem(CPC.Helpers.Enum2Caption.ChListStyleForLogos(v),
                    (index, p) =>
                    {
                        CPC.UIOptions.ChListStyleForLogos = (CPC.UIOptions.EChListStyleForLogos)p;
                        GenChannelContextMenu.TvRadioBack();
                    }, v);
                item2.IsCheckable = true;
                item2.Checked = CPC.UIOptions.ChListStyleForLogos == v;
                list.Add(item2);
            }
        }
        /// <summary>
        /// Reads the group type from the item's parameter and acts on the current tree, not on the
        /// tree passed in the init params. It returns silently when the list has no current node,
        /// and beeps when there is no tree or it has no parameters.
        /// </summary>
        public static void OnGroupByClick(int index, object param)
        {
            var gt = (BaseTypes.ChannelsTreeFormat.EGroupType)param;
            if (CPC.UI.UIChList.State.CurrentNode == null) return;
            var tree = ChList.ChannelList._m.GetCurrentTree();
            if (tree == null || tree.m_Parameters == null)
            {
                UicApi.Owner.MessageBeep();
                return;
            }
            // The tree is regrouped and saved only when the type differs, but the list is redrawn
            // in every case.
            if (tree.m_Parameters.m_GroupType != gt)
            {
                tree.Regroup(gt);
                tree.Save(null);
                // After grouping is turned off, the list state steps back out of any folder it is
                // in, so it is not left inside a group folder.
                if (gt == BaseTypes.ChannelsTreeFormat.EGroupType.None)
                {
                    if (CPC.UI.UIChList.State.IsInFolder)
                    {
                        CPC.UI.UIChList.State.DoBack();
                    }
                }
            }
            CPC.UI.MenuPanels.MenuPanelFunctions.ShowEpgOrTvChannelList();
        }
        /// <summary>
        /// Mirrors OnGroupByClick for sorting: Sort2 and Save run only when the sort type changes,
        /// and the list is redrawn either way.
        /// </summary>
        static void OnSortClick(int index, object param)
        {
            var st = (BaseTypes.ChannelsTreeFormat.ESortType) param;
            var tree = ChList.ChannelList._m.GetCurrentTree();
            if (tree == null || tree.m_Parameters == null)
            {
                UicApi.Owner.MessageBeep();
                return;
            }
            if (tree.m_Parameters.m_SortType != st)
            {
                tree.Sort2(st);
                tree.Save(null);
            }
            CPC.UI.MenuPanels.MenuPanelFunctions.ShowEpgOrTvChannelList();
        }
        /// <summary>
        /// The three items are added before the tree lookup, so the list is filled even when the
        /// lookup beeps; in that case selected keeps the caller's value. Name and NameDescending
        /// map to index 1 and every other type maps to 0. For example, a tree sorted AsInSources
        /// highlights Unsorted at index 0, not index 2.
        /// </summary>
        public static void CreateSortByMenu(CPC.UI.MenuPanelInitParams item, List<CPC.UI.MenuPanels.MenuPanelItem> list, ref int selected)
        {
            list.Add(new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("SortBy_Unsorted2"), OnSortClick, BaseTypes.ChannelsTreeFormat.ESortType.Unsorted));
            list.Add(new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("SortBy_Name"), OnSortClick, BaseTypes.ChannelsTreeFormat.ESortType.Name));
            list.Add(new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("SortBy_AsInSource"), OnSortClick, BaseTypes.ChannelsTreeFormat.ESortType.AsInSources));
            // Casting a non-null node that is not a ChannelTree throws InvalidCastException.
            var node = (ChList.ChannelTree)item.Node;
            if (node == null) node = ChList.ChannelList._m.GetCurrentTree();
            if (node == null || node.m_Parameters == null)
            {
                UicApi.Owner.MessageBeep();
                return;
            }
            switch (node.m_Parameters.m_SortType)
            {
                case BaseTypes.ChannelsTreeFormat.ESortType.Name:
                case BaseTypes.ChannelsTreeFormat.ESortType.NameDescending:
                    selected = 1;
                    break;
                default:
                    selected = 0;
                    break;
            }
        }
        /// <summary>
        /// Same fallback as in CreateSortByMenu: item.Node first, then the current tree. It beeps
        /// and returns null when neither has parameters.
        /// </summary>
        static ChList.ChannelTree GetCurrentTreeOrBeep(CPC.UI.MenuPanelInitParams item)
        {
            var node = (ChList.ChannelTree)item.Node;
            if (node == null) node = ChList.ChannelList._m.GetCurrentTree();
            if (node == null || node.m_Parameters == null)
            {
                UicApi.Owner.MessageBeep();
                return null;
            }
            return node;
        }
        /// <summary>
        /// "None" is always at index 0. Transponder (1) and Provider (2) are added only for DVB
        /// trees, and Network always goes last. Network therefore maps to list.Count - 1, which is
        /// 3 with DVB and 1 without.
        /// </summary>
        public static void CreateGroupByMenu(CPC.UI.MenuPanelInitParams item, List<CPC.UI.MenuPanels.MenuPanelItem> list, ref int selected)
        {
            list.Add(new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("None"), OnGroupByClick, BaseTypes.ChannelsTreeFormat.EGroupType.None));
            var tree = GetCurrentTreeOrBeep(item);
            if (tree != null)
            {
                if (tree.IsDvbPressent())
                {
                    list.Add(new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("GroupBy_Transponder"), OnGroupByClick, BaseTypes.ChannelsTreeFormat.EGroupType.Transponder));
                    list.Add(new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("GroupBy_Provider"), OnGroupByClick, BaseTypes.ChannelsTreeFormat.EGroupType.Provider));
                }
            }
            list.Add(new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("GroupBy_Network"), OnGroupByClick, BaseTypes.ChannelsTreeFormat.EGroupType.Network));
            // When the tree is null or its type matches no case, selected keeps the caller's
            // value.
            if (tree != null)
            {
                switch (tree.m_Parameters.m_GroupType)
                {
                    case BaseTypes.ChannelsTreeFormat.EGroupType.None:
                        selected = 0;
                        break;
                    case BaseTypes.ChannelsTreeFormat.EGroupType.Transponder:
                        selected = 1;
                        break;
                    case BaseTypes.ChannelsTreeFormat.EGroupType.Provider:
                        selected = 2;
                        break;
                    case BaseTypes.ChannelsTreeFormat.EGroupType.Network:
                        selected = list.Count - 1;
                        break;
                }
            }
            foreach (var v in list)
            {
                v.IsCheckable = true;
            }
            // Depends on selected being a valid index into the list that was just built.
            list[selected].Checked = true;

        }
        /// <summary>
        /// Pairs a renumber mode with the tree from the init params. A null node stays null, and
        /// the click handler then falls back to the current tree.
        /// </summary>
        class ChannelListNumbersTag
        {
            public ChList.ChannelTree.ERenumberMode Mode;
            public ChList.ChannelTree Tree;
            public ChannelListNumbersTag(ChList.ChannelTree.ERenumberMode m, ChList.Node t)
            {
                this.Mode = m;
                this.Tree = (ChList.ChannelTree)t;
            }
        }
        /// <summary>
        /// Renumbers the tagged tree, or the current tree when the tag holds none, and redraws the
        /// list. It beeps when there is no tree at all.
        /// </summary>
        static void OnChannelListNumbersClick(int index, object param)
        {
            var val = (ChannelListNumbersTag)param;
            var tree = val.Tree;
            if (tree == null) tree = ChList.ChannelList._m.GetCurrentTree();
            if (tree == null)
            {
                UicApi.Owner.MessageBeep();
                return;
            }
            tree.RenumberChannels(val.Mode);
            CPC.UI.MenuPanels.MenuPanelFunctions.ShowEpgOrTvChannelList();

        }
        public static void Create_ChannelList_NumbersMenu(CPC.UI.MenuPanelInitParams item, List<CPC.UI.MenuPanels.MenuPanelItem> list)
        {
            
                // Every tag captures item.Node at build time, so all the numbering options act on
                // the tree the submenu was opened for.
                list.Add(new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("Channel_numbers_Renumber"), OnChannelListNumbersClick,
                    new ChannelListNumbersTag(ChList.ChannelTree.ERenumberMode.ByIndex, item.Node)));
                list.Add(new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("Channel_numbers_From source"), OnChannelListNumbersClick,
                    new ChannelListNumbersTag(ChList.ChannelTree.ERenumberMode.BySource, item.Node)));
                // Renumbering by SID is offered only when the combined provider functions include
                // PossibleChannelNumberFromSID.
                var sidAvailable = Providers.ProvidersManager._m.GetAllAvailableFunctions().HasFlag(Providers.AvailableFunctions.PossibleChannelNumberFromSID);
                if (sidAvailable)
                {
                    list.Add(new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("Channel_numbers_RenumberBySid"), OnChannelListNumbersClick,
                        new ChannelListNumbersTag(ChList.ChannelTree.ERenumberMode.BySid, item.Node)));
                }
                list.Add(new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("Channel_numbers_Clear"), OnChannelListNumbersClick,
                    new ChannelListNumbersTag(ChList.ChannelTree.ERenumberMode.Clear, item.Node)));
            

        }
        public static void AddEditListItem(List<CPC.UI.MenuPanels.MenuPanelItem> list)
        {
            // The item is added only when customization allows list editing. Clicking it puts the
            // list into edit mode and redraws it.
            if (CPC.Customization.GlobalUI.bPossibleEditList)
            {
                var item = new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("Edit list"), () =>
                {
                    CPC.UI.UIChList.State.SetEditMode(true);
                    CPC.UI.MenuPanels.MenuPanelFunctions.ShowEpgOrTvChannelList();
                });
                list.Add(item);
            }
        }
        public static void AddEpgLanguagesIfNeed(List<CPC.UI.MenuPanels.MenuPanelItem> list)
        {
            
        }
        /// <summary>
        /// Set from the folder contents each time CreateFolderContextMenu adds the adult item, and
        /// read by OnAdultChannelClick to compute the new value.
        /// </summary>
        static bool g_LastAdultValue = false;
        /// <summary>
        /// Resolves the target folder from item.Node or the current node. When that node is a
        /// channel or other non-folder inside a folder, the parent folder is used; otherwise the
        /// method returns with nothing added.
        /// </summary>
        public static void CreateFolderContextMenu(CPC.UI.MenuPanelInitParams item, List<CPC.UI.MenuPanels.MenuPanelItem> list)
        {
            var mode = UIManager.MainUIManager._m.IUIMainApi_VideoPanel_GetMode();
            var folder_node = item.Node;
            if (folder_node == null)
            {
                folder_node = CPC.UI.UIChList.State.CurrentNode;
            }
            if (folder_node == null) return;
            if (folder_node.Type != ChList.Node.EType.Folder)
            {
                if (folder_node.Parent == null) return;
                if (folder_node.Parent.Type == ChList.Node.EType.Folder) folder_node = folder_node.Parent;
                else return;
            }
            var isAdult = false;
            var hasChannel = false;
            // Only direct children are scanned. For example, a folder holding three channels, one
            // of them flagged Adult, gives hasChannel and isAdult both true.
            foreach (var n in folder_node.Nodes)
            {
                if (n.Type==ChList.Node.EType.Channel)
                {
                    hasChannel = true;
                    if (n.Channel.IsFlag(BaseTypes.EChFlags.Adult)) isAdult = true;
                }
            }
            // The Delete item is left out when the customization hides delete and properties
            // entries.
            if (!CPC.Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.Menu_DeleteOrProperites))
            {
                list.Add(new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("Delete"), () =>
                {
                    // The confirmation text puts the folder's text on its own line, in
                    // parentheses.
                    var s = string.Format("{0}\n({1})", CPC.Loc.GetString("Confirmation_Delete"), folder_node.Text);
                    PopupDialogs.MessageBox.ShowMessageBox(
                        CPC.Loc.GetString("Caption_Confirmation"), s, () =>
                        {
                            // Deletion runs only from the confirmation callback. It removes the
                            // folder through its owning tree and saves it, and does nothing when
                            // the folder has no parent tree.
                            var tree = folder_node.ParentChannelTree;
                            if (tree != null)
                            {
                                var list2 = new List<ChList.Node>();
                                list2.Add(folder_node);
                                tree.DeleteSelectedOrList(list2);
                                tree.Save(null);
                            }
                        });
                    // Runs right after the message box is shown. The NormalAndNoCloseMessageBox
                    // back type leaves the box open for the user's answer.
                    UIManager.MainUIManager._m.IUIMainApi_Back(CPC.UI.EBackType.NormalAndNoCloseMessageBox, 
                        CPC.UI.EMenuPanelDialogButton.OK, false);
                }));
            }
            // The adult toggle is offered only when the folder directly holds at least one
            // channel.
            if (hasChannel)
            {
                var item2 = new CPC.UI.MenuPanels.MenuPanelItem(CPC.Loc.GetString("Adult channel"), OnAdultChannelClick, folder_node);
                item2.IsCheckable = true;
                item2.Checked = isAdult;
                g_LastAdultValue = isAdult;
                list.Add(item2);
            }
            GenMenuItems.CreateResizeMenuItem(list, false);
        }
        /// <summary>
        /// The new value is the inverse of the state seen when the menu was built. When parental
        /// control is requested, the change runs only from the dialog's OK callback, while the list
        /// is redrawn right away in both branches.
        /// </summary>
        public static void OnAdultChannelClick(int index, object param)
        {
            var value = !g_LastAdultValue;
            var folder_node = (ChList.Node)param;
            if (folder_node == null) return;
            if (ChList.ChListOptions.g_ParentControl.IsParentControlRequested())
            {
                var dlgParams = new PopupDialogs.DialogParams();
                dlgParams.OKEvent = () =>
                    {
                        OnAdultChannelClickSet(folder_node, value);
                    };
                UicApi.Owner.PopupBaseUIElemetsDlg(PopupDialogs.EUIElementsDialogID.ParentControl,
                    dlgParams);
                CPC.UI.MenuPanels.MenuPanelFunctions.ShowEpgOrTvChannelList();
            }
            else
            {
                OnAdultChannelClickSet(folder_node, value);
                CPC.UI.MenuPanels.MenuPanelFunctions.ShowEpgOrTvChannelList();
            }
        }

        /// <summary>
        /// Collects the folder's direct channel children and passes them to parental control in one
        /// call with the requested adult state.
        /// </summary>
        private static void OnAdultChannelClickSet(ChList.Node folder_node, bool v)
        {
            var channels = new List<BaseTypes.Channel>();
            foreach (var n in folder_node.Nodes)
            {
                if (n.Type == ChList.Node.EType.Channel)
                {
                    channels.Add(n.Channel);
                }
            }
            ChList.ChListOptions.g_ParentControl.SetChannelAdultChannelsState(channels, v, true);
        }
    }
}
