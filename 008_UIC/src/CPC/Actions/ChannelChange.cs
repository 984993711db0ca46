/*
 * Channel navigation and window actions: next and previous channel, return to the last channel,
 * favorite toggling, page-key bindings and fullscreen. ChannelPlus.GetCurrentNode, which
 * ChannelMinus also uses, resolves the remote-control position to a node in the channel list's
 * source tree. The step actions then walk the current node's siblings, or the flat all-channels
 * list, until they reach a channel or transponder node. They apply that node to the list state and
 * to FastSetChannelFilter. When no such node is found, the owner's error beep sounds.
 */
using System;
using System.Collections.Generic;
using System.Text;

using ChList;
using ProgDvbCommon;
using CPC.Engines;
using CPC.UI;
using CPC.Actions;
using CPC.UI.MenuPanels;
using ProgDvbCommon.Actions;
using UIChList = CPC.UI.UIChList;

namespace CPC.Actions
{
    class ChannelPlus : BaseAction
    {
        public ChannelPlus()
        {
            _BindKey_User = MyKeycode.ChannelPlus;			
            _RcKey ="CH+";
        }

        public override string GetCaption() { return Loc.GetString("Action_ChannelUp"); }

        public override EAction GetID() { return EAction.ChannelPlus; }

        public override EActionType GetActionType()
        {
            return EActionType.ChannelAction;
        }
		public override string GetECommandString()
        {
            return "ChPlus";
        }

        /// <summary>
        /// Returns null when there is no UI tree, no source tree or no position, or when the
        /// position is an event; tree may be left null in these cases. For a channel it prefers the
        /// matching node in the source tree and falls back to the position node when there is no
        /// match. Other node types are returned as they are.
        /// </summary>
        internal static Node GetCurrentNode(out ChannelTree tree)
        {
            tree = null;
            IUIChannelTree t = ChannelList._m.m_UiChannelTree;
            if (t == null) return null;
            tree = t.GetSourceTree();
            if (tree == null) return null;
            bool fav = false;
            Node curNode = RemoteControlPosition.GetNode(out fav);
            if (curNode == null) return null;
            if (curNode.Type == Node.EType.Event) return null;
            if (curNode.Type == Node.EType.Channel)
            {
                Node fnode = tree.FindChannel(curNode.Channel);
                if (fnode != null) return fnode;
            }
            return curNode;
        }

        /// <summary>
        /// Nothing happens, not even a beep, when GetCurrentNode returns null.
        /// </summary>
        public override void Execute(string prm)
        {
            ChannelTree tree;
            Node nd = GetCurrentNode(out tree);
            if (nd == null) return;

            List<Node> l = nd.Parent.Nodes;
            // In all-channels mode the flat list replaces the parent's children as the list to
            // step through.
            if (UIChList.State.IsAllChannels)
            {
                l = UIChList.State.GetAllChannelList();
            }

            // A node that is not in the list gives -1 and goes straight to the beep. An empty list
            // also gives -1, so the modulo below never sees a zero count.
            int ii = l.IndexOf(nd);
            if (ii >= 0)
            {
                ii++;
                int cnt = l.Count;
                // Cyclic moving checks every entry once, wrapping with the modulo; otherwise only
                // the entries after the current one are checked. Example with 5 entries and the
                // current at index 3: ii is 4, non-cyclic checks index 4 only, and cyclic checks
                // 4, 0, 1, 2, 3. With the current at index 4, non-cyclic gives a moveLen of 0 and
                // a beep.
                int moveLen = UIOptions.bCyclicMoving ? l.Count : cnt - ii;
                while (moveLen > 0)
                {
                    nd = l[ii % cnt];
                    // Only channel and transponder nodes are selectable; any other node type is
                    // skipped and the walk continues.
                    if (nd.Type == Node.EType.Channel || nd.Type == Node.EType.Transponder)
                    {
                        SetChannelParams p = new SetChannelParams(nd, false);
						UIChList.State.Set(nd, false, false);
                        FastSetChannelFilter._m.SetCurrentChannel(p);
						return;						
                    }
                    ii++;
                    moveLen--;
                }
            }
            CpcApi.Owner.Beep_Error();
        }

        /// <summary>
        /// Unlike GetCurrentNode, this starts from the channel list's own current node rather than
        /// the remote-control position.
        /// </summary>
        public static Node GetCurrentNodeInList2()
        {
            Node c = UIChList.State.CurrentNode;
            if (c == null) return null;
            if (c.Type == Node.EType.Event)
            {
                // Searches the source tree of the channel list for the playing channel.
                IUIChannelTree t = ChannelList._m.m_UiChannelTree;
                ChannelTree tr = (t != null) ? t.GetSourceTree() : null;
                if (tr == null) return null;
                BaseTypes.Channel chan = Engines.Main.GetCurrentChannel();
                return tr.FindChannel(chan);
            }
            else
            {
                if (c != null)
                {
                    // A node that is no longer among its parent's children is replaced by the node
                    // ChannelList maps it to. A node still present is returned unchanged.
                    int ind = c.Parent.Nodes.IndexOf(c);
                    if (ind < 0)
                    {
                        c = ChannelList._m.FindNewNodeForOld(c);
                    }
                }
                return c;
            }
        }
    }

    class ChannelMinus : BaseAction
    {
        public ChannelMinus()
        {
            _BindKey_User = MyKeycode.ChannelMinus;			
            _RcKey = "CH-";
        }

        public override string GetCaption() { return Loc.GetString("Action_ChannelDown"); }

        public override EAction GetID() { return EAction.ChannelMinus; }
        public override EActionType GetActionType()
        {
            return EActionType.ChannelAction;
        }
		public override string GetECommandString()
        {
            return "ChMinus";
        }

        public override void Execute(string prm)
        {
            ChannelTree tree;
            Node nd = ChannelPlus.GetCurrentNode(out tree);
            if (nd == null) return;
            List<Node> l = nd.Parent.Nodes;
            if (UIChList.State.IsAllChannels)
            {
                l = UIChList.State.GetAllChannelList();
            }

            // The empty list is caught here, before the modulo; ChannelPlus relies on IndexOf
            // returning -1 instead.
            int cnt = l.Count;
            if (cnt == 0)
            {
                CpcApi.Owner.Beep_Error();
                return;
            }
            int ii = l.IndexOf(nd);
            // Non-cyclic moveLen is the number of entries before the current one. A node not in
            // the list gives -1, so no loop runs and it beeps; in cyclic mode the walk instead
            // starts from the last entry. Example with 5 entries and the current at 1: non-cyclic
            // checks index 0 only, and cyclic checks 0, 4, 3, 2, 1.
            int moveLen = UIOptions.bCyclicMoving ? l.Count : ii;
            if (ii >= 0) ii--; else ii = -1;
            while (moveLen > 0)
            {
                // Negative indices are raised by whole list lengths, because C# % keeps the
                // dividend's sign and would otherwise yield a negative index.
                int iii = ii;
                while (iii < 0) iii += cnt;
                nd = l[iii % cnt];
                if (nd.Type == Node.EType.Channel || nd.Type == Node.EType.Transponder)
                {
                    SetChannelParams p = new SetChannelParams(nd, false);
					UIChList.State.Set(nd, false, false);
                    FastSetChannelFilter._m.SetCurrentChannel(p);
					return;
                }
                ii--;
                moveLen--;
            }

            CpcApi.Owner.Beep_Error();
        }
    }
    public class LastChannel : BaseAction
    {
        public LastChannel()
        {
            _BindKey_User = MyKeycode.LastChannel;			
            _RcKey = "Last channel";
        }

        public override string GetCaption() { return Loc.GetString("Action_LastChannel"); }

        public override EAction GetID() { return EAction.LastChannel; }
        public override EActionType GetActionType()
        {
            return EActionType.ChannelAction;
        }
		public override string GetECommandString()
        {
            return "LastChannel";
        }

        public override void Execute(string prm)
        {
            // The returned text is logged, and its content decides the outcome: any '!' in it is
            // treated as failure and beeps.
            string s = ChannelsHistory._m.DoLastChannel();
            UILog.Log("DoLastChannel: " + s);
            if (s.IndexOf('!') >= 0)
            {
                CpcApi.Owner.Beep_Error();
            }
        }
        /// <summary>
        /// Returns to the last video panel mode, with the main menu beside Video2 and no menu
        /// otherwise.
        /// </summary>
        public static void BackToChannelClick()
        {
            EVideoPanelMode curVP = CpcApi.UICOwner.PlaybackUI_LastPanelMode();
            CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode((curVP == EVideoPanelMode.Video2) ?
                ELeftPanelMode.Menu : ELeftPanelMode.None, curVP, new MenuPanelInitParams(EMenuMode.MainMenu));
        }		
    }

    public class FavoriteStateSwitch : BaseAction
    {
        public FavoriteStateSwitch()
        {
            _RcKey = "Favorites";
        }

        public override string GetCaption() { return Loc.GetString("Favorite"); }

        public override EAction GetID() { return EAction.FavoriteStateSwitch; }

        public override EActionType GetActionType()
        {
            return EActionType.ChannelAction;
        }
        public override string GetECommandString()
        {
            return "ToggleFavorite";
        }
        public override void Execute(string prm)
        {
            // Toggles the bit selected in ChListOptions. When the toggle happens outside a channel
            // list panel, it then shows the EPG or TV channel list.
            SwitchFavoriteState(true, ChListOptions._m.m_CurrentFavoriteBitIndex);
        }

        /// <summary>
        /// A missing or non-channel node falls back to the node of the playing channel. Returns
        /// false when neither exists.
        /// </summary>
        public static bool SwitchFavoriteState(Node node, int bit_index)
        {
            if (node == null || node.Type != Node.EType.Channel)
            {
				BaseTypes.Channel chan = Engines.Main.GetCurrentChannel();
				if (chan == null) return false;
				node = ProgDvbCommon.Functions.FindChannelNodeByChannel(chan);
				if (node == null) return false;
            }
            // Flips one bit. With bit_index 2 and Favorites 0b0101 the bit is set, so SetFavorites
            // receives false and clears it. bit_index must be 0 to 31 because the mask is an int
            // shift.
            node.Channel.SetFavorites(bit_index, ((node.Channel.Favorites & (1 << bit_index)) == 0));
            // FavoritesTreeView is notified with a one-node list holding the changed channel.
            List<Node> nl = new List<Node>();
            nl.Add(node);
            ChList.FavoritesTreeView.stAfterChangeAttr(nl, bit_index);
            return true;
        }
        public static void SwitchFavoriteState(bool showChannelList, int bit_index)
        {
			IUIMainApi mf = CpcApi.UICOwner.GetMainActivityApi();
            ELeftPanelMode cur_mode = mf.IUIMainApi_GetMenuMode();

            // When a channel list panel is open, the toggle is sent to that panel as a command and
            // bit_index is not used here. A refused command beeps.
            if (cur_mode == ELeftPanelMode.ChannelList_TvRadio || cur_mode == ELeftPanelMode.ChannelList_EPG ||
                cur_mode == ELeftPanelMode.ChannelList_History)
            {
                if (!mf.IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.FavoritesSwitch))
                {
                    CpcApi.Owner.Beep_Error();
                }
            }
            else
            {
                if (!SwitchFavoriteState(UIChList.State.CurrentNode, bit_index))
                    CpcApi.Owner.Beep_Error();
                else
                {

                    if (showChannelList)
                    {
                        MenuPanelFunctions.ShowEpgOrTvChannelList();
                    }
                }
            }
        }
    }
    public class PageUp : BaseAction
    {
        /// <summary>
        /// Static copies of the bindings, read by MyKeycodes.Update to map keys to PageUp without
        /// an action instance. The SetBindUserKey override keeps them current; SimpleSetBindUserKey
        /// does not.
        /// </summary>
        public static MyKeycode StaticKeyUser;
        public static MyKeycode StaticKeyOS;
        public PageUp()
        {
            // Calls the override from the constructor, so the statics hold PageUp as the OS key as
            // soon as an instance exists.
            SetBindUserKey(MyKeycode.Unknown, MyKeycode.PageUp, "");
        }

        public override void SetBindUserKey(MyKeycode useKey, MyKeycode osKey, string rcKey)
        {
            StaticKeyOS = osKey;
            StaticKeyUser = useKey;
            base.SetBindUserKey(useKey, osKey, rcKey);
        }
        
        public override string GetCaption() { return Loc.GetString("Action_PageUp"); }

        public override EAction GetID() { return EAction.PageUp; }

        public override EActionType GetActionType()
        {
            return EActionType.SystemAction;
        }
		public override string GetECommandString()
        {
            return "Up10x";
        }

        public override void Execute(string prm)
        {
        }
    }
    public class PageDown : BaseAction
    {
        /// <summary>
        /// These mirror PageUp's statics and serve the PageDown mapping in MyKeycodes.Update.
        /// </summary>
        public static MyKeycode StaticKeyUser;
        public static MyKeycode StaticKeyOS;

        public PageDown()
        {
            SetBindUserKey(MyKeycode.Unknown, MyKeycode.PageDown, "");
        }
        public override void SetBindUserKey(MyKeycode useKey, MyKeycode osKey, string rcKey)
        {
            StaticKeyOS = osKey;
            StaticKeyUser = useKey;
            base.SetBindUserKey(useKey, osKey, rcKey);
        }

        public override string GetCaption() { return Loc.GetString("Action_PageDown"); }

        public override EAction GetID() { return EAction.PageDown; }

        public override EActionType GetActionType()
        {
            return EActionType.SystemAction;
        }
		public override string GetECommandString()
        {
            return "Down10x";
        }
        public override void Execute(string prm)
        {
        }
    }
    class MainAppWindowFullscreen : BaseAction
    {
        public MainAppWindowFullscreen()
        {
            // Bound to a left double click on the OS side and to F for the user.
            _BindKey_OS = MyKeycode.LeftDblClickButton;
            _BindKey_User = MyKeycode.F;
            _RcKey = "FullScreen";
			bGoodForNotPlayback = true;
			
        }

        public override string GetCaption() { return Loc.GetString("Action_Fullscreen"); }

        public override EAction GetID() { return EAction.AppWindowFullScreen; }

        public override EActionType GetActionType()
        {
            return EActionType.VisualOption;
        }
		public override string GetECommandString()
        {
            return "FullScreen";
        }
        public override void Execute(string prm)
        {
            // Reads the current fullscreen state and sets the opposite.
            UIC.UIManager.MainUIManager.AppMainWindow.IAppMainWindow_SetFullscreenMode(
            !UIC.UIManager.MainUIManager.AppMainWindow.IAppMainWindow_IsFullscreenMode());
        }
    }
}
