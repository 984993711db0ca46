/*
 * Shows the channel list in the left menu panel. The constructor reads the current folder's nodes
 * and builds a ChannelListModel. It fills the model at once, or holds the nodes until
 * AfterCreateLeftPanel runs; that method also starts a 2-second guide refresh timer and replays a
 * menu-panel command that arrived before the page was working. While _bIsWorking is set,
 * channel-switch, selection and logo events move the highlighted row or rebuild the list through
 * RefreshList, and BeforeDestory clears the flag, stops the timer and unsubscribes. Most state
 * changes happen under lock(this), and clicks dispatch on node type to open folders, tune
 * channels, run menu items or open context menus.
 */
using System;
using System.Collections.Generic;
using CPC;
using CPC.UI;
using CPC.UI.UIChList;
using static CPC.UIOptions;
using ChList;
using NoPCL;
using CPC.Actions;
using CPC.Customization;
using CPC.Engines;
using UIC.UIElemetModels;
using UIC.UIManager;
using UIC.UIElemetModels.LongList;
using UIC.PopupDialogs;
using BaseTypes;
using UIC.MenuPanels;
using ProgDvbCommon;
using UIChList = CPC.UI.UIChList;

namespace UIC.LeftMenuPages
{
    /// <summary>
    /// Channel list page that shows history nodes instead of the current folder, under a "History"
    /// caption.
    /// </summary>
    class ChannelListHistoryPageModel : ChannelListPageModel
    {
        public ChannelListHistoryPageModel(Params p)
            : base(p)
        {
        }
        public override string GetCaption()
        {
            return Loc.GetString("History");
        }
        /// <summary>
        /// The history list supplies the current node through the out argument, which replaces the
        /// null set just before; the tree stays null, so SetNodes receives no tree.
        /// </summary>
        protected override List<Node> GetCurrentItems(out Node current, out ChannelTree curentTree)
        {
            current = null;
            curentTree = null;
            return ChListMenus.GetHistoryNodeList(out current);
        }

    }

    /// <summary>
    /// RefreshList reads g_ViewCounter and g_BindCounter before a rebuild and logs how much each
    /// grew; g_bInitTime is raised while RefreshList pushes nodes into the model.
    /// </summary>
    public class DebugChannelList
    {
        public static int g_ViewCounter = 0;


        public static int g_BindCounter = 0;

        public static bool g_bInitTime = false;
    };
    /// <summary>
    /// Left-panel page that owns one ChannelListModel, keeps it in step with the shared
    /// channel-list state and the playing channel, and acts as the owner for key navigation through
    /// BaseListKeyImp.
    /// </summary>
    class ChannelListPageModel : LeftMenuPageModelContext, BaseListKeyImp.IBaseListKeyImpOwner, IChannelListModelOwner
    {
        /// <summary>
        /// Construction arguments; bBeforeSearch decides whether search mode is honoured on the
        /// first initialisation, through _bSkipSearchModeInFirstTime.
        /// </summary>
        public new class Params
        {
            public object ParentView;
            public MyBundle State;
            public UIElemetModelsViewCreator Creater;
            public bool bBeforeSearch;

            public Params(object pv, MyBundle state, UIElemetModelsViewCreator c, bool beforeSearch)
            {
                ParentView = pv;
                Creater = c;
                bBeforeSearch = beforeSearch;
                State = state;
            }
        }


        protected ChannelListModel _ChannelListModel;
        public EChListStyleForLogos ChLogosStyle = EChListStyleForLogos.None;
        private BaseListKeyImp _BaseListKeyImp;
        /// <summary>
        /// Created once in AfterCreateLeftPanel, where a non-null value also shows that the
        /// post-create setup already ran; destroyed in BeforeDestory.
        /// </summary>
        private NoPCL.Timer _Timer;
        /// <summary>
        /// _DelayedCurrent, _DelayedTree and _DelayedNodes hold what InitNotEmptyList could not
        /// apply because the model had no view yet; AfterCreateLeftPanel passes them to SetNodes
        /// and clears _DelayedNodes.
        /// </summary>
        private Node _DelayedCurrent;
        private ChannelTree _DelayedTree;
        private bool _bSetEvents = false;
        /// <summary>
        /// Raised by AfterCreateLeftPanel and lowered by BeforeDestory; while it is false, event
        /// handlers and the timer callback return early and SendMenuPanelCommand only stores the
        /// command.
        /// </summary>
        private bool _bIsWorking = false;
        /// <summary>
        /// Fixed in InitNotEmptyList; when false, the list does not take focus and the focused row
        /// is forced to 0.
        /// </summary>
        private bool _bNotSearchMode = true;
        /// <summary>
        /// True when the page was built with bBeforeSearch false; InitNotEmptyList reads it once
        /// and then resets it.
        /// </summary>
        private bool _bSkipSearchModeInFirstTime = false;
        /// <summary>
        /// Position of the current node in the initial list, -1 when it is absent.
        /// </summary>
        private int _DelayedNodeIndex = -1;
        private List<Node> _DelayedNodes = null;
        /// <summary>
        /// Only the latest command received before the page became working is kept; it is replayed
        /// once from the queued callback in AfterCreateLeftPanel.
        /// </summary>
        private EMenuPanelCommands _DelayedCommand = EMenuPanelCommands.None;
        /// <summary>
        /// Row that was long-pressed to open the channel or transponder menu.
        /// </summary>
        private int _PopupContextMenu_Index = -1;

        /// <summary>
        /// Events are subscribed and the list is built only when UiChannelList._AL is non-null;
        /// otherwise no model exists, and the null checks elsewhere return defaults.
        /// </summary>
        public ChannelListPageModel(Params p): base(p.State, p.Creater)
        {
            UILog.Log("ChListPanel. Init bf=" + p.bBeforeSearch.ToString());
            if (UiChannelList._AL != null)
            {
                ExchangeHub.LogosDownloader.OnUpdateChLogoEvent += LogosDownloader_OnUpdateChLogoEvent;
                UIChList.State.SelectedChannelChangedMenuPanel += OnSelectedChannelChanged;
                Main.OnSetChannel += Main_OnSetChannel;

                _bSetEvents = true;

                
                // With bBeforeSearch false, the first InitNotEmptyList treats the page as out of
                // search mode even if the main UI reports search mode.
                _bSkipSearchModeInFirstTime = !p.bBeforeSearch;

                Node current;
                ChannelTree curentTree;

                List<Node> listCurrent = GetCurrentItems(out current, out curentTree);
                // A null item source becomes an empty list, which InitNotEmptyList fills with a
                // single "No channels" placeholder.
                if (listCurrent == null)
                    listCurrent = new List<Node>();
                InitNotEmptyList(listCurrent, current, curentTree);
            }
        }

        /// <summary>
        /// The _Timer null check makes the setup run only once. Nodes held back because the model
        /// had no view are applied after the model's AfterCreate.
        /// </summary>
        public override void AfterCreateLeftPanel()
        {
            if (_ChannelListModel != null)
            {
                if (_Timer == null)
                {
                    _ChannelListModel.AfterCreate();
                    if (_DelayedNodes != null)
                    {
                        SetNodes(_DelayedNodes, _DelayedCurrent, _DelayedTree);
                        _DelayedNodes = null;
                    }
                    // Every 2000 ms RefreshGuideTimer asks the model to refresh guide data while
                    // the page is working.
                    _Timer = API.Owner.Timer_Create(2000, RefreshGuideTimer, 0);

                    if (_bNotSearchMode)
                    {
                        // Raised before the callback is queued, so commands sent in the meantime
                        // run directly instead of replacing _DelayedCommand.
                        _bIsWorking = true;
                        _ChannelListModel.RequestFocus();

                        // On a later UI pass, focus is requested again and the stored command is
                        // replayed; None falls to the default case and has no effect. The flag is
                        // checked again so a page destroyed before this runs does nothing.
                        CpcApi.Owner.Threads_AlwaysAsyncUIRun(() =>
                        {
                            if (_bIsWorking)
                            {
                                _ChannelListModel.RequestFocus();
                                SendMenuPanelCommand(_DelayedCommand);
                            }
                        });

                    }
                }
            }
            // Also reached when there is no model or the setup already ran, so later commands are
            // no longer held back.
            _bIsWorking = true;
        }

        /// <summary>
        /// Pushes nodes into the model and picks the focused and marked rows. Focus starts at
        /// current's index; in search mode it is -1 and row 0 is focused. In an EPG video panel the
        /// mark follows current; otherwise it follows the playing channel, which also takes focus
        /// when found. Example: nodes [A,B,C], current B, C playing, no EPG panel: iCurPos 1,
        /// markPosition 2, and focus moves to 2.
        /// </summary>
        public void SetNodes(
            List<Node> nodes,
            Node current,
            ChannelTree tree)
        {
            bool bShowLogos = ChListLayoutCreaterParams.IsLogoPresentInList(nodes);


            bool bSubtitlesPresent;
            bool bShowDescription = ChListLayoutCreaterParams.IsDescriptionoPresentInList(nodes, out bSubtitlesPresent);

            int iCurPos = (nodes != null) ? nodes.IndexOf(current) : -1;
            if (!_bNotSearchMode)
                iCurPos = -1;

            UILog.Log("ChListPanel.Nodes. Set in SetNodes");
            _ChannelListModel.SetNodes(
                nodes,
                iCurPos,
                _bNotSearchMode,
                bShowLogos,
                tree,
                bShowDescription,
                ChLogosStyle,
                bSubtitlesPresent);


            int markPosition = -1;

            EVideoPanelMode mode = MainUIManager._m.IUIMainApi_VideoPanel_GetMode();
            if (VideoPanelMode.IsEpgPanel(mode))
            {
                markPosition = iCurPos;
            }
            else
            {
                Channel ch = Main.GetCurrentChannel();
                if (ch != null && nodes != null)
                {
                    markPosition = _ChannelListModel.Find(ch.m_ID);
                    if(markPosition >= 0)
                        iCurPos = markPosition;
                }
            }

            // The key handler is rebuilt on every call; its third argument is the inverse of EPG
            // mode.
            _BaseListKeyImp = new BaseListKeyImp(this, true, !UIChList.State.bEpgMode);

            _ChannelListModel.SetSpecialItemMark(markPosition);

			if (!_bNotSearchMode)
            {
                _ChannelListModel.SetFocusedItem(0, false);
            }
            else
            {
                _ChannelListModel.SetFocusedItem(iCurPos, false);
            }

            // GetViewObjectForListMode returns this view object.
            _RootObject = _ChannelListModel._ViewBeforeCreate.GetViewObject();
		}

        /// <summary>
        /// The default video panel caption, read at construction and refreshed by
        /// OnVideoPanelChanged; it is the base for the folder caption.
        /// </summary>
        String _RootCaption = MainUIManager._m.IUIMainApi_GetDefaultVideoPanelCaption();



        public override string GetCaption()
        {

            return UIChList.State.GetFolderCaption(_RootCaption);
        }

        private object _RootObject;
        public override object GetViewObjectForListMode()
        {
            return _RootObject;
        }

        /// <summary>
        /// Returns the current folder's nodes and their tree. At the root, menu entries are
        /// appended to the list. If exactly one entry results and tree lists are hidden, that entry
        /// becomes the list for the empty root and the method calls itself again to return its
        /// contents. In a list other than all channels, an all-channels entry is added to a copy,
        /// but only if a MenuFolder node is present, so the list from State is not modified in that
        /// branch.
        /// </summary>
        protected virtual List<Node> GetCurrentItems(out Node current, out ChannelTree curentTree)
		{
			List<Node> ret = UIChList.State.GetCurrentItems(out current);
            curentTree = UIChList.State.GetCurrentTreeLikeCurrentItems();
            if (UIChList.State.IsRoot)
            {
                ChListMenus.AddMenusToList(ret);

                if (ret.Count == 1 && Manager.Current.IsHide(BaseCustom.EHideFlags.ListOfTrees))
                {
                    UIChList.State.SetListForEmptyRoot(ret[0]);
                    ret = GetCurrentItems(out current, out curentTree);
                }
            }
            else if (UIChList.State.IsInListAndNotAllChannels)
            {
                bool bHave = false;
                foreach (Node n in ret)
                {
                    if (n.Type == Node.EType.MenuFolder)
                    {
                        bHave = true;
                        break;
                    }
                }
                if (bHave)
                {
                    List<Node> list = new List<Node>();
                    list.AddRange(ret);
                    ChListMenus.AddAllChannelMenu(list);
                    ret = list;
                }
            }
			return ret;
		}

        /// <summary>
        /// Before the page is working, every command is stored and reported as handled. After that
        /// it returns false if there is no model or the command is not handled below. Most cases
        /// take focus only when out of search mode.
        /// </summary>
        public override bool SendMenuPanelCommand(EMenuPanelCommands cmd)
        {
			lock (this)
			{
                if (!_bIsWorking)
                {
                    _DelayedCommand = cmd;
                    return true;
                }
                if (_ChannelListModel == null)
                    return false;

				switch (cmd)
				{
                    case EMenuPanelCommands.FocusToLastItem:
                        if(_bNotSearchMode)
                            _ChannelListModel.RequestFocus();
                        // With an empty model this passes -1.
                        _ChannelListModel.SetFocusedItem(_ChannelListModel.GetItemCount() - 1, false);
						return true;

                    case EMenuPanelCommands.FocusToFirstItem:
                        if (_bNotSearchMode)
                            _ChannelListModel.RequestFocus();
                        _ChannelListModel.SetFocusedItem(0, false);
						return true;

                    // Reapplies the current focus index with the second argument true, when the
                    // model has a focused row.
                    case EMenuPanelCommands.BackFocusToMenuPanel:
                        if (_bNotSearchMode)
                            _ChannelListModel.RequestFocus();
                        {
                            if (_ChannelListModel.GetFocusIndex() >= 0)
                            {
                                _ChannelListModel.SetFocusedItem(_ChannelListModel.GetFocusIndex(), true);
                            }
                        }

                        return true;

                    case EMenuPanelCommands.OpenFirstItem:
                        if (_bNotSearchMode)
                            _ChannelListModel.RequestFocus();
                        _ChannelListModel.SetFocusedItem(0, false);
                        OnClick(0);
                        return true;

                    // Opens the row whose node is State.SearchStrictNode, compared by reference,
                    // and falls back to row 0 when there is none or it is not listed.
                    case EMenuPanelCommands.OpenStrictByMaskOrFirstItem:
                        if (_bNotSearchMode)
                            _ChannelListModel.RequestFocus();
                        int pos = 0;
                        if (UIChList.State.SearchStrictNode != null)
                        {
                            int n = _ChannelListModel.GetItemCount();
                            for (int i = 0; i < n; i++)
                            {
                                if (_ChannelListModel.GetNode(i) == UIChList.State.SearchStrictNode)
                                {
                                    pos = i;
                                    break;
                                }
                            }

                        }
                        _ChannelListModel.SetFocusedItem(pos, false);
                        OnClick(pos);
                        return true;


                    // Toggles the focused channel for the favourite bit index in ChListOptions and
                    // redraws only that row. Returns false for a non-channel row, no focus, or a
                    // failed switch.
                    case EMenuPanelCommands.FavoritesSwitch:
                        {
                            if (_bNotSearchMode)
                                _ChannelListModel.RequestFocus();
                            int iCurr = _ChannelListModel.GetFocusIndex();
                            if (iCurr >= 0)
                            {
                                Node node = _ChannelListModel.GetNode(iCurr);
                                if (node.Type == Node.EType.Channel)
                                {
                                    if (!FavoriteStateSwitch.SwitchFavoriteState(node, ChList.ChListOptions._m.m_CurrentFavoriteBitIndex))
                                        return false;

                                    _ChannelListModel.NotifyItemChanged(iCurr);
                                    return true;
                                }
                            }
                        }
                        return false;


                    case EMenuPanelCommands.RefreshChannelList:
                        {
                            RefreshList();
                            return true;
                        }

                    // Copies bEditMode from the shared state into the model, calls
                    // ResetRcEditMode, then updates the list for the new mode.
                    case EMenuPanelCommands.UpdateListEditMode:
                        _ChannelListModel.EnableEditMode(UIChList.State.bEditMode);
                        _ChannelListModel.ResetRcEditMode();
                        _ChannelListModel.UpdateListEditMode();
                        return true;

                    default:
						break;
				}
			}
            return false;
		}

        /// <summary>
        /// Opens the channel-list context menu unless customization hides that option; returns true
        /// either way, so the key counts as handled.
        /// </summary>
        public override bool OnMenuButton()
        {
            if (!Manager.Current.IsHide(BaseCustom.EHideFlags.HideChannelListsOption))
            {
                MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, CPC.UI.EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.ChannelListContext));
            }
            return true;
        }

        /// <summary>
        /// A hardware key keeps the panel open only if the current channel could be opened. Any
        /// other OK makes the shared state go back a level, and the panel stays open when DoBack
        /// returns true.
        /// </summary>
        public override LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
        {
            if (isHardwareKey)
            {
                // 2021-10-29 исправление бага с тем, 
                // что кнопка TV в режиме списка каналов 
                // закрывает этот список
                
                if (MainUIManager._m.OpenCurrentChannelAndClearDialogHistory())
                {
                    return LeftMenuPageModelContext.EResult.NoClose;
                }
                else
                    return LeftMenuPageModelContext.EResult.Normal;
            }
            else
                return UIChList.State.DoBack() ? EResult.NoClose : EResult.Normal;
        }

        /// <summary>
        /// The menu caption is rebuilt only when the default video panel caption differs from the
        /// cached _RootCaption.
        /// </summary>
        public override void OnVideoPanelChanged(EVideoPanelMode mode, Node node)
        {
            UILog.Log("ChListPanel. OnVideoPanelChanged");
            String sDefText = MainUIManager._m.IUIMainApi_GetDefaultVideoPanelCaption();
            if (sDefText != _RootCaption)
            {
                _RootCaption = sDefText;
                MainUIManager._m.IUIMainApi_SetMenuCaption(GetCaption());
            }
        }

        private void UpdateListCaption()
        {
        }

        /// <summary>
        /// Timer callback; skipped while the page is not working, so a page being destroyed does
        /// not reach the model.
        /// </summary>
        void RefreshGuideTimer()
        {
			lock (this)
			{
				if (_bIsWorking)
				{
					_ChannelListModel.RefreshGuideTimer();
				}
        }
        }

        /// <summary>
        /// _bIsWorking is lowered first, so handlers that take the lock afterwards return early.
        /// Then the search manager is told the panel closed, the timer is destroyed, the three
        /// handlers are removed once (guarded by _bSetEvents), and edit mode is switched off.
        /// </summary>
        public override void BeforeDestory()
        {
            UILog.Log("ChListPanel. OnDestroy");
            _bIsWorking = false;
			lock (this)
			{
                MainUIManager.ChannelSearchManager.OnClosePanel();
				if (_Timer != null)
				{
					API.Owner.Timer_Destroy(_Timer);
					_Timer = null;
				}

                if (_bSetEvents)
                {
                    Main.OnSetChannel -= Main_OnSetChannel;
                    UIChList.State.SelectedChannelChangedMenuPanel -= OnSelectedChannelChanged;
                    ExchangeHub.LogosDownloader.OnUpdateChLogoEvent -= LogosDownloader_OnUpdateChLogoEvent;
                    _bSetEvents = false;
                }

                UIChList.State.SetEditMode(false);
			}
        }

        /// <summary>
        /// Moves the mark to the channel just set. A null channel clears the mark, and a channel
        /// that is not listed leaves the old mark in place.
        /// </summary>
        private void Main_OnSetChannel(BaseTypes.Channel ch, bool forceShowChannelInfor)
        {
            lock (this)
            {
                if (!_bIsWorking)
                    return;

                if (ch == null)
                {
                    _ChannelListModel.SetSpecialItemMark(-1);
                }
                else
                {
                    int iChange = _ChannelListModel.Find(ch.m_ID);
                    if (iChange >= 0)
                    {
                        _ChannelListModel.SetSpecialItemMark(iChange);
                    }
                }
            }
		}

		/// <summary>
		/// Redraws the logo for the given channel id; any exception from the update is caught and
		/// ignored.
		/// </summary>
		private void LogosDownloader_OnUpdateChLogoEvent(ChannelID id)
		{
            UILog.Log("ChListPanel. LogosDownloader_OnUpdateChLogoEvent");
            lock (this)
			{
                if (!_bIsWorking)
                {
                    UILog.Log("OnUpdateChLogoEvent - No _Adapter!");
                    return;
                }

                try
				{
                    _ChannelListModel.UpdateChannelLogo(id);
				}
				catch
				{ 
				}
			}
		}

		/// <summary>
		/// A change to another folder rebuilds the list and caption. Within the same folder only
		/// the mark moves: in EPG mode to State.CurrentNode's channel, otherwise to the playing
		/// channel, and it stays put if that channel is not listed. RefreshList takes this lock
		/// again, which a C# monitor allows on the same thread.
		/// </summary>
		private void OnSelectedChannelChanged(bool sameFolder)
		{
            UILog.Log("ChListPanel. OnSelectedChannelChanged");
            lock (this)
			{
                if (!_bIsWorking)
                    return;
                if (!sameFolder)
                {

                    RefreshList();
                    MainUIManager._m.IUIMainApi_SetMenuCaption(GetCaption());

                    // For Favorites folder
                    MainUIManager.LeftMenuPanelManager.AfterRefreshChannelList();



                }
                else
                {
                    if (_ChannelListModel != null)
                    {
                        int iChange = -1;
                        if (UIChList.State.bEpgMode)
                        {
                            Node node = UIChList.State.CurrentNode;
                            if (node != null)
                            {
                                if (node.Type == Node.EType.Channel)
                                {
                                    iChange = _ChannelListModel.Find(node.Channel.m_ID);
                                }
                            }
                        }
                        else
                        {
                            Channel ch = Main.GetCurrentChannel();
                            if (ch != null)
                            {
                                iChange = _ChannelListModel.Find(ch.m_ID);
                            }
                        }
                        if (iChange >= 0)
                        {
                            _ChannelListModel.SetSpecialItemMark(iChange);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the list from GetCurrentItems. Nodes are gathered outside the lock, and the
        /// model is touched only if it exists and the page is working. The logo style and
        /// description flags are recomputed from the new nodes. When logging is on, elapsed time
        /// and view and bind counts are logged.
        /// </summary>
        protected bool RefreshList()
        {
            DateTime dtStart = DateTime.UtcNow;
            int nStartCounterCreateView = DebugChannelList.g_ViewCounter;
            int nStartCounterBind = DebugChannelList.g_BindCounter;

            // Raised for the model's SetNodes call and lowered right after it in the working
            // branch.
            DebugChannelList.g_bInitTime = true;

            Node node;
            ChannelTree curentTree;
            List<Node> nodes = GetCurrentItems(out node, out curentTree);
            if (nodes == null)
                nodes = new List<Node>();

            if (nodes.Count == 0)
            {
                nodes.Add(new Node(Loc.GetString("No channels"), Node.EType.Empty, null));
            }

            lock (this)
            {
                if (_ChannelListModel != null && _bIsWorking)
                {
                    if (UILog.IsLogEnabled)
                    {
                        string stree = curentTree == null ? "null" : curentTree.GetTreeCaption();
                        UILog.Log("ChListPanel.Nodes. Set in RefreshList " + stree + (nodes.Count).ToString());
                    }

                    bool bShowLogo = ChListLayoutCreaterParams.IsLogoPresentInList(nodes);
                    ChLogosStyle = bShowLogo ? ChListStyleForLogos : EChListStyleForLogos.None;

                    bool bSubtitlesPresent;
                    bool bShowDescription = ChListLayoutCreaterParams.IsDescriptionoPresentInList(nodes, out bSubtitlesPresent);

                    // Example: when the current node is not among the new nodes, IndexOf gives -1,
                    // and the row becomes 0.
                    int iCurPos = nodes.IndexOf(node);
                    if (iCurPos < 0)
                    {
                        iCurPos = 0;
                    }

                    DateTime dtAfterPrepareData = DateTime.UtcNow;
                    // Unlike SetNodes, this reads search mode live from the main UI instead of
                    // using _bNotSearchMode.
                    _ChannelListModel.SetNodes(
                        nodes,
                        iCurPos,
                        !MainUIManager._m.IUIMainApi_IsSearchMode(),
                        bShowLogo,
                        curentTree,
                        bShowDescription,
                        ChLogosStyle,
                        bSubtitlesPresent);

                    UILog.Log("ChListPanel.Nodes. Set in RefreshList after");

                    DebugChannelList.g_bInitTime = false;
                    // Some views need a second refresh once the list exists; focus is then put
                    // back on the same row.
                    if(_ChannelListModel._View != null && _ChannelListModel._View.IsNeedAdditionRefreshAfterCreateList())
                    {
                        _ChannelListModel.RefreshList(iCurPos);
                        _ChannelListModel.SetFocusedItem(iCurPos, false);
                    }


                    if (UILog.IsLogEnabled)
					{
                        UILog.Log(string.Format("RefreshList created {0} views bind {1} for {2} items)", DebugChannelList.g_ViewCounter - nStartCounterCreateView, DebugChannelList.g_BindCounter - nStartCounterBind, nodes.Count));
                        UILog.Log(string.Format("RefreshList time {0}ms (prepare {1}ms)", (DateTime.UtcNow - dtStart).TotalMilliseconds, (dtAfterPrepareData - dtStart).TotalMilliseconds));
					}
                }
                else
                {
                    UILog.Log(string.Format("ChListPanel.Nodes. Skip!!! in RefreshList work={0} model={1}", _bIsWorking, _ChannelListModel));
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the model with a column mode: EPG mode gives MoreOneForGrid, otherwise AlwaysOne
        /// when a single column is forced, else MoreOne. If the new model has no view yet, the
        /// nodes are kept for AfterCreateLeftPanel; otherwise SetNodes applies them now. In both
        /// cases the root view comes from _ViewBeforeCreate.
        /// </summary>
        private void InitNotEmptyList(List<Node> nodes, Node current, ChannelTree tree)
        {
            if (nodes.Count == 0)
            {
                nodes.Add(new Node(Loc.GetString("No channels"), Node.EType.Empty, null));
            }
			lock (this)
			{
                bool bShowLogo = ChListLayoutCreaterParams.IsLogoPresentInList(nodes);
                ChLogosStyle = bShowLogo ? ChListStyleForLogos : EChListStyleForLogos.None;

                bool bIsSearchMode = MainUIManager._m.IUIMainApi_IsSearchMode();
                // Example: with search mode on, bBeforeSearch false gives _bNotSearchMode true,
                // and bBeforeSearch true gives false. The override applies only to this first
                // call.
                _bNotSearchMode = !bIsSearchMode || _bSkipSearchModeInFirstTime;
                _bSkipSearchModeInFirstTime = false;

                bool bAllScreen = MainUIManager.VideoPanelManager.VideoPanelMode == EVideoPanelMode.Video2 && UIOptions.bChListOnAllScreen;
                ChannelListModel.EСolumnMode mode = UIChList.State.bEpgMode ? ChannelListModel.EСolumnMode.MoreOneForGrid : (UIOptions.bForceOneColumnList ? ChannelListModel.EСolumnMode.AlwaysOne : ChannelListModel.EСolumnMode.MoreOne);
                _ChannelListModel = new ChannelListModel(
                    this,
                    null,
                    this,
                    false, 
                    mode,
                    false);

                _DelayedNodeIndex = nodes.IndexOf(current);

                if(_ChannelListModel._View == null)
                {
                    _DelayedNodes = nodes;
                    _DelayedCurrent = current;
                    _DelayedTree = tree;
				}
				else
				{
                     SetNodes(nodes, current, tree);
					
				}

            }
			_RootObject = _ChannelListModel._ViewBeforeCreate.GetViewObject();
        }

        /// <summary>
        /// Alternative setup that shows one "No channels" label instead of a list model and
        /// installs the key handler.
        /// </summary>
        private void InitEmptyList()
        {
            UILog.Log("ChListPanel. InitEmptyList");
            bool bIsSearchMode = MainUIManager._m.IUIMainApi_IsSearchMode();
            _bNotSearchMode = !bIsSearchMode || _bSkipSearchModeInFirstTime;
            _bSkipSearchModeInFirstTime = false;

            lock (this)
            {
                LabelModel lm = new LabelModel(
                    this,
                    Creater.RootGroup,
                    Loc.GetString("No channels"),
                    false,
                    true,
                    false);

                _BaseListKeyImp = new BaseListKeyImp(this, true, !UIChList.State.bEpgMode);

                _RootObject = lm.GetView();
            }
        }
        #region IBaseListKeyImpOwner_
        /// <summary>
        /// Callbacks for BaseListKeyImp navigation; with no model they report 0 items, index -1 and
        /// a page step of 1.
        /// </summary>
        public void IBaseListKeyImpOwner_SelectItem(int index)
        {
            if (_ChannelListModel != null)
                _ChannelListModel.SelectItem(index, false);
        }
        public bool IBaseListKeyImpOwner_IsEnabled(int index)
        {
            return true;
        }

        public bool IBaseListKeyImpOwner_IsBackButtonEnabled()
        {
            return true;
        }

        public void IBaseListKeyImpOwner_ToBackButton()
        {
            UicApi.Owner.FocusToBackButton();
        }



        public int IBaseListKeyImpOwner_GetItemCount()
        {
            return (_ChannelListModel != null) ? _ChannelListModel.GetItemCount() : 0;
        }

        public int IBaseListKeyImpOwner_GetCurrentItemIndex()
        {
            return _ChannelListModel == null ? -1 : _ChannelListModel.GetFocusIndex();
        }

        public int IBaseListKeyImpOwner_GetPageUpDownCount()
        {
            return _ChannelListModel == null ? 1 : _ChannelListModel.GetPageUpDownCount();
        }



        #endregion

        public BaseListKeyImp GetBaseListKeyImp()
        {
            return _BaseListKeyImp;
        }



        /// <summary>
        /// Updates the shared selection at once and queues the channel switch through
        /// Threads_AlwaysAsyncUIRun.
        /// </summary>
        public static void SetChannelByNode(Node node)
        {
            UIChList.State.Set(node, true, false);
            CpcApi.Owner.Threads_AlwaysAsyncUIRun(() =>
            {
                Main.SetCurrentChannel(new SetChannelParams(node, false));
            });
        }

        /// <summary>
        /// Acts on the clicked row by node type. Folders and trees open their first child, adjusted
        /// by LookNodeForEpgFolder, and do nothing when empty. Transponders are selected and tuned,
        /// menu entries run their action, and placeholders are ignored.
        /// </summary>
        public virtual void OnClick(int position)
        {
            Node node = _ChannelListModel.GetNode(position);
            switch (node.Type)
            {
                case Node.EType.MenuFolder:
                case Node.EType.Tree:
                    if (node.Nodes.Count > 0)
                    {
                        node = node.Nodes[0];
                        node = ChListCommonNodeItem.LookNodeForEpgFolder(node);
                        UIChList.State.Set(node, true, false);
                    }
                    break;
                case Node.EType.Transponder:
                    _ChannelListModel.SelectItem(position, true);
                    UIChList.State.Set(node, true, false);
                    CpcApi.Owner.Threads_AlwaysAsyncUIRun(() =>
                    {
                        Main.SetCurrentChannel(new SetChannelParams(node, false));
                    });
                    break;

                case Node.EType.Channel:
                    {
                        // In the channel-list EPG menu mode, a channel click first switches the
                        // video panel to the EPG grid if no EPG panel is showing.
                        if (MainUIManager._m.IUIMainApi_GetMenuMode() == ELeftPanelMode.ChannelList_EPG)
                        {
                            CPC.UI.EVideoPanelMode modeVideo = MainUIManager._m.IUIMainApi_VideoPanel_GetMode();
                            if (!VideoPanelMode.IsEpgPanel(modeVideo))
                            {
                                MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelList_EPG, EpgGridSettings.EpgMode, new CPC.UI.MenuPanelInitParams());
                            }
                        }

                        if (_bIsWorking)
                        {
                            // When the node carries another Node in Source, that inner node is
                            // used for selection and tuning.
                            if (node.Source != null && node.Source is Node)
                                node = (Node)node.Source;

                            UIChList.State.Set(node, true, true);
                            // Outside EPG mode the click tunes the channel; in EPG mode it only
                            // selects the row.
                            if (!UIChList.State.bEpgMode)
                            {
                                CpcApi.Owner.Threads_AlwaysAsyncUIRun(() =>
                                {
                                    Main.SetCurrentChannel(new SetChannelParams(node, false));
                                });
                            }
                            else
                            {
                                _ChannelListModel.SelectItem(position, true);
                            }
                        }
                    }
                    break;
                case Node.EType.Menu:
                    {
                        ChListMenus.OnClick(node);
                    }
                    break;
                case Node.EType.Empty:
                    break;
            }
        }

        /// <summary>
        /// Moves focus to the pressed row, then opens a menu by node type. Channels and
        /// transponders get the long-press menu, except in search mode or when customization hides
        /// it; folders get the folder context menu and trees the list context menu.
        /// </summary>
        public virtual void OnLongClick(int position)
        {
            LongPressManager.OnLongPressProcess();
            _ChannelListModel.intSetFocusIndex(position);
            MainUIManager MUI = MainUIManager._m;
            if (MUI != null)
            {

                Node node = _ChannelListModel.GetNode(position);
                if (node == null)
                    return;
                switch (node.Type)
                {
                    case Node.EType.Channel:
                    case Node.EType.Transponder:
                        _PopupContextMenu_Index = position;
                        _ChannelListModel.SelectItem(_PopupContextMenu_Index, true);
                        UIChList.State.Set(node, true, false);
                        if (!MUI.IUIMainApi_IsSearchMode())
                        {
                            if (!Manager.Current.IsHide(BaseCustom.EHideFlags.LongPressOnChannel))
                            {
                                MUI.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, CPC.UI.EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.ChannelLongPressMenu, node));
                            }
                        }
                        break;

                    case Node.EType.MenuFolder:
                        UIChList.State.Set(node, true, false);
                        MUI.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, CPC.UI.EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.ChannelFolderContext, node));
                        break;

                    case Node.EType.Tree:
                        UIChList.State.Set(node, true, false);
                        MUI.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, CPC.UI.EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.ChannelListContext, node));
                        break;

                    default:
                        break;
                }
            }
        }

    };
}
