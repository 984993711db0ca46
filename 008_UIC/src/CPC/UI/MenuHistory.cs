/*
 * Keeps a static back-navigation stack of left-panel and video-panel states. PushCurrentSate
 * either overwrites the first stacked entry that IsSame considers equivalent or appends a new one,
 * so returning to an earlier screen updates that entry in place instead of growing the stack.
 * PopPrevState discards the top entry and hands back the one beneath it, also removing it. With
 * fewer than two entries it empties the stack and falls back to Item.Root, which picks playback,
 * the channel list or the main menu as the starting screen. Push, pop, clear and manual channel
 * stop all lock the list; the channel-opened flag is set on push during playback and reset on
 * manual stop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tools;
using UIC.PopupDialogs;
using UIC.LeftMenuPages;
using ProgDvbCommon;

namespace CPC.UI
{
    public class MenuHistory
    {
        /// <summary>
        /// One remembered screen: the left panel mode, its init parameters (may be null when
        /// pushed) and the video panel mode.
        /// </summary>
        public class Item
        {
            public ELeftPanelMode MenuPanelMode;
            public MenuPanelInitParams MenuPanelInitParams;
            public EVideoPanelMode VideoPanelMode;

            /// <summary>
            /// True only when customization hides the main menu on first start in favour of the
            /// channel list, and there is at least one channel and at least one tree.
            /// </summary>
            public static bool IsChannelListInRoot()
            {
                if(!CPC.Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.ChannelListOnFirstStartInPlaceOfMainMenu))
                    return false;

                return ChList.ChannelList._m.GetChannelsCount() > 0 && ChList.ChannelList._m.GetTreesList().Count > 0;
            }

            /// <summary>
            /// Playback counts as the root screen unless the video panel is in one of the narrow
            /// modes (RadioOnRight, RadioOnTop2, Video2), or no main activity API is available.
            /// </summary>
            private static bool IsChannelPlaybackIsRoot()
            {
                if (!CpcApi.UICOwner.PlaybackUI_IsPlayback())
                    return false;
                IUIMainApi ma = CpcApi.UICOwner.GetMainActivityApi();
                if (ma != null)
                {
                    EVideoPanelMode mode = ma.IUIMainApi_VideoPanel_GetMode();
                    return mode != EVideoPanelMode.RadioOnRight
                        && mode != EVideoPanelMode.RadioOnTop2
                        && mode != EVideoPanelMode.Video2;
                }
                return false;
            }


            /// <summary>
            /// Priority order: active full playback first, then the channel list, then the main
            /// menu. Video mode stays NoChange except in the playback case, where the last playback
            /// panel mode is restored and the left panel is hidden.
            /// </summary>
            public static Item Root()
            {
                Item item = new Item();
                item.VideoPanelMode = EVideoPanelMode.NoChange;
                if (IsChannelPlaybackIsRoot())
                {
                    item.MenuPanelInitParams = new MenuPanelInitParams();
                    item.VideoPanelMode      = CpcApi.UICOwner.PlaybackUI_LastPanelMode();
                    item.MenuPanelMode       = ELeftPanelMode.None;
                    return item;
                }

                if (IsChannelListInRoot())
                {
                    item.MenuPanelInitParams = new MenuPanelInitParams();
                    item.MenuPanelMode = ELeftPanelMode.ChannelList_TvRadio;
                    return item;
                }

                item.MenuPanelInitParams = new MenuPanelInitParams(EMenuMode.MainMenu);
                item.MenuPanelMode = ELeftPanelMode.Menu;
                return item;
            }

            /// <summary>
            /// Uses the same channel-list rule as Root but ignores playback, so a playback root
            /// item (MenuPanelMode None) is never reported as root here.
            /// </summary>
            public bool IsRoot()
            {
                if (IsChannelListInRoot())
                {
                     return MenuPanelMode == ELeftPanelMode.ChannelList_TvRadio;
                }

                return MenuPanelMode == ELeftPanelMode.Menu && MenuPanelInitParams.MenuMode == EMenuMode.MainMenu;
            }
        }

        /// <summary>
        /// Set when a new state is appended while any playback is running; Clear does not reset it,
        /// only OnManualChannelStop does.
        /// </summary>
        static bool _IsChannelOpened;
        public static bool IsChannelOpenedMode
        {
            get { return _IsChannelOpened; }
        }

        /// <summary>
        /// The first element is the oldest state and the last element is the current screen;
        /// callers lock on the list itself.
        /// </summary>
        static List<Item> _Stack = new List<Item>();

        /// <summary>
        /// True if any stacked entry shows one of the four channel-list panels (EPG, history,
        /// TV/radio, undelete).
        /// </summary>
        public static bool IsChannelListInStack()
        {
            foreach (Item h in _Stack)
            {
                if (h.MenuPanelMode == ELeftPanelMode.ChannelList_EPG
                    || h.MenuPanelMode == ELeftPanelMode.ChannelList_History
                    || h.MenuPanelMode == ELeftPanelMode.ChannelList_TvRadio
                    || h.MenuPanelMode == ELeftPanelMode.ChannelList_Undelete
                )
                    return true;
            }
          
            return false;
        }


        /// <summary>
        /// Folds the three narrow video layouts into Video2 so IsSame treats them as one layout;
        /// any other mode passes through unchanged.
        /// </summary>
        static EVideoPanelMode NarrowVideoPanel(EVideoPanelMode vp)
        {
            switch (vp)
            {
                case EVideoPanelMode.Video2:
                case EVideoPanelMode.RadioOnRight:
                case EVideoPanelMode.RadioOnTop2:
                    return EVideoPanelMode.Video2;
            }
            return vp;
        }

        /// <summary>
        /// Decides whether stacked entry l stands for the same screen as the incoming state. A
        /// menu-mode gate comes first, followed by three tiers tried in turn.
        /// </summary>
        static bool IsSame(Item l, ELeftPanelMode mpm, EVideoPanelMode vp, MenuPanelInitParams imps)
        {
            // Menu modes must match, with null params counting as EMenuMode.None, unless either
            // side has no left panel.
            bool sameMenuMode = (l.MenuPanelInitParams != null ? l.MenuPanelInitParams.MenuMode : EMenuMode.None) == (imps != null ? imps.MenuMode : EMenuMode.None)
                               || LeftPanelMode.IsNone(mpm)
                              || LeftPanelMode.IsNone(l.MenuPanelMode);


            if (!sameMenuMode)
                return false;

            // First tier: the same narrowed video layout, an incoming mode other than NoneExt, and
            // equal left panels or either side empty.
            bool same = NarrowVideoPanel(l.VideoPanelMode) == NarrowVideoPanel(vp)
                && (vp != EVideoPanelMode.NoneExt)
                && (l.MenuPanelMode == mpm || LeftPanelMode.IsNone(l.MenuPanelMode) || LeftPanelMode.IsNone(mpm));

            if (same)
            {
                // For EPG grids, an entry with a visible left panel and one without are kept apart
                // even though the empty-panel wildcard matched them. Example: stored None against
                // incoming Menu with EPG_GridTV becomes false.
                if ((vp == EVideoPanelMode.EPG_GridNormal || vp == EVideoPanelMode.EPG_GridTV) )
                {
                    same = LeftPanelMode.IsNone(l.MenuPanelMode) == LeftPanelMode.IsNone(mpm);
                }
                  
            }

            if (!same)
            {
                // Second tier: an identical non-empty left panel, plus either the narrowed layouts
                // match, the stored layout is NoneExt or the incoming layout is NoneExt.
                same = (l.MenuPanelMode == mpm && !LeftPanelMode.IsNone(mpm) && 
                       (!(NarrowVideoPanel(l.VideoPanelMode) != NarrowVideoPanel(vp) && l.VideoPanelMode != EVideoPanelMode.NoneExt) || vp == EVideoPanelMode.NoneExt));
                if (!same)
                {
                    // Third tier: any narrow incoming layout matches a stored TV/radio, history or
                    // undelete channel list, whatever the stored video mode.
                    same = NarrowVideoPanel(vp) == EVideoPanelMode.Video2 && (l.MenuPanelMode == ELeftPanelMode.ChannelList_TvRadio
                                || l.MenuPanelMode == ELeftPanelMode.ChannelList_History || l.MenuPanelMode == ELeftPanelMode.ChannelList_Undelete);
                }
            }
     
            return same;
        }
        /// <summary>
        /// Only the first match counting from the oldest entry is overwritten, and entries above it
        /// stay. The top of the stack is therefore not necessarily the state just pushed.
        /// </summary>
        public static void PushCurrentSate(ELeftPanelMode mpm, EVideoPanelMode vp, MenuPanelInitParams imps)
        {
            lock (_Stack)
            {
                // A state with neither a left panel nor a video panel other than NoneExt is not
                // recorded.
                if(vp ==  EVideoPanelMode.NoneExt && LeftPanelMode.IsNone(mpm))
                    return;


                if (_Stack.Count > 0)
                {
                    int index = -1;
                    for (int i = 0; i < _Stack.Count; i++)
                    {
                        if (IsSame(_Stack[i], mpm, vp, imps))
                        {
                            index = i;
                            break;
                        }
                    }
                    // Overwrites the match in place without moving it, which keeps duplicates out
                    // but does not reorder the stack.
                    if (index >= 0)
                    {
                        Item it = _Stack[index];
                        it.VideoPanelMode = vp;
                        it.MenuPanelMode = mpm;
                        it.MenuPanelInitParams = imps;
                        return;
                    }

                }
                Item item = new Item();
                item.MenuPanelMode = mpm;
                item.MenuPanelInitParams = imps;
                item.VideoPanelMode = vp;
                // The flag is only raised when a new entry is appended, not when an existing one
                // is updated.
                if (Engines.Main.IsAnyPlayback())
                    _IsChannelOpened = true;

                _Stack.Add(item);
            }
        }

        /// <summary>
        /// Logs each entry from oldest to newest as video mode, left panel mode and menu mode;
        /// isPop only changes the header text.
        /// </summary>
        static void PrintStack(bool isPop)
        {
            UILog.Log("");
            UILog.Log("---------------------------" + (isPop ? "POP" : "push"));

            foreach (Item i in _Stack)
            {
                string s = string.Format("{0} - {1} - {2}", i.VideoPanelMode, i.MenuPanelMode,i.MenuPanelInitParams == null ? EMenuMode.None : i.MenuPanelInitParams.MenuMode);
                UILog.Log(s);
            }
            UILog.Log("****************************");
        }


        public static void Clear()
        {
            lock (_Stack)
            {
                _Stack.Clear();
            }
        }

        /// <summary>
        /// Treats the last element as the screen being left and removes it, then removes and
        /// returns the one below. Pushing the returned state again when it is shown puts it back on
        /// top. Example: [A, B, C] returns B and leaves [A].
        /// </summary>
        public static Item PopPrevState()
        {
            lock (_Stack)
            {
                // With zero or one entry there is nothing to go back to, so the stack is emptied
                // and a fresh root item is built.
                if (_Stack.Count < 2)
                {
                    _Stack.Clear();
                   
                    return  Item.Root();
                }

                _Stack.RemoveAt(_Stack.Count - 1);

                Item item = _Stack[_Stack.Count - 1];

                _Stack.RemoveAt(_Stack.Count - 1);
                return item;
            }
        }

        /// <summary>
        /// Forgets all history and resets the channel-opened flag.
        /// </summary>
        public static void OnManualChannelStop()
        {
            lock (_Stack)
            {
                _Stack.Clear();
                _IsChannelOpened = false;
            }
        }
    }
}
