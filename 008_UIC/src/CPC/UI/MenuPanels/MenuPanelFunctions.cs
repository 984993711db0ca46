namespace CPC.UI.MenuPanels
{
    /// <summary>
    /// Moves between the channel lists and the menus of the main window.
    /// </summary>
    public static class MenuPanelFunctions
    {
        static IUIMainApi Api
        {
            get { return CpcApi.UICOwner.GetMainActivityApi(); }
        }

        /// <summary>
        /// The channel list mode the left panel shows, or None when it shows something else.
        /// </summary>
        public static ELeftPanelMode GetChannelListModeOrNone()
        {
            ELeftPanelMode m = Api.IUIMainApi_GetMenuMode();
            switch (m)
            {
                case ELeftPanelMode.ChannelList_TvRadio:
                case ELeftPanelMode.ChannelList_EPG:
                case ELeftPanelMode.ChannelList_History:
                case ELeftPanelMode.ChannelList_Undelete:
                    return m;
            }
            return ELeftPanelMode.None;
        }

        /// <summary>
        /// Shows the TV and radio channel list.
        /// </summary>
        public static void ShowTvChannelList()
        {
            Api.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelList_TvRadio, EVideoPanelMode.NoChange, new MenuPanelInitParams());
        }

        /// <summary>
        /// Shows the guide list when the guide is open, else the channel list.
        /// </summary>
        public static void ShowEpgOrTvChannelList()
        {
            IUIMainApi api = Api;
            if (api.IUIMainApi_GetMenuMode() == ELeftPanelMode.ChannelList_EPG || VideoPanelMode.IsEpgPanel(api.IUIMainApi_VideoPanel_GetMode()))
                api.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelList_EPG, EVideoPanelMode.NoChange, new MenuPanelInitParams());
            else
                ShowTvChannelList();
        }

        /// <summary>
        /// Back from a menu to what was under it: to the video in full screen, else to the
        /// channel list.
        /// </summary>
        public static void TvRadioBack()
        {
            IUIMainApi api = Api;
            if (api.IUIMainApi_VideoPanel_GetMode() == EVideoPanelMode.Video2)
                api.IUIMainApi_Back(EBackType.NotExit, EMenuPanelDialogButton.Unknow);
            else
                ShowEpgOrTvChannelList();
        }
    }
}
