/*
 * Supplies the channel-list rows that are menu entries rather than channels, and handles them.
 * AddMenusToList and AddAllChannelMenu append nodes of type Pan whose MenuTag holds an EMenu
 * value. OnClick, IsMenuHaveDescription and GetDescription later cast that tag back to EMenu, so
 * the tag set when a node is created drives every later branch. GetHistoryNodeList builds the
 * channel rows for the history view that the History entry switches to. It does this by matching
 * each history entry to a node in the current channel tree.
 */
using System;
using CPC;
using CPC.Helpers;
using CPC.UI;
using System.Collections.Generic;
using UIC.PopupDialogs;
using ExchangeHub;

namespace UIC.MenuPanels
{
    public class ChListMenus
    {
        /// <summary>
        /// Appends History, Open URL and the manual link, in that order, each only when the active
        /// customization does not hide it. History also needs a non-empty history and the
        /// channel-history UI option. The last two entries are skipped while the channel list is in
        /// EPG mode. Nothing already in the list is touched.
        /// </summary>
        static public void AddMenusToList(List<ChList.Node> list)
            {
            bool bShowManualItem = true;
            if (  ! CPC.Customization.Manager.Current.IsHide( CPC.Customization.BaseCustom.EHideFlags.History ) )
            {
                if ( ProgDvbCommon.ChannelsHistory._m.GetHistorySize() > 0 && UIOptions.bChannelsHistory )
                {
                    list.Add(new ChList.Node(Loc.GetString("History"),
                                             ChList.Node.EType.Pan,
                                             EMenu.History));
                }
            }
            if (!CPC.UI.UIChList.State.bEpgMode)
            {
                if ( ! CPC.Customization.Manager.Current.IsHide( CPC.Customization.BaseCustom.EHideFlags.OpenURL ) )
                {
                    list.Add(new ChList.Node(Loc.GetString("OpenURL"),
                                             ChList.Node.EType.Pan, EMenu.OpenUrl));
                }
                if (bShowManualItem)
                {
                    if ( ! CPC.Customization.Manager.Current.IsHide( CPC.Customization.BaseCustom.EHideFlags.ChListManual_PAM ) )
                    {
                        // The caption is literal text rather than a localized string. OnClick maps
                        // EMenu.EmptyToolTip to opening the manual URL from StartUrls.
                        list.Add(new ChList.Node("www.manual.example/pam",
                                         ChList.Node.EType.Pan, EMenu.EmptyToolTip));

                    }
                }
            }
        }

        /// <summary>
        /// Appends a single All channels entry, with no customization flag or EPG-mode check.
        /// </summary>
        static public void AddAllChannelMenu(List<ChList.Node> list)
        {
            list.Add(new ChList.Node(Loc.GetString("All channels"),ChList.Node.EType.Pan, EMenu.AllChannels));
        }

        /// <summary>
        /// Non-Pan nodes are channels and are ignored here. For Pan nodes, MenuTag is cast to
        /// EMenu, and a value without a case does nothing.
        /// </summary>
        static public void OnClick(ChList.Node node)
        {
            if ( node.Type != ChList.Node.EType.Pan )
                return;
            var inn = (EMenu)node.MenuTag;
            switch ( inn )
            {
                case EMenu.OpenUrl:
                    UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.OpenURL, new UIC.PopupDialogs.DialogParams());
                    break;
                case EMenu.History:
                    // Switches the left panel to the history view, leaving the video panel as it
                    // is and passing no init parameters.
                    UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.ChannelList_History, CPC.UI.EVideoPanelMode.NoChange,null);
                    break;
                case EMenu.EmptyToolTip:
                    UicApi.Owner.GetOSDepended().OpenURL(CPC.Helpers.StartUrls.MeldaTra_Com_Manual);
                    break;
                case EMenu.AllChannels:
                    // The state switches to all-channels mode first, so the refresh and the
                    // caption lookup that follow already see the new mode.
                    CPC.UI.UIChList.State.SetAllChannelsMode();
                    UIC.UIManager.MainUIManager._m.IUIMainApi_SendMenuPanelCommand(CPC.UI.EMenuPanelCommands.RefreshChannelList);
                    UIC.UIManager.MainUIManager._m.IUIMainApi_SetMenuCaption(CPC.UI.UIChList.State.GetFolderCaption(""));
                    break;
            }
        }

        /// <summary>
        /// Unlike GetDescription, this does not check node.Type first, so the answer depends only
        /// on MenuTag. AllChannels gives false.
        /// </summary>
        static public bool IsMenuHaveDescription(ChList.Node node)
        {
            var inn = (EMenu)node.MenuTag;
            switch ( inn )
            {
                case EMenu.OpenUrl:
                case EMenu.History:
                case EMenu.EmptyToolTip:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Returns the tooltip text for a menu node. Non-Pan nodes and AllChannels get an empty
        /// string. For History the text is the current history count, a space, then a localized
        /// word; for example, 5 entries give "5 " followed by that word.
        /// </summary>
        static public string GetDescription(ChList.Node node)
        {
            switch (node.Type)
            {
                case ChList.Node.EType.Pan:
                    {
                        switch ( (EMenu)node.MenuTag )
                        {
                            case EMenu.OpenUrl:
                                return Loc.GetString("OpenChannel_ToolTip");
                            case EMenu.History:
                                return string.Format("{0} {1}",ProgDvbCommon.ChannelsHistory._m.GetHistorySize(),Loc.GetString("FolderInfo_files"));
                            case EMenu.EmptyToolTip:
                                return Loc.GetString("Short manual");
                        }
                    } break;
            }
            return "";
        }

        /// <summary>
        /// Builds one node per history channel that still exists in its channel tree, in history
        /// order. GetHistoryChannelList fills listId in parallel with the returned channels, so
        /// listId[i] names the list that channel i came from. A channel whose tree or node is not
        /// found is dropped. current points at the node matching the playing channel; the last
        /// match wins, and it stays null when nothing matches.
        /// </summary>
        static public List<ChList.Node> GetHistoryNodeList(out ChList.Node current)
        {
           current = null;
            BaseTypes.Channel ch;
            // With no current channel an empty ChannelID is used, so the comparison below is made
            // against that empty ID.
            BaseTypes.ChannelID id = ((ch = CPC.Engines.Main.GetCurrentChannel())==null ? new BaseTypes.ChannelID() : ch.m_ID);

            List<ChList.Node> list = new List<ChList.Node>();

            List<String> listId = new List<String>();
            List<BaseTypes.Channel> inn = ProgDvbCommon.ChannelsHistory._m.GetHistoryChannelList(listId);
            for ( int i = 0; i < inn.Count; ++i )
            {
                var chan = inn[i];
                ChList.Node saveNode = null;
                var findTree = ChList.ChannelList._m.FindTreeForListID(listId[i]);
                if ( findTree != null )
                {
                    saveNode = findTree.FindNodeByID(chan.m_ID);
                }

                if ( saveNode != null )
                {
                    // The new node is built from the history channel together with the tree node
                    // found for it.
                    list.Add(new ChList.Node(chan,saveNode));
                    if ( chan.m_ID.CompareIDes(id) == 0 )
                    {
                        current = list[list.Count - 1];
                    }
                }
            }
            return list;
        }

       /// <summary>
       /// Values are stored in ChList.Node.MenuTag by the Add methods and cast back in OnClick and
       /// the description methods.
       /// </summary>
       public enum EMenu
        {
            OpenUrl,
            History,
            
            EmptyToolTip ,
            AllChannels,
        };
    }
}
