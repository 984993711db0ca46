/*
 * Holds the channel-list navigation state as static fields in State and exposes a UI tree adapter,
 * UiChannelTreeApi. State tracks a level (the root list of trees, a tree's top list, or a folder),
 * a request mode (normal, search or all channels), the current node and folder, and the search
 * text. Set, DoBack, DoRoot and the mask methods move between these and then raise the
 * selected-channel events in a fixed order. The level starts unknown and is rebuilt by
 * RestoreState3 from the saved remote-control position the first time it is needed. Searching goes
 * through SetMask, which hands the mask to UiChannelTreeApi.UpdateMask; that swaps the adapter's
 * source tree for a filtered copy and puts the original back when the mask is cleared.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ProgDvbCommon;
using BaseTypes;
using ChList;
using CPC;
using CPC.UI;
using Tools;
using InputTypeManager = CPC.UI.InputTypeManager;


namespace CPC.UI.UIChList {
	public class State {
    private static bool _bEpgMode = false;
		public static bool bEpgMode {
      get { return _bEpgMode; }
		}
    /// <summary>
    /// Setting the same value does nothing; switching EPG mode also leaves edit mode.
    /// </summary>
    public static void SetEpgMode(bool epg) {
      if (_bEpgMode == epg) return;
      _bEpgMode = epg;
      if (_bEditMode)
        SetEditMode(false);
    }
		private static bool _bEditMode = false;
		public static bool bEnableLeftEqBackMode = true;

		public static bool bEditMode {
			get { return _bEditMode; }
		}

		/// <summary>
		/// An unchanged value is a no-op. Otherwise the main activity is told to update the menu
		/// panel's list edit mode before EditModeChanged subscribers run.
		/// </summary>
		public static void SetEditMode(Boolean mode) {

      if (_bEditMode == mode) return;

			_bEditMode = mode;

			CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.UpdateListEditMode);

      if (EditModeChanged != null) {
        EditModeChanged();
      }
		}

    /// <summary>
    /// OnStopSearchMode fires only when remote input is numbers-only or force is true;
    /// OnSearchOrNull passes force after a search narrows down to one channel.
    /// </summary>
    public static void DoOnStopSearchMode(bool force) {

      if (RESET_SEARCH_EVERY_SET_CHANNEL | force) { // появилось: force, чтобы обрабатывать очистку фильтра в случае ввода 6,6,6
        if (OnStopSearchMode != null) OnStopSearchMode();
      }
    }



    public delegate void StopSearchModeHandler();
    public static event StopSearchModeHandler EditModeChanged;
    public delegate void SelectedChannelChangedHandler(bool IsSameFolder);
    public static event SelectedChannelChangedHandler SelectedChannelChangedFirst;
    ///<summary> Срабатывает кода была выбрана другая папка или канал, но выполняется этоо перед SelectedChannelChangedVideoPanel</summary>
    public static event SelectedChannelChangedHandler SelectedChannelChangedMenuPanel;
    ///<summary> Срабатывает кода была выбрана другая папка или канал, но выполняется этоо после SelectedChannelChangedMenuPanel</summary>
    public static event SelectedChannelChangedHandler SelectedChannelChangedVideoPanel;
    
    public static event StopSearchModeHandler OnStopSearchMode;

    /// <summary>
    /// Raises First, then MenuPanel, then VideoPanel. Whether VideoPanel fires is decided before
    /// the first two run, so a video handler added by one of them is not called this time.
    /// IsSameFolder is true when the folder did not change.
    /// </summary>
    private static void DoSelectedChannelChanged(bool IsSameFolder) {
      bool bBefore = (SelectedChannelChangedVideoPanel != null);

      if (SelectedChannelChangedFirst != null) SelectedChannelChangedFirst(IsSameFolder);
			if (SelectedChannelChangedMenuPanel != null) SelectedChannelChangedMenuPanel(IsSameFolder);

      if (bBefore) {
        if (SelectedChannelChangedVideoPanel != null) SelectedChannelChangedVideoPanel(IsSameFolder);
      }
    }

		/// <summary>
		/// True when remote text input takes only numbers; then setting any channel ends the
		/// search, and Set recomputes level and folder.
		/// </summary>
		private static bool RESET_SEARCH_EVERY_SET_CHANNEL {
			get {
				return InputTypeManager.RcKeyboardMode == InputTypeManager.ETextInputType.OnlyNumbers;
			}
		}

    /// <summary>
    /// Filled through UpdateMask's ref parameter by ChannelTree.CopyFrom, and cleared whenever a
    /// search is ended or restarted.
    /// </summary>
    private static Node _SearchStrictNode = null;
		public static bool IsRootSeaching {
			get {
				return __RequestMode == ERequestMode.Search && Level == ELevel.Root;
      }
		}

    public static bool IsAllChannels {
      get { return __RequestMode == ERequestMode.AllChannels; }
    }

    public static Node SearchStrictNode {
      get {
        return _SearchStrictNode;
      }
    }

    /// <summary>
    /// Unknow lasts until RestoreState3 runs. Root lists channel trees, List shows a tree's top
    /// nodes, and Folder shows a folder's children. The numeric order matters because
    /// IsPossibleListOfTree tests Level &lt;= Root.
    /// </summary>
    private enum ELevel {
			Unknow = 0,
      Root = 1,
      List = 2,
      Folder = 3
    }

    private enum ERequestMode {
      Normal = 0,
			Search = 1,
			AllChannels = 2
    }

    private static ELevel Level = ELevel.Unknow;
    
    private static ERequestMode __RequestMode = ERequestMode.Normal;
    /// <summary>
    /// Remembers whether all-channels mode was active when a search began, so that ending the
    /// search returns to AllChannels instead of Normal.
    /// </summary>
    private static bool __AllChannelsBeforeSearch = false;

    private static Node _CurrentNode = null;
    private static Node  _CurrentFolder = null;
    /// <summary>
    /// Empty or null both mean no active mask; Set and OnSearchOrNull use null, and SetRequestMode
    /// uses "".
    /// </summary>
    private static String _SearchText = "";
    private static bool _SearchNumber = false;

    /// <summary>
    /// The first read runs RestoreState3 while the level is unknown, so it can change level, folder
    /// and request mode and raise selection events.
    /// </summary>
    public static Node CurrentNode { 
      get {
        if (Level == ELevel.Unknow) {
          RestoreState3();
        }
        return _CurrentNode;
      }
    } 

    /// <summary>
    /// Screenshot or demo mode wins first, then the all-channels caption, then rootName at root
    /// level or when there is no folder; otherwise the folder's own caption is used.
    /// </summary>
    public static string GetFolderCaption(string rootName) {
	    if (Customization.GlobalUI.bScreenShortModeOrDemoVideoMode)
				return UIC.ScreenShotSamples.GetFolderName();
			
			if (__RequestMode == ERequestMode.AllChannels) 
				return Loc.GetString("All channels");
			
			if (Level == ELevel.Root)
				return rootName;
			
			if (_CurrentFolder == null)
				return rootName;

      return Functions.UniversalGetNodeCaption(_CurrentFolder);
    }

    public static bool IsRoot { get { return ELevel.Root == Level; } }

    public static bool IsInFolder { get { return ELevel.Folder == Level; } }

    public static bool IsInListAndNotAllChannels { get { return ELevel.List == Level && !(__RequestMode == ERequestMode.AllChannels); } }

		public static bool IsRecordOrFavorites {
			get {
				ChannelTree tree = ChannelList._m.GetCurrentTree();
				if (tree == null)
					return false;

				return tree is RecordedTreeView || tree is FavoritesTreeView;
			}
    }

    /// <summary>
    /// Starts from Root with no node. If IsPossibleListOfTree finds more than one showable tree,
    /// the level becomes List with the current tree as the folder. It then re-applies the node and
    /// all-channels flag saved by RemoteControlPosition, forcing Set so it runs.
    /// </summary>
    public static void RestoreState3() {
      _CurrentNode = null;
      _CurrentFolder = null;
      Level = ELevel.Root;

      if (IsPossibleListOfTree()) {
        Level = ELevel.List;
        _CurrentFolder = ChannelList._m.GetCurrentTree();
      }

      // Восстанавливаем позицию на пульте управления списками каналов
      bool all_ch_mode;
      // The saved all-channels flag is applied only when a node was stored; otherwise the request
      // mode stays as it was.
      Node last_node = RemoteControlPosition.GetNode(out all_ch_mode);

      if (last_node != null) {
        Set(last_node, true, false);
        SetAllChannelsMode(all_ch_mode);
      }
    }


		// задает список каналов из дерева на тот провайдер, который требуется
		public static bool SetChannelListByProvider(DeviceID devID) {
			// пытаемся установить список каналов из списка для текущего провайдера
			foreach (ChannelTree tree in ChannelList._m.GetTreesList()) {
				// Takes the first tree, in GetTreesList order, that lists a provider with exactly
				// this device ID. It selects that tree through SelectList by file name and moves
				// to its first node, going one level down when that node is a non-empty folder. It
				// returns true on a match even if the tree has no nodes.
				if (tree.m_Parameters != null && tree.m_Parameters.m_ShortProviderIDs != null) {
					for (int j = 0; j < tree.m_Parameters.m_ShortProviderIDs.Length; j++) {
						if (tree.m_Parameters.m_ShortProviderIDs[j].m_DeviceID.All == devID.All) {
							ChannelList._m.SelectList(tree.m_Parameters.m_FileName, false);
							if (tree.Nodes.Count > 0) {
								Node first = tree.Nodes[0];
								if (first.Type == Node.EType.Folder && first.Nodes.Count > 0)
									first = first.Nodes[0];
								Set(first, false, false);
							}
							return true;
						}
					}
				}
			}
			return false;
		}

    public static void SetAllChannelsMode() {
      SetRequestMode(State.ERequestMode.AllChannels);
    }

    public static void SetAllChannelsMode(bool en) {
      SetRequestMode(en ? State.ERequestMode.AllChannels : State.ERequestMode.Normal);
    }

    /// <summary>
    /// Re-setting the current mode changes nothing, so the all-channels flag is captured only on a
    /// real entry into Search. Example: AllChannels, then Search (flag true), then a request for
    /// Normal ends in AllChannels. Normal and AllChannels both clear the search text.
    /// </summary>
    private static void SetRequestMode(ERequestMode rm) {
      if (__RequestMode == rm) return;

      

      switch (rm) {
        case ERequestMode.Normal:
          if (__RequestMode == ERequestMode.Search && __AllChannelsBeforeSearch) {
						rm = ERequestMode.AllChannels;
          }

          _SearchText = "";
          break;
				case ERequestMode.AllChannels:
          _SearchText = "";
          break;
        case ERequestMode.Search:
          __AllChannelsBeforeSearch = (__RequestMode == ERequestMode.AllChannels);
          break;
      }

			__RequestMode = rm;
    }


    /// <summary>
    /// Stores the mask and switches into Search for non-empty text, or out of Search for empty
    /// text. It passes the mask to the UI tree adapter except when filtering at root level, where
    /// GetCurrentItems builds global results itself. Returns true when the text changed.
    /// </summary>
    private static bool SetMask(String text, bool onlyNum) {
      // The level decides whether the mask filters the shown list, so it is known first.
      if (Level == ELevel.Unknow)
        RestoreState3();

      // True when the texts differ, with null and empty treated alike: previous "" and new "12"
      // gives true, while previous null and new "" gives false.
      bool bTextsEquals = (string.IsNullOrEmpty(text) ? "" : text) != (string.IsNullOrEmpty(_SearchText) ? "" : _SearchText);

      _SearchText = text;
      _SearchNumber = onlyNum;

      if (String.IsNullOrEmpty(text)) {
        if (__RequestMode == ERequestMode.Search) {
          SetRequestMode(ERequestMode.Normal);
        }
			} else {
        SetRequestMode(ERequestMode.Search);
      }

      // A cleared mask gives back the unfiltered list at any level.
      if (Level != ELevel.Root || String.IsNullOrEmpty(text)) {
        if (ChannelList._m.m_UiChannelTree != null) {
          ((UIChList.UiChannelTreeApi)ChannelList._m.m_UiChannelTree).UpdateMask(text, onlyNum, ref _SearchStrictNode);
        }
      }

      DoSelectedChannelChanged(!bTextsEquals);

      return bTextsEquals;
    }

    /// <summary>
    /// Обработка заявки на поиск каналов, или её нейтрализация
    /// </summary>
    /// <param name="text">Искомый фрагмент, или null при нейтрализации</param>
    public static void OnSearchOrNull(String text, bool onlyNum, out bool wasSetChannel) {
			wasSetChannel = false;
			if (ChannelList._m == null)
        return;

      // An unchanged mask stops here, so repeating the same text never triggers the auto-selection
      // below.
      if (!SetMask(text, onlyNum)) 
        return;

      _SearchStrictNode = null;
			if (!String.IsNullOrEmpty(text)) {
        // бывает (завило при работе стиком), что mask одна и таже, а дерево другое. Все точки не
        // совпавшие с маской придется обработать, выключив режим редактирования
        if (_bEditMode)
          SetEditMode(false);

        Node im;
				// Counts channel nodes in the current view and stops at the second one. Exactly
				// one match ends the search (text cleared, strict node dropped, stop event forced)
				// and tunes that channel. For example, typing a number that matches a single
				// channel switches straight to it.
				List<Node> items = GetCurrentItems(out im);
				Node itemfound = null;
				int count = 0;
				foreach (Node item in items)
					if (item.Type == Node.EType.Channel) {
						itemfound = item;
						count++;
            if (count > 1) {
              break;
            }
					}

        if (count == 1) {
          _SearchText = null;
          _SearchStrictNode = null;
          DoOnStopSearchMode(true);
          Engines.Main.SetCurrentChannel(new Engines.SetChannelParams(itemfound, true));
					wasSetChannel = true;
				}
			}
		}

    /// <summary>
    /// Sorts ascending by channel number; non-channel nodes get -1, so they come before channels
    /// numbered 0 or more.
    /// </summary>
    private static int SortByNumber(Node a, Node b) {
      int channelNumberA = a.Type == Node.EType.Channel ? a.Channel.m_ChannelNumber : -1;
      int channelNumberB = b.Type == Node.EType.Channel ? b.Channel.m_ChannelNumber : -1;
      return channelNumberA - channelNumberB;
    }

		/// <summary>
		/// Returns null in Search mode and the current tree in every other mode.
		/// </summary>
		public static ChannelTree GetCurrentTreeLikeCurrentItems() {
			if (__RequestMode == ERequestMode.AllChannels) {
        return ChannelList._m.GetCurrentTree();
      } else if (__RequestMode == ERequestMode.Search) {
				return null;
			} else {
        return ChannelList._m.GetCurrentTree();
      }
		}

    /// <summary>
    /// Returns the nodes to show for the current mode and level, with current set to the one to
    /// highlight, or null when none fits.
    /// </summary>
    public static List<Node> GetCurrentItems(out Node current) {

      current = null;
      if (Level == ELevel.Unknow) {
        RestoreState3();
      }

      ChannelTree _CurrentTree = ChannelList._m.GetCurrentTree();

			// Current is kept only if the remembered node appears in the flattened all-channels
			// list.
			if (__RequestMode == ERequestMode.AllChannels) {
				List<Node> result = GetAllChannelList();
				if (_CurrentNode != null) {
					if (result.IndexOf(_CurrentNode) >= 0) {
						current = _CurrentNode;
					}
				}
				return result;
      // Search почти не работает, т.к. гуи вызывает свою фильтрацию, и фактически в Level нет ERequestMode.Search
      } else if (__RequestMode == ERequestMode.Search) {
				List<Node> list = new List<Node>();

				// At root, a fresh tree is built by merging, from every non-favorites tree, the
				// matches for the lower-cased text. At other levels only the current tree is
				// scanned. Only channel nodes are kept, sorted by number for numeric search, and
				// the first one is highlighted.
				if (Level == ELevel.Root) {
					_CurrentTree = new ChannelTree();
					foreach (ChannelTree tree in ChannelList._m.GetTreesList()) {
						if (!(tree is FavoritesTreeView)) {
							Node found = null;
							_CurrentTree.CopyFromForGlobal(tree, _SearchText == null ? null : _SearchText.ToLower(), ref found);
						}
					}
				}

				if (_CurrentTree != null) {
					foreach (Node node in _CurrentTree) {
						if (node.Type == Node.EType.Channel) {
							list.Add(node);
						}
					}
				}

        if (_SearchNumber)
          list.Sort(SortByNumber);

        current = (list.Count > 0 ? list[0] : null);
        return list;
			}

			switch (Level) {
				case ELevel.Root:
					List<Node> list_ = new List<Node>();
          // In EPG mode only trees that pass DetectEpgListHelper are listed. If the current tree
          // is filtered out, the first listed tree is highlighted instead.
          DetectEpgListHelper detector = bEpgMode ? new DetectEpgListHelper() : null;
          current = ChannelList._m.GetCurrentTree();
					foreach (ChannelTree tree in ChannelList._m.GetTreesList()) {
            if (detector == null || detector.TestChannelTree(tree)) {
				  		list_.Add(tree);
            }
            else {
              if (current == tree)
                current = null;
            }
				  }
          if (current == null && list_.Count > 0)
            current = list_[0];
          return list_;
				case ELevel.List:
					if (_CurrentTree != null) {
						current = _CurrentNode;
						return _CurrentTree.Nodes;
					}
					break;
				// With no node chosen yet, this picks the playing channel's node in the current
				// tree, or else the tree's first node, and keeps it as _CurrentNode. The returned
				// list is the folder's children.
				case ELevel.Folder:
					if (_CurrentTree != null && _CurrentTree.Nodes.Count > 0) {
						if (_CurrentNode == null) {
							Node node = _CurrentTree.FindChannel(Engines.Main.GetCurrentChannel());
							if (node == null)
								node = _CurrentTree.Nodes[0];
							_CurrentNode = node;
						}
						current = _CurrentNode;
						return _CurrentFolder.Nodes;
					}
					break;
			}
			// A missing or empty tree yields an empty list.
			return new List<Node>();
		}

		/// <summary>
		/// Flattens the current tree one level: top-level folders contribute their direct children
		/// and other nodes are added as they are. The result is then sorted with the tree's own
		/// comparer. Folders nested deeper stay as folder nodes.
		/// </summary>
		public static List<Node> GetAllChannelList() {
      ChannelTree tree = ChannelList._m.GetCurrentTree();
      List<Node> result = new List<Node>();
      if (tree != null) {
        foreach (Node node in tree.Nodes) {
          if (node.Type == Node.EType.Folder)
            result.AddRange(node.Nodes);
          else
            result.Add(node);
        }
        result.Sort(tree.Compare);
      }
      return result;
    }

		// Возвращает список всех выше лежащих узлов (папок) для заданного
		public static List<Node> GetCurrentForChannelItems(Node selected_node, out Node current) {
      // For null or a record node, returns every tree and highlights the current tree (for null)
      // or the node itself. Otherwise it returns the node's ParentNodes and highlights the node.
      current = null;
      List<Node> result = new List<Node>();
			if (selected_node == null || selected_node.Type == Node.EType.Record) {
        current = (selected_node == null ? ChannelList._m.GetCurrentTree() : selected_node);
				foreach (ChannelTree tree in ChannelList._m.GetTreesList()) {
					result.Add(tree);
				}
			} else {
        current = selected_node;
				result.AddRange(selected_node.ParentNodes);
			}
			return result;
		}

		/// <summary>
		/// Places the node at List level with no folder. It raises no event and does not update the
		/// remote-control position.
		/// </summary>
		public static void SetListForEmptyRoot(Node list) {
			_CurrentNode = list;
			Level = ELevel.List;
			_CurrentFolder = null;
		}

		/// <summary>
		/// Makes node current and moves level and folder to match, then stores the position and
		/// raises selection events. It returns false, changing nothing, for null, or for the
		/// current node unless force is set. forceSameFolder makes the events report an unchanged
		/// folder.
		/// </summary>
		public static bool Set(Node node, bool force, bool forceSameFolder = false) {

      if (node == null || (node == _CurrentNode && !force))
        return false;

      // During a search, a channel node is replaced by the same channel found in a tree from
      // GetTreesList, with the current tree moved to the front so it is searched first.
      if (__RequestMode == ERequestMode.Search) {
        // почиму то появилась обработка очистки.
        if (RESET_SEARCH_EVERY_SET_CHANNEL) {
          _SearchText = null; /* если не null то начнется каша */
          _SearchStrictNode = null;
					DoOnStopSearchMode(false);
				}

			  if (node != null && node.Type == Node.EType.Channel) {
          ChannelTree cur = ChannelList._m.GetCurrentTree();
          List<ChannelTree> trees = ChannelList._m.GetTreesList();
          int index = (cur == null) ? -1 : trees.IndexOf(cur);
          if (index > 0) {
            trees.RemoveAt(index);
            trees.Insert(0, cur);
          }
          foreach (var tree in trees) {
            Node found = tree.FindChannel(node.Channel);
            if (found != null) {
							node = found;
							break;
						}
					}
				}
			}

      Node oldCurrentFolder = _CurrentFolder;
      // Level and folder are recomputed only with numbers-only input or no remaining search text.
      // A channel picked while a name search is still typed only updates _CurrentNode.
      bool resetState = RESET_SEARCH_EVERY_SET_CHANNEL || String.IsNullOrEmpty(_SearchText);

			if (resetState) {
        // A node with no parent tree leaves level, folder and current node as they were, though
        // the position is stored again and events still fire.
        ChannelTree parent = node.ParentChannelTree;
        if (parent != null) {
          if (parent.m_Parameters != null) {
            String parentFileName = parent.m_Parameters.m_FileName;
            ChannelTree currentTree = ChannelList._m.GetCurrentTree();
            // The adapter switches trees only when the parent is a different tree with a different
            // file name; trees sharing a file name count as one list.
            if (parent != currentTree) {
              bool sameState = false;
              if (currentTree != null && currentTree.m_Parameters != null && parent != null && parent.m_Parameters != null) {
                sameState = (currentTree.m_Parameters.m_FileName == parent.m_Parameters.m_FileName);
              }
              if (!sameState) {
                ((UiChannelList)ChannelList._m).GetUITreeControl().ApplyNewChannelTree(parent);
              }
            }
          }
          // A record node stays at Root with no folder and ends any search. Any other node takes
          // its parent as folder, at List level when that parent is a record node and at Folder
          // level otherwise.
          Level = ELevel.Root;
          _CurrentNode = node;
          _CurrentFolder = null;
          if (node.Type != Node.EType.Record) {
            _CurrentFolder = node.Parent;
            Level = ELevel.List;
            if (node.Parent.Type != Node.EType.Record) {
              Level = ELevel.Folder;
            }
          } else {
            BackToNormalRequestMode();
          }
        }
      } else {
        _CurrentNode = node;
        if (String.IsNullOrEmpty(_SearchText)) {
          if (node.Type != Node.EType.Record) {
            _CurrentFolder = node.Parent;
            Level = ELevel.List;
            if (node.Parent.Type != Node.EType.Record) {
              Level = ELevel.Folder;
            }
          } else {
            BackToNormalRequestMode();
          }
        }
      }

      // the remote's channel up/down go on from the node chosen
      RemoteControlPosition.SetNode(_CurrentNode, IsAllChannels);
      // Compares the folder before and after. Moving between two channels of one folder reports
      // true.
      DoSelectedChannelChanged(oldCurrentFolder == _CurrentFolder || forceSameFolder);
      return true;
		}

		private static void BackToNormalRequestMode() {
			if (__RequestMode == ERequestMode.Search) {
				SetRequestMode(ERequestMode.Normal);
			}
		}

    /// <summary>
    /// True when at least two trees can be shown at root, unless customization hides the list
    /// outright. In EPG mode only trees passing DetectEpgListHelper count, but the current tree
    /// counts anyway once the level is below Root.
    /// </summary>
    private static bool IsPossibleListOfTree() {

      if (Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.ListOfTrees)) return false;


      DetectEpgListHelper detector = bEpgMode ? new DetectEpgListHelper() : null;

      List<ChannelTree> trees = ChannelList._m.GetTreesList();
      int iCount = 0;
      ChannelTree current = (Level <= ELevel.Root ? null : ChannelList._m.GetCurrentTree());
      foreach (ChannelTree tree in trees)
        if (!(detector != null && !detector.TestChannelTree(tree)) || current == tree) {
          iCount++;
          if (iCount > 1) return true;
        }
      return false;
    }

		/// <summary>
		/// Reports whether DoRoot would succeed, without changing state.
		/// </summary>
		public static bool CheckDoRoot() {
      if (!IsPossibleListOfTree()) return false;
			return true;
		}

		/// <summary>
		/// Goes up to the tree list, highlighting the folder being left, and reports a folder
		/// change.
		/// </summary>
		public static bool DoRoot() {
      if (!IsPossibleListOfTree()) return false;

      _CurrentNode = _CurrentFolder;
      _CurrentFolder = null;
      Level = ELevel.Root;

      DoSelectedChannelChanged(false);

      return true;
    }

    /// <summary>
    /// Mirrors DoBack without changing state. All-channels mode and folder level can always go
    /// back, list level only when the root can be shown, and root never.
    /// </summary>
    public static bool CheckBack() {
			if (__RequestMode == ERequestMode.AllChannels) {
				return true;
			}

			switch (Level) {
				case ELevel.Root:
					return false;
				case ELevel.List:
					return CheckDoRoot();
				case ELevel.Folder:
					return true;
			}
			return false;
		}

    /// <summary>
    /// Any exception during a step is caught and reported as false.
    /// </summary>
    public static bool DoBack() {
      try {
				// Leaving all-channels mode returns to List level in the current node's tree, with
				// that tree's first node selected.
				if (__RequestMode == ERequestMode.AllChannels) {
					SetRequestMode(ERequestMode.Normal);

					_CurrentFolder = _CurrentNode.ParentChannelTree;
					_CurrentNode = _CurrentFolder.Nodes[0];
					Level = ELevel.List;
					DoSelectedChannelChanged(false);
					return true;
				}

				switch (Level) {
					case ELevel.Root:
						return false;
					case ELevel.List:
						return DoRoot();
					case ELevel.Folder:
						// Steps up one level: the folder being left becomes the current node and
						// its parent becomes the new folder.
						_CurrentNode = _CurrentFolder;
						_CurrentFolder = _CurrentFolder.Parent;
						Level = ELevel.List;
            DoSelectedChannelChanged(false);
						return true;
				}
      } catch {
      }

      return false;
    }
  }

  /// <summary>
  /// Реализует элемент UI для восприятия универсального интерфейса
  /// </summary>
  public class UiChannelTreeApi : IUIChannelTree {
    
		String m_Mask;
    private ChannelTree m_SourceTree = null;
    /// <summary>
    /// Nesting depth of BeginUpdate. EndUpdate rebuilds only when the depth returns to zero, and
    /// extra EndUpdate calls at zero are ignored.
    /// </summary>
    private int m_BeginUpdateCounter = 0;    
    /// <summary>
    /// While a mask is applied, holds the unfiltered tree the filtered m_SourceTree was copied
    /// from; null means no mask is active.
    /// </summary>
    private ChannelTree m_OrigenalSourceTree = null;
    private object m_StateBeforeMask = null;
    public UiChannelTreeApi() {
      
    }

    /// <summary>
    /// Applying the current tree again does nothing. Otherwise the outgoing tree's m_SavedState
    /// takes the result of SaveState, and the incoming tree's saved state is restored and then
    /// cleared.
    /// </summary>
    public void ApplyNewChannelTree(ChannelTree tree) {

      if (m_SourceTree == tree)
        return;

      if (m_SourceTree != null) {
        m_SourceTree.m_SavedState = SaveState();
      } 

      m_SourceTree = tree;
      TotalRecreate();

      if (m_SourceTree != null) {
        if (m_SourceTree.m_SavedState != null) {
          RestoreState(m_SourceTree.m_SavedState);
          m_SourceTree.m_SavedState = null;
        }
      }
    }

		/// <summary>
		/// Resolves the playing channel by its ID through ChannelList._m and finds its node in
		/// m_SourceTree.
		/// </summary>
		public void SelectCurrentChannel() { 

      Channel ch = Engines.Main.GetCurrentChannel();
      if (ch != null) {
        // Во первых нам нужен актуальный канал m_CurrentInList
        // На него мы установим тот же селектор что и для ch
				ch = ChannelList._m.FindChannel(ch.m_ID);
        if (ch != null) {
          Node node = m_SourceTree.FindChannel(ch);
          if (node != null) {
          }
        }
      }
   
    }

		public void BeginUpdate() { m_BeginUpdateCounter++;  }
    public void EndUpdate() { 
      if (m_BeginUpdateCounter > 0) {
        m_BeginUpdateCounter--;
        if (m_BeginUpdateCounter == 0)
          TotalRecreate();
      }
    }

    public Object SaveState() { return null; }

    public void RestoreState(Object state) { }

	  public void TotalRecreate() { }
			

    public void RefreshDataInNodes(Node node) { // for optimization
		}


		public void Expand(Node node) { }
    
    public ChannelTree GetSourceTree() { return m_SourceTree;}

    public void SelectNode(Node node) { }

    public Node GetSelectedNode() { return null; }
	
		public void SelectNodes(List<Node> selected_list) { }
	
		public List<Node> GetSelectedNodes() {
			List<Node> selected_list = new List<Node>();
			return selected_list;
		}

    /// <summary>
    /// An empty mask restores the original tree and saved state if a mask was active. A non-empty
    /// mask first saves state and swaps in a new empty tree that shares the original's parameters,
    /// and refills it only when the text changes. Numeric search passes the mask converted by
    /// MyStrings.SafeToInt with no text; name search passes 0 and the text.
    /// </summary>
    public void UpdateMask(String s, bool onlyNum, ref Node strictNode) {
      if (string.IsNullOrEmpty(s)) {
        if (m_OrigenalSourceTree != null) {
          // Resetting to "" makes the next non-empty mask always differ, so a fresh copy is filled
          // even when the text equals the previous one.
          m_Mask = "";
          m_SourceTree = m_OrigenalSourceTree;
          m_OrigenalSourceTree = null;
          TotalRecreate();
          if (m_StateBeforeMask != null) {
            RestoreState(m_StateBeforeMask);
            m_StateBeforeMask = null;
          }
        }
      } else {
        if (m_OrigenalSourceTree == null) {
          m_StateBeforeMask = SaveState();
          m_OrigenalSourceTree = m_SourceTree;
          m_SourceTree = new ChannelTree();
          m_SourceTree.m_Parameters = m_OrigenalSourceTree.m_Parameters;
        }
        if (m_Mask != s) {
          m_Mask = s;
          m_SourceTree.CopyFrom(m_OrigenalSourceTree, onlyNum ? MyStrings.SafeToInt(m_Mask) : 0, onlyNum ? null : m_Mask, ref strictNode);
          //! Символы, поиск по номеру и поиск по имени
          TotalRecreate();
          //! Инициация переменных (нужно, если дерево было видно).
          SelectCurrentChannel();
        }
      }
    }
  } // class UiChannelTreeApi
} // namespace CPC.UI.UIChList
