/*
 * ChannelListModel sits between a channel list view made by the page creator and an owner that
 * handles clicks. It keeps its own copy of the shown nodes and turns remote-control keys into
 * focus moves, clicks, page jumps or item reordering. Enter acts on release, and only after a
 * fresh press was seen. Arrow keys follow grid rules when the view reports more than one column
 * and list rules otherwise. With a channel tree attached, moves and dismissals also edit the
 * tree's current item list from the shared list state, and save the tree.
 */
using System;
using System.Collections.Generic;
using ChList;
using BaseTypes;
using CPC;
using CPC.Actions;
using CPC.UI;
using UIC.LeftMenuPages;
using UIC.UIManager;
using UIC.UIElemetModels;

namespace UIC.UIElemetModels
{
    public class ChannelListModel : UIElemetBaseModel
    {
        /// <summary>
        /// These modes are only passed through to the view creator in the constructor. The model
        /// itself does not read them.
        /// </summary>
        public enum EСolumnMode
        {
            AlwaysOne,
            MoreOneForGrid,
            MoreOne,
        }
        #region Interfaces and Implementers
        /// <summary>
        /// The creator returns this holder, and the view inside may not exist yet. That is why
        /// AfterCreate fetches the view from it again.
        /// </summary>
        public IChannelListViewBeforeCreate _ViewBeforeCreate;

        public IChannelListModelOwner _Owner;
        /// <summary>
        /// BeforeDestroy sets this and nothing clears it. Once set, Enter actions, arrow handling
        /// and SetFocusedItem all do nothing.
        /// </summary>
        Boolean _bClosing = false;
        ChannelTree _ChannelTree;
        #endregion

        public IChannelListView _View = null;
      
        /// <summary>
        /// This is the model's own list. SetNodes clears it and copies the caller's items in, so
        /// the caller's list is not shared.
        /// </summary>
        List<Node> _Nodes = new List<Node>();

        /// <summary>
        /// The counter goes up on every SetFocusedItem call, including ones rejected for an
        /// out-of-range index.
        /// </summary>
        internal int _SetFocusedItemCounter = 0;

        #region public

        /// <summary>
        /// EnableFocusable remembers its setting here, so AfterCreate can apply it to a view that
        /// did not exist when focus was disabled.
        /// </summary>
        bool _bDisableFocusable = false;

        public ChannelListModel(LeftMenuPageModelContext context, IGroup group, IChannelListModelOwner owner, bool readOnly, EСolumnMode СolumnMode, bool needPackToGrid)  
            : base(context)
        {
            _Owner = owner;
            _ViewBeforeCreate = context.Creater.CreateChannelListView(this, group, readOnly, СolumnMode, needPackToGrid);
            _View = _ViewBeforeCreate.GetChannelListView();
        }

        /// <summary>
        /// Call this once the view really exists. It fetches the view again, runs the view's own
        /// AfterCreate, and reapplies a disabled focus state set earlier.
        /// </summary>
        public void AfterCreate()
        {
            _View = _ViewBeforeCreate.GetChannelListView();
            if (_View != null)
            {
                _View.AfterCreate();
                if (_bDisableFocusable)
                    _View.EnableFocusable(false);
            }
        }

        
        internal void BeforeDestroy()
        {
            _bClosing = true;
        }
        /// <summary>
        /// A fresh Enter press sets this flag. Enter release acts only when it is set, and any
        /// other key clears it.
        /// </summary>
        bool _bWasEnterDowned = false;
        public void RefreshGuideTimer()
        {
            if(_View != null)
            _View.RefreshGuideTimer();
        }
        public void RequestFocus()
        {
            if(_View != null)
            _View.RequestFocus();
        }
        public int GetPageUpDownCount()
        {
            return _View.GetPageUpDownCount();
        }
        public void EnableEditMode(bool en)
        {
            if (_View != null)
            _View.EnableEditMode(en);
        }
        public void EnableFocusable(bool v)
        {
            if (_View != null)
                _View.EnableFocusable(v);
            // The flag is stored even when there is no view yet, so AfterCreate can apply it
            // later.
            _bDisableFocusable = !v;
        }

        /// <summary>
        /// The key is first normalised through MyKeycodes.Update. A true return means the key was
        /// consumed here, and false lets the caller handle it.
        /// </summary>
        public bool OnKeyPress(MyKeycode orKey, bool isDown, int repeats, bool isLongClick)
        {
            MyKeycode key = MyKeycodes.Update(orKey);
            // Only a non-repeated, non-long Enter press is recorded and swallowed here. The
            // matching release falls through to the switch below.
            if(key == MyKeycode.Enter && repeats == 0 && !isLongClick)
            {
                if (isDown)
                {
                    _bWasEnterDowned = true;                
                    return true;
                }
            }
            else
            {              
                // Any other key, a repeated Enter or a long Enter clears the flag. An Enter
                // release that follows such input therefore does nothing.
                _bWasEnterDowned = false;
            }




            switch (key)
            {
                case MyKeycode.Enter:
                    if (!_bClosing)
                    {
                        // A negative focus index means no item is focused, so Enter is consumed
                        // without action.
                        var index = GetFocusIndex();
                        if (index >= 0)
                        {
                            // A long click goes to the owner at once, whether or not a press was
                            // recorded.
                            if (isLongClick)
                            {
                                _Owner.OnLongClick(index);
                            }
                            else
                            {
                                if (repeats == 0)
                                {
                                    // A click fires on the release that follows a recorded press.
                                    // In edit mode it toggles move mode for the focused item
                                    // instead of clicking.
                                    if (_bWasEnterDowned && !isDown)
                                    {
                                        UicApi.Owner.GetUiSoundApi().PlayClick();
                                        if (CPC.UI.UIChList.State.bEditMode)
                                        {
                                            SwitchRcEditModeForFocused();
                                        }
                                        else
                                        {                                        
                                            // The owner click runs through Threads_UIRun here. The
                                            // public OnClick method uses Threads_AlwaysAsyncUIRun
                                            // instead.
                                            CPC.CpcApi.Owner.Threads_UIRun(() =>
                                            {
                                                _Owner.OnClick(index);
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Enter is always consumed, and the flag is cleared after every Enter event.
                    _bWasEnterDowned = false;
                    return true;
                case MyKeycode.DpadUp:
                case MyKeycode.DpadDown:
                case MyKeycode.DpadLeft:
                case MyKeycode.DpadRight:
                    // The column count decides the arrow rules. Two or more columns use the grid
                    // handler, and one column uses the list handler.
                    if (_View.GetSpanCountOrOne() > 1)
                    {
                        return GridArrowsKeyPress(key, isDown);
                    }
                    else
                    {
                        return ListArrowsKeyPress(key, isDown, repeats);
                    }
                case MyKeycode.PageDown:
                    if (isDown)
                    {
                        // The jump size is columns times the page count. For example, 4 columns
                        // and a page count of 5 move 20 items. Only the press moves focus, but the
                        // release is consumed too.
                        int spanCount = _View.GetSpanCountOrOne() * _View.GetPageUpDownCount();
                        _Owner.GetBaseListKeyImp().DoDown(spanCount, GetFocusIndex(), GetItemCount());
                    }
                    return true;
                case MyKeycode.PageUp:
                    if (isDown)
                    {
                        int spanCount = _View.GetSpanCountOrOne() * _View.GetPageUpDownCount();
                        _Owner.GetBaseListKeyImp().DoUp(spanCount, GetFocusIndex(), GetItemCount());
                    }
                    return true;

            }
            return false;
        }

        /// <summary>
        /// In move mode the grid arrows reorder the focused item through OnItemMove. Otherwise they
        /// move focus, with an optional wrap within the row, and play a sound for each outcome.
        /// </summary>
        private Boolean GridArrowsKeyPress(MyKeycode key, Boolean iskeyDown)
        {
            if (_bClosing)
                return false;

            var spanCount = _View.GetSpanCountOrOne();

            switch (key)
            {
                case MyKeycode.DpadLeft:
                    // An item is in the first column when its index divides evenly by the column
                    // count. With 4 columns, indexes 0, 4 and 8 qualify.
                    Boolean firstColumn = GetFocusIndex() % spanCount == 0;
                    int focusIndex = GetFocusIndex();
                    if (iskeyDown)
                    {
                        if (focusIndex >= 0)
                            if (IsbRcMoveItemMode())
                            {
                                if (firstColumn) UicApi.Owner.GetUiSoundApi().ImpossibleMove();
                                else
                                {
                                    OnItemMove(focusIndex, focusIndex - 1);
                                }
                            }
                            else if (firstColumn)
                            {
                                // The wrap goes to the last column of the same row. With 4
                                // columns, index 8 goes to 11. This happens only when cyclic
                                // moving is on and that index exists; a short last row gives the
                                // impossible-move sound.
                                int nmove = focusIndex + (spanCount - 1);
                                if (CPC.UIOptions.bCyclicMoving && nmove < GetItemCount())
                                {
                                    UicApi.Owner.GetUiSoundApi().PlayLeft();
                                    SelectItem(nmove, false);
                                }
                                else UicApi.Owner.GetUiSoundApi().ImpossibleMove();
                            }
                            else
                            {
                                if (focusIndex > 0)
                                {
                                    UicApi.Owner.GetUiSoundApi().PlayLeft();
                                    SelectItem(focusIndex - 1, false);
                                }
                                else
                                {
                                    UicApi.Owner.GetUiSoundApi().ImpossibleMove();
                                }
                            }
                    }
                    return true;
                case MyKeycode.DpadRight:
                    int i = GetFocusIndex();
                    // An item is in the last column when its index leaves a remainder of span−1
                    // and is at least span−1. With 4 columns, indexes 3, 7 and 11 qualify.
                    bool lastColumn = i % spanCount == spanCount - 1 &&
                                      !(i - (spanCount - 1) < 0);
                    // Outside move mode, Right on the last column first offers focus to the view's
                    // search. If the search takes it, false is returned and the key is left
                    // unconsumed, on both press and release.
                    if (!IsbRcMoveItemMode())
                        if (lastColumn)
                            if (_View.FocusSearch(false)) return false;
                    if (iskeyDown)
                    {
                        if (i >= 0)
                            if (IsbRcMoveItemMode())
                            {
                                // In move mode the item cannot move past the row's last column or
                                // past the final item.
                                if (lastColumn || i + 1 >= GetItemCount()) UicApi.Owner.GetUiSoundApi().ImpossibleMove();
                                else
                                {
                                    OnItemMove(i, i + 1);
                                }
                            }
                            else if (lastColumn)
                            {//on right arrow on last column
                                if (CPC.UIOptions.bCyclicMoving)
                                {
                                    UicApi.Owner.GetUiSoundApi().PlayRight();
                                    // The wrap goes back to the first column of the same row. With
                                    // 4 columns, index 7 goes to 4.
                                    SelectItem(i - (spanCount - 1), false);
                                }
                                else UicApi.Owner.GetUiSoundApi().ImpossibleMove();
                            }
                            else
                            {
                                if (i + 1 < GetItemCount())
                                {
                                    UicApi.Owner.GetUiSoundApi().PlayRight();
                                    SelectItem(i + 1, false);
                                }
                                else
                                {
                                    UicApi.Owner.GetUiSoundApi().ImpossibleMove();
                                }
                            }
                    }
                    return true;
                case MyKeycode.DpadUp:
                    if (iskeyDown)
                    {//on up arrow
                        int cfi = GetFocusIndex();
                        if (IsbRcMoveItemMode())
                        {

                            if (cfi > 0)
                            {
                                // The item moves up one row, but never to position 0. With 4
                                // columns, moving from index 2 targets 1, and moving from 9
                                // targets 5.
                                OnItemMove(cfi, Math.Max(1, cfi - spanCount));
                            }
                            else
                            {
                                UicApi.Owner.GetUiSoundApi().ImpossibleMove();
                            }
                        }
                        else
                        {
                            // Normal up movement is handed to the owner's list key implementation,
                            // with one row of columns as the step.
                            _Owner.GetBaseListKeyImp().DoUp(spanCount, cfi, GetItemCount());
                        }
                    }
                    return true;
                case MyKeycode.DpadDown:
                    if (iskeyDown)
                    {//on down arrow
                        int cfi = GetFocusIndex();
                        if (IsbRcMoveItemMode())
                        {

                            if (cfi + 1 < GetItemCount())
                            {
                                // The target is clamped between 1 and the last index. With 10
                                // items and 4 columns, index 8 targets min(9, 12), which is 9.
                                OnItemMove(cfi, Math.Max(1, Math.Min(GetItemCount() - 1, cfi + spanCount)));
                            }
                            else
                            {
                                UicApi.Owner.GetUiSoundApi().ImpossibleMove();
                            }
                        }
                        else
                        {
                            _Owner.GetBaseListKeyImp().DoDown(spanCount, cfi, GetItemCount());
                        }
                    }
                    return true;
            }
            return false;
        }
        /// <summary>
        /// In the single-column list, Up and Down step one item. Left may page up or go back, and
        /// Right may open folders or page down. Keys not handled return false.
        /// </summary>
        private Boolean ListArrowsKeyPress(MyKeycode key, Boolean iskeyDown, int repeats)
        {
            if (_bClosing)
                return false;

            switch (key)
            {
                case MyKeycode.DpadLeft:
                    // Left is handled only when the list state's left-equals-back mode is on.
                    // Otherwise the switch breaks and false is returned.
                    if (CPC.UI.UIChList.State.bEnableLeftEqBackMode)
                    {
                        if (iskeyDown)
                        {
                            UicApi.Owner.GetUiSoundApi().PlayLeft();
                            // When the left-for-back option is off and EPG mode is off, Left pages
                            // up. Otherwise it goes up one menu level, once per press and not on
                            // repeats.
                            if (!CPC.UIOptions.bLeftKeyForBack
                               && !(CPC.UI.UIChList.State.bEpgMode))
                            {
                                _Owner.GetBaseListKeyImp().DoUp(_View.GetPageUpDownCount(), GetFocusIndex(), GetItemCount());
                            }
                            else
                            {
                                if (repeats == 0)
                                {
                                    MainUIManager._m.IUIMainApi_Back(EBackType.UpToNextMenuLevel, EMenuPanelDialogButton.Unknow, false);

                                }
                            }
                        }
                        return true;
                    }
                    break;

                case MyKeycode.DpadRight:
                    // Right first offers focus to the view's search. If the search takes it, the
                    // switch breaks and the key is not consumed.
                    if (!_View.FocusSearch(false))
                    {
                        if (iskeyDown)
                        {


                            int focusIndex = GetFocusIndex();
                            if (focusIndex >= 0)
                            {
                                // A Track or Tree item opens through the owner's click on the
                                // first press, called directly rather than queued. Other items
                                // page down instead.
                                if (IsItemFolderOrTree(focusIndex))
                                {
                                    if (repeats == 0)
                                    {
                                        _Owner.OnClick(focusIndex);
                                    }
                                }
                                else
                                {
                                    UicApi.Owner.GetUiSoundApi().PlayRight();
                                    _Owner.GetBaseListKeyImp().DoDown(_View.GetPageUpDownCount(), focusIndex, GetItemCount());

                                }
                            }

                        }
                        return true;
                    }
                    break;
                case MyKeycode.DpadUp:
                    if (iskeyDown)
                    {//on up arrow
                        int focusIndex = GetFocusIndex();
                        if (IsbRcMoveItemMode())
                        {
                            if(focusIndex >0)
                            {
                                OnItemMove(focusIndex, focusIndex -1);
                            }
                            else
                            {
                                UicApi.Owner.GetUiSoundApi().ImpossibleMove();
                            }
                        }
                        else
                        {
                            // Normal list movement steps exactly one item through the owner's key
                            // implementation.
                            _Owner.GetBaseListKeyImp().DoUp(1, focusIndex, GetItemCount());
                        }
                    }
                    return true;
                case MyKeycode.DpadDown:
                    if (iskeyDown)
                    {//on down arrow
                        int focusIndex = GetFocusIndex();
                        if (IsbRcMoveItemMode())
                        {
                            if (focusIndex + 1 < GetItemCount())
                            {
                                OnItemMove(focusIndex, focusIndex + 1);
                            }
                            else
                            {
                                UicApi.Owner.GetUiSoundApi().ImpossibleMove();
                            }
                        }
                        else
                        {
                            _Owner.GetBaseListKeyImp().DoDown(1, focusIndex, GetItemCount());
                        }
                    }
                    return true;
            }
            return false;
        }
        /// <summary>
        /// byClick is not used. Focus is set with smooth scrolling while holding the lock on this
        /// model.
        /// </summary>
        public void SelectItem(int index, bool byClick)
        {
            ProgDvbCommon.UILog.Log("ChListPanel. SelectItem");
           
            {
                lock (this)
                {
                   SetFocusedItem(index, true);
                }
            }

        }
        
        /// <summary>
        /// The counter goes up before the range check. An index outside _Nodes, a closing model or
        /// a missing view leaves focus unchanged.
        /// </summary>
        internal void SetFocusedItem(int index, bool smooth)
        {                                
            _SetFocusedItemCounter++;
            if (index >= _Nodes.Count || index < 0)
                return;           
            if (!_bClosing)
            {
                if(_View != null)
                {
                    _View.SetFocusedIndexValue(index, true);
                    _View.ScrollToPosition(index, smooth);
                }
            }
        }

        /// <summary>
        /// The owner callback is always queued on the UI thread, with the position captured by the
        /// lambda.
        /// </summary>
        public void OnClick(int position)
        {

            CPC.CpcApi.Owner.Threads_AlwaysAsyncUIRun(() => _Owner.OnClick(position));
        }

        public void OnLongClick(int position)
        {
            CPC.CpcApi.Owner.Threads_AlwaysAsyncUIRun(() => _Owner.OnLongClick(position));
        }

        /// <summary>
        /// This returns the live internal list. Changes made through it are not reported to the
        /// view.
        /// </summary>
        public List<Node> DirectNodesAccess
        {
            get
            {
                return _Nodes;
            }
        }

        #region RC list items move

        /// <summary>
        /// A value of -1 means move mode is off. Otherwise it holds the index of the item picked
        /// for moving. SetNodes and ResetRcEditMode set it back to -1.
        /// </summary>
        int _RcMoveItemIndex = -1;

        public int RcMoveItemIndex
        {
            get
            {
                return _RcMoveItemIndex;
            }
        }

        public bool IsbRcMoveItemMode()
        {
            return _RcMoveItemIndex >= 0;
        }

        #endregion

        /// <summary>
        /// A null list leaves the model empty. The tree reference is replaced and move mode is left
        /// before the view rebinds with the selection and display flags.
        /// </summary>
        public void SetNodes(List<Node> list,
                                         Int32 selected, bool focusable,
                                         bool isLogoPresent, ChannelTree channelTree, bool isDescrPressent,
                                         CPC.UIOptions.EChListStyleForLogos logoStyle, Boolean progressNeed)
        {

            _Nodes.Clear();
            if (list != null)
                _Nodes.AddRange(list);
            _ChannelTree = channelTree;

            _RcMoveItemIndex = -1;
            
            if(_View != null)
            {
                _View.SetNodes(selected, focusable, isLogoPresent, isDescrPressent, logoStyle, progressNeed);
            }
            else
            {
                ProgDvbCommon.UILog.Log("ChListPanel.Nodes. no view in model!");
            }
        }




        public void OnDestory()
        {
        }

        public void SetSpecialItemMark(int index)
        {
            if(_View != null)
            {
                _View.SetSpecialItemMark(index);
            }
        }

        /// <summary>
        /// This toggles move mode. If it is already on, it is switched off. Otherwise the focused
        /// index is stored and that row is redrawn, so a focused index of -1 leaves the mode off.
        /// </summary>
        public void SwitchRcEditModeForFocused()
        {
            if (_RcMoveItemIndex >= 0)
            {
                ResetRcEditMode();//exit edit mode
                return;
            }


            int old = _RcMoveItemIndex;
            _RcMoveItemIndex = _View.GetFocusedIndex();
            if (_View.GetFocusedIndex() >= 0)
                _View.MyNotifyItemChanged(_View.GetFocusedIndex());
            if (old >= 0)
                _View.MyNotifyItemChanged(old);

        }
        /// <summary>
        /// Leaving move mode redraws the whole data set and keeps the current focus.
        /// </summary>
        public void ResetRcEditMode()
        {

            if (_RcMoveItemIndex < 0)
                return;

            var old = _RcMoveItemIndex;
            _RcMoveItemIndex = -1;
            _View.MyNotifyDataSetChanged(_View.GetFocusedIndex());
        }
        public int GetFocusIndex()
        {
            return _View.GetFocusedIndex();
        }


        public void SetFocusIndex(int index)
        {
            if (_View == null)
                return;
            _View.SetFocusedIndexValue(index,true);
        }

        public void UpdateListEditMode()
        {
            _View.UpdateListEditMode();
        }

        public void NotifyItemChanged(int i)
        {
            _View.MyNotifyItemChanged(i);
        }

        /// <summary>
        /// Any exception thrown by the view during the refresh is caught and ignored.
        /// </summary>
        public void RefreshList(int newFocused)
        {
            try
            {
               _View.MyNotifyDataSetChanged(newFocused);
            }
            catch (Exception ex)
            {

            }
        }


        public void intSetFocusIndex(int i)
        {
            _View.SetFocusedIndexValue(i, false);
        }

        /// <summary>
        /// This does no range check, so an index outside _Nodes throws from the list indexer.
        /// </summary>
        public Node GetNode(int i)
        {
            return _Nodes[i];
        }


        public Int32 GetItemCount()
        {                        
            return _Nodes.Count;
        }

        #endregion

        /// <summary>
        /// This is a linear search over channel nodes only; CompareIDes returning 0 counts as a
        /// match. The first match wins, and -1 means not found.
        /// </summary>
        public int Find(ChannelID chID)
        {
            if (_Nodes == null)
                return -1;
            for (int i = 0; i <_Nodes.Count; i++)
            {
                var node = _Nodes[i];
                if (node.Type == Node.EType.Channel)
                {
                    if (node.Channel.m_ID.CompareIDes(chID) == 0)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Disk categories and trees are refused with an error sound, and so is every item when no
        /// channel tree is attached. Otherwise the node is removed from the state's current items
        /// and from _Nodes, the view is told, and the tree is saved.
        /// </summary>
        public void OnItemDismiss(int position)
        {
            if (_Nodes[position].Type == Node.EType.DiskCategory
                || _Nodes[position].Type == Node.EType.Tree)
            {
                //can't be dissmissed
                UicApi.Owner.GetUiSoundApi().PlayError();
                return;
            }
            if (_ChannelTree != null && _Nodes[position].Type != Node.EType.Tree)
            {
                Node cTreeItem;
                List<Node> treeItems = CPC.UI.UIChList.State.GetCurrentItems(out cTreeItem);
                if (treeItems != null)
                {
                    // The node's first position in _Nodes is used as the index into the state's
                    // item list. This relies on both lists being in the same order.
                    int index = _Nodes.IndexOf(_Nodes[position]);
                    treeItems.RemoveAt(index);
                }
                _Nodes.RemoveAt(position);
                _View.MyNotifyItemRemoved(position);
                _ChannelTree.Save(null); 
                return ;
            }
           
            UicApi.Owner.GetUiSoundApi().PlayError();
           
         }

        /// <summary>
        /// A move fails when either end is a disk category, or when no channel tree is attached. On
        /// success the state's item list and _Nodes are both reordered, focus follows the item, and
        /// the tree order or the tree itself is saved.
        /// </summary>
        public bool OnItemMove(int fromPosition, int toPosition)
        {
            if (_Nodes[fromPosition].Type == Node.EType.DiskCategory
                || _Nodes[toPosition].Type == Node.EType.DiskCategory)
            {
                UicApi.Owner.GetUiSoundApi().PlayError();
                return false;
            }

             
            if (_ChannelTree != null)
            {
                Node cTreeItem;
                List<Node> treeItems = CPC.UI.UIChList.State.GetCurrentItems(out cTreeItem);
                if (treeItems != null)
                {
                    int from = _Nodes.IndexOf(_Nodes[fromPosition]);
                    int to = _Nodes.IndexOf(_Nodes[toPosition]);

                    if (from >= 0 && to >= 0)
                    {
                        var fr = treeItems[from];
                        treeItems.RemoveAt(from);
                        treeItems.Insert(to, fr);                        
                    }
                }


                // The item is removed and then inserted. With A,B,C,D, moving from 1 to 3 gives
                // A,C,D,B.
                Node ar = _Nodes[fromPosition];
                _Nodes.RemoveAt(fromPosition);
                _Nodes.Insert(toPosition, ar);
                #region if item is tree - fit to trees internal order
                if (ar.Type == Node.EType.Tree || ar.Type == Node.EType.DiskCategory)
                {
                    // Moving a tree or disk category switches off automatic sorting of the tree
                    // list, so the manual order is kept.
                    ChListOptions._m.m_bNeedSortOfListOfTrees = false;
                }
                #endregion

                _View.SetFocusedIndexValue(toPosition,false);
                #region if trees is presented - resorting
                // These checks run after the reorder, so they look at the new occupants. In
                // A,C,D,B, fromPosition 1 is C and toPosition 3 is B. If either is a tree, every
                // ChannelTree node is collected in list order and passed to ApplyTreesOrder.
                if (_Nodes[fromPosition].Type == Node.EType.Tree
                    || _Nodes[toPosition].Type == Node.EType.Tree)
                {
                    List<ChannelTree> trees = new List<ChannelTree>();
                    for (int i = 0; i < _Nodes.Count; i++)
                    {
                        if (_Nodes[i] is ChannelTree)
                            trees.Add((ChannelTree) _Nodes[i]);
                    }
                    ChannelList._m.ApplyTreesOrder(trees);
                }
                else
                {
                    // For channel moves the sort type becomes Unspecified, so the manual order is
                    // not replaced by sorting, and the tree is saved.
                    if (_ChannelTree.m_Parameters != null)
                        _ChannelTree.m_Parameters.m_SortType = BaseTypes.ChannelsTreeFormat.ESortType.Unspecified;

                    _ChannelTree.Save(null);
                }
                #endregion

                // The view is told about the move only after the model and focus are updated, and
                // then scrolls to the new position.
                _View.MyNotifyItemMoved(fromPosition, toPosition);
                _View.ScrollTo(toPosition);
                return true;
            }

            UicApi.Owner.GetUiSoundApi().PlayError();
            return false;

        }

        public void UpdateChannelLogo(ChannelID id)
        {
            _View.UpdateChannelLogo(id);            
        }

        /// <summary>
        /// Track and Tree nodes count as openable. An out-of-range index returns false, and the
        /// check runs under the same lock as SelectItem.
        /// </summary>
        public bool IsItemFolderOrTree(int index)
        {
            lock (this)
            {
                if (index < 0 || index >= GetItemCount())
                    return false;
                Node.EType type = GetNode(index).Type;
                if (type == Node.EType.Track || type == Node.EType.Tree)
                    return true;
            }
            return false;
        }
    }
}
