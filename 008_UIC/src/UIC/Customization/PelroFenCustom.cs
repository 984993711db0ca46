/*
 * Customizes the application for the provider NetProviders.g_PelroFen. The constructor sets
 * process-wide defaults, and most overrides return fixed default settings, hide flags and playback
 * ways. On the first call to IsCustomFirstPanelAfterStart it subscribes to channel imports and
 * queues a forced channel-list refresh of that provider, then shows a waiting panel that the
 * task's finish handler later dismisses. When that provider's channels are reimported,
 * OnAsyncImportChannel looks up the playing channel again and restarts it on the UI thread. The
 * context and main menus lead into three custom submenus, which CreateCustomMenu builds.
 * GalnoTorMyAfterTVSourceResultAction rebuilds menu history after the TV-source dialog closes.
 */
namespace UIC.Customization {
    using System;
    using System.Collections.Generic;
    using BaseTypes;
    using ChList;
    using CPC;
    using CPC.Customization;
    using CPC.Engines;
    using CPC.Engines.ProgEngine;
    using CPC.Helpers;
    using CPC.UI;
    using CPC.UI.MenuPanels;
    using Providers;
    using Providers.Devices;
    using ProvidersEngine;
    using UIC.MenuPanels;
    using UIC.PopupDialogs;
    using UIC.UIManager;
    using UIChList = CPC.UI.UIChList;

    public class PelroFenCustom : BaseCustom {
        /// <summary>
        /// Set before the provider lookup, so the subscription and the refresh attempt happen at
        /// most once per instance, even when no provider or no task is found.
        /// </summary>
        private bool _bImportChannelsInited = false;

        public PelroFenCustom()
            : base() {
            // These are static fields, so the values apply to every reader and not only to this
            // instance.
            NetProviders.g_InternetTV.m_bDefaultEnabled = false;
            ParentControlStorage.g_DefParentPassword = "0000";
            ParentControlStorage.g_AskPasswordEveryTime = true;
            GlobalUI.IsAdsVersion2 = false;

        }

        /// <summary>
        /// Intentionally empty: nothing extra is done after engine init.
        /// </summary>
        public override void OnAfterEngineInit() {
        }
        /// <summary>
        /// Returns true only when a refresh task was queued and the waiting panel shown. If
        /// ChannelList._m is still null, the flag stays unset, so a later call can try again.
        /// </summary>
        public override bool IsCustomFirstPanelAfterStart() {
            if (ChannelList._m != null) {
                if (!_bImportChannelsInited) {
                    _bImportChannelsInited = true;
                    ChannelList._m.OnAsyncImportChannel += OnAsyncImportChannel;
                    Provider provForUpdate = ProvidersManager._m.FindProviderForDeviceID(NetProviders.g_PelroFen.m_BaseDeviceID.m_ID);
                    if (provForUpdate != null) {
                        // A forced update that asks for the channel list only; EPG is not
                        // requested at this point.
                        var parms = new ExchangeHub.UpdateProviderRequestParams(ExchangeHub.Task.EForceMode.Force);
                        parms.bNeedChannelList = true;
                        parms.bNeedEpg = false;
                        provForUpdate.GetTaskListForProviderUpdate(parms);
                        // With no tasks produced, the method falls through to return false, while
                        // the import subscription made above stays in place.
                        if (parms.Result.Count > 0) {
                            MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.WaitingUpdateOfList, EVideoPanelMode.NoneExt, new MenuPanelInitParams());
                            // Only the first task in Result gets the finish handler, so the
                            // waiting panel reacts to that task alone.
                            parms.Result[0].OnFinishEvent += PelroFenCustom_OnFinishEvent;
                            ExchangeHub.TaskManager._m.AddTasks(parms.Result);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        void PelroFenCustom_OnFinishEvent() {
            // Leaves the waiting panel only if it is still shown; if the user has already moved to
            // another panel, nothing changes.
            if (MainUIManager._m.IUIMainApi_GetMenuMode() == ELeftPanelMode.WaitingUpdateOfList) {
                UicApi.Owner.Threads_UIRun(() => {
                    MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoneExt, new MenuPanelInitParams());
                    // Clears menu history and then asks the life cycle to restore the last
                    // channel, in that order, once the panel has returned to None.
                    MenuHistory.Clear();
                    MainLifeCycle._m.TrySetLastChannel(MainLifeCycle.ETrySetLastChannelMode.AfterOptionsChanges);
                });
            }
        }

        /// <summary>
        /// Runs for every channel import. It acts only for scan points on this provider's network
        /// base, and only when the channel now playing also belongs to that provider.
        /// </summary>
        private void OnAsyncImportChannel(ImportChannelsParams _params) {
            if (_params == null || _params.m_ScanPoints == null) return;
            // There is no break, so several matching scan points in one import restart playback
            // once for each match.
            foreach (ShortProviderID shp in _params.m_ScanPoints) {
                var deviceId = shp.m_DeviceID;
                if (deviceId.IsSameNetBase(NetProviders.g_PelroFen.m_BaseDeviceID.m_ID)) {
                    SetChannelParams par = CPC.Engines.Main.GetCurrentPlaybackParams();
                    if (par != null && par.Channel != null && par.Channel.m_ID.m_DevID.IsSameNetBase(NetProviders.g_PelroFen.m_BaseDeviceID.m_ID)) {
                        // Swaps in the channel object from the refreshed list by ID; if the
                        // channel is no longer present, the result is null and playback is not
                        // restarted.
                        par.Channel = ChannelList._m.FindChannel(par.Channel.m_ID);
                        if (par.Channel != null) {
                            // Keeps a position only for archive-capable channels whose channel
                            // clock is more than 5 s ahead of system UTC. For example, channel
                            // 12:00:10 against system 12:00:00 gives a 10 s difference, so utcTime
                            // takes the channel time; at a 3 s difference it becomes
                            // DateTime.MinValue.
                            if (par.Channel.ArchiveRecordTime != TimeSpan.Zero && CrossPlatformCpp.ChannelTime.UtcNow() - DateTime.UtcNow > TimeSpan.FromSeconds(5)) {
                                par.utcTime = CrossPlatformCpp.ChannelTime.UtcNow();

                            } else {
                                par.utcTime = DateTime.MinValue;
                            }
                            // The lambda captures par, so SetCurrentChannel receives the object as
                            // modified above.
                            UicApi.Owner.Threads_UIRun(() => {
                                CPC.Engines.Main.SetCurrentChannel(par);
                            });
                        }
                    }


                }
            }
        }

        public override string GetAppEdition() {
            return " pelroFen";
        }
        /// <summary>
        /// Limits the device list to a single entry, this provider's base device.
        /// </summary>
        public override List<DeviceIDWT> GetCustomDeviceListOrNull() {
            var list = new List<DeviceIDWT>();
            list.Add(NetProviders.g_PelroFen.m_BaseDeviceID);
            return list;
        }

        public override bool GetDefault_StoreArchive2Weeks() {
            return true;
        }

        /// <summary>
        /// Only three flags have custom defaults; every other flag falls back to the base class.
        /// </summary>
        public override bool GetDefault_BoolValue(EBool v) {
            switch (v) {
                case EBool.LeftKeyForBack:
                    return false;
                case EBool.DefaultCyclicMoving:
                    return true;
                case EBool.StartApplicationAfterBoot:
                    return true;
            }
            return base.GetDefault_BoolValue(v);
        }

        public override ELetterBox GetDefault_LetterBox() {
            return ELetterBox.Hide4To3;

        }
        public override InputTypeManager.ETextInputType GetDefault_RcKeyboardMode() {
            return InputTypeManager.ETextInputType.OnlyNumbers;
        }

        public override bool GetDefaukt_NextChannelByUpKey() {
            return false;
        }
        public override bool GetDefault_ShowTimeshiftForTV() {
            return false;
        }

        public override PlaybackWay.EWay GetDefault_PlaybackWay_H264Low() {
            return PlaybackWay.EWay.OpenMAX;
        }

        public override PlaybackWay.EWay GetDefault_PlaybackWay_H264HiRes() {
            return PlaybackWay.EWay.OpenMAX;
        }

        /// <summary>
        /// Chosen on each call from the current display format: Edid50HzPal selects MeldaTraEngine,
        /// and any other format selects OpenMAX, the same as both H.264 cases.
        /// </summary>
        public override PlaybackWay.EWay GetDefault_PlaybackWay_Mpeg2() {
            return (DisplayState.DisplayFormat == EDisplayFormat.Edid50HzPal) ? PlaybackWay.EWay.MeldaTraEngine : PlaybackWay.EWay.OpenMAX;
        }

        public override int GetDefault_BufferingMS() {
            return 1000;
        }

        /// <summary>
        /// Twelve flags report hidden. Any other flag returns false directly, without consulting
        /// the base class as GetDefault_BoolValue does.
        /// </summary>
        public override bool IsHide(EHideFlags f) {
            switch (f) {
                case EHideFlags.UrlsInReport:
                    return true;
                case EHideFlags.NewVersionNotificator:
                    return true;
                case EHideFlags.OpenURL:
                    return true;
                case EHideFlags.History:
                    return true;
                case EHideFlags.SearchChannels:
                    return true;
                case EHideFlags.ChannelNumberSettings:
                    return true;
                case EHideFlags.ChannelListOnFirstStartInPlaceOfMainMenu:
                    return true;
                case EHideFlags.ListOfTrees:
                    return true;
                case EHideFlags.LongPressOnChannel:
                    return true;
                case EHideFlags.HideChannelListsOption:
                    return true;
                case EHideFlags.DebugOptions:
                    return true;
                case EHideFlags.NotAskParentControlPswForTvSources:
                    return true;

            }
            return false;
        }


        public override void AddCustomMetaProviders(List<NetProviders.MetaProvider> list) {
            list.Add(NetProviders.g_PelroFen);
        }

        /// <summary>
        /// If this provider is not registered, the base TV-sources screen is shown. Otherwise the
        /// provider type's own dialog opens, and its result goes to
        /// GalnoTorMyAfterTVSourceResultAction.
        /// </summary>
        public override void OnShowTvSources() {
            Provider p = ProvidersManager._m.FindProviderForDeviceID(NetProviders.g_PelroFen.m_BaseDeviceID.m_ID);
            if (p == null) {
                base.OnShowTvSources();

            } else {
                p.GetProviderType().ShowBasicDialog(new CPC.PEWrapper.DialogOwner(null), new GalnoTorMyAfterTVSourceResultAction(p));
            }
        }

        #region MainMenu
        /// <summary>
        /// Forces the Back button while a folder, or the recordings or favorites view, is open.
        /// </summary>
        public override bool IsForcedVisibleOfBackButton() {
            if (UIChList.State.IsInFolder) return true;
            if (UIChList.State.IsRecordOrFavorites) return true;
            return false;
        }
        /// <summary>
        /// Acts only from the TV/radio channel list while recordings or favorites are shown. It
        /// rewrites the previous history item in place so that Back lands on the channel list with
        /// CustomSubMenu2 parameters, and switches the list back to this provider's channels.
        /// </summary>
        public override void OnBackPressed(MenuHistory.Item prev, EVideoPanelMode currentVPM, ELeftPanelMode menuPanelMode) {
            ELeftPanelMode mode = MainUIManager._m.IUIMainApi_GetMenuMode();
            if (mode == ELeftPanelMode.ChannelList_TvRadio) {
                if (UIChList.State.IsRecordOrFavorites) {
                    prev.MenuPanelMode = ELeftPanelMode.ChannelList_TvRadio;
                    prev.VideoPanelMode = EVideoPanelMode.NoChange;
                    prev.MenuPanelInitParams = new MenuPanelInitParams(EMenuMode.CustomSubMenu2);
                    UIChList.State.SetChannelListByProvider(NetProviders.g_PelroFen.m_BaseDeviceID.m_ID);
                }
            }
        }

        /// <summary>
        /// Item order: timeshift, guide, favorites, start recording, video, audio, the Properties
        /// and View submenus, then the main menu. It returns true even when ch is null and nothing
        /// is added.
        /// </summary>
        public override bool GetChannelContextMenu(List<MenuPanelItem> list, Channel ch, IUIMainApi mainapi) {
            int retvalNumber = -1;
            if (ch != null) {
                UIC.MenuPanels.GenChannelContextMenu.AddTimeShiftIfNeed(list, mainapi, ref retvalNumber, true);
                UIC.MenuPanels.GenChannelContextMenu.AddGuideIfNeed(mainapi, ch, list);
                bool bIsFavProvider = false;
                // The favorites entry is offered only when at least one loaded tree is a
                // FavoritesTreeView; the search stops at the first one found.
                foreach (ChannelTree tree in ChannelList._m.GetTreesList()) {
                    if (tree is FavoritesTreeView) {
                        bIsFavProvider = true;
                        break;
                    }
                }
                if (bIsFavProvider) {
                    list.Add(new CPC.UI.MenuPanels.MenuPanelItem(Loc.GetString("ChannelListCaption_Favorites"), () => {
                        CPC.Actions.SwitchToFavorites.DoSeelectList();
                    }));
                }
                // Opens CustomSubMenu1, whose caption in GetCustomMenuCaption uses the same
                // localized string.
                list.Add(new CPC.UI.MenuPanels.MenuPanelItem(Loc.GetString("Start recording"), () => {
                    mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.CustomSubMenu1));
                }));


                UIC.MenuPanels.GenChannelContextMenu.AddVideoIfNeed(list, mainapi, ch, ref retvalNumber);
                UIC.MenuPanels.GenChannelContextMenu.AddAudioIfNeed(list, mainapi, ch, ref retvalNumber);
                list.Add(new CPC.UI.MenuPanels.MenuPanelItem(GetCustomMenuCaption(EMenuMode.CustomSubMenu2), () => {
                    mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.CustomSubMenu2));
                }));
                list.Add(new CPC.UI.MenuPanels.MenuPanelItem(GetCustomMenuCaption(EMenuMode.CustomSubMenu3), () => {
                    mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.CustomSubMenu3));
                }));
                list.Add(new CPC.UI.MenuPanels.MenuPanelItem(Loc.GetString("Main menu"), () => {
                    mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.MainMenu));
                }));
            }
            return true;
        }
        public override bool GetMainMenu(List<MenuPanelItem> list, IUIMainApi api) {

            list.Add(new MenuPanelItem(Loc.GetString("UI Options"), () => {
                api.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.OptionsRoot));
            }));
            list.Add(new MenuPanelItem(Loc.GetString("Update"), () => {
                // Starts the update and then closes the menu panel.
                MyFunctions.Update();
                api.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoChange, null);
            }));
            // This caption is a literal and is not passed through Loc.
            GenMenuItems.AddTvSourcesOverParentControl(list, "Cервера");
            list.Add(new MenuPanelItem(Loc.GetString("Parent control"), () => {
                api.IUIMainApi_SwitchMode(ELeftPanelMode.ParentControlOptions, EVideoPanelMode.NoChange, new MenuPanelInitParams());
            }));
            list.Add(new MenuPanelItem(Loc.GetString("AboutMe"), () => {
                api.IUIMainApi_SwitchMode(ELeftPanelMode.AboutMe, EVideoPanelMode.NoChange, null);
            }));
            list.Add(new MenuPanelItem(Loc.GetString("Exit"), () => {
                MessageBox.CloseApplicationDialog();
            }));
            return true;
        }

        public override bool GetOptionsRoot(List<MenuPanelItem> list, IUIMainApi api) {

            // The UI, controls, video, audio and playback options appear only when the
            // MeldaTraEngine flag is not hidden. Debugging options are always added.
            if (!Manager.Current.IsHide(EHideFlags.MeldaTraEngine)) {
                list.Add(new MenuPanelItem(Loc.GetString("Options_UserInterface"), () => {
                    api.IUIMainApi_SwitchMode(ELeftPanelMode.Options_UI, EVideoPanelMode.NoneExt, new MenuPanelInitParams());
                }));
                list.Add(new MenuPanelItem(Loc.GetString("Options_Controls"), () => {
                    api.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Controls, EVideoPanelMode.NoneExt, new MenuPanelInitParams());
                }));
                list.Add(new MenuPanelItem(Loc.GetString("Options_Video"), () => {
                    api.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Video, EVideoPanelMode.NoneExt, new MenuPanelInitParams());
                }));
                list.Add(new MenuPanelItem(Loc.GetString("Options_Audio"), () => {
                    api.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Audio, EVideoPanelMode.NoneExt, new MenuPanelInitParams());
                }));
                list.Add(new MenuPanelItem(Loc.GetString("Options_Playback"), () => {
                    api.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Player, EVideoPanelMode.NoneExt, new MenuPanelInitParams());
                }));
            }
            list.Add(new MenuPanelItem(Loc.GetString("Options_Debbuging"), () => {
                api.IUIMainApi_SwitchMode(ELeftPanelMode.Options_Debug, EVideoPanelMode.NoneExt, new MenuPanelInitParams());
            }));
            return true;
        }
        #endregion

        #region MySubMenu
        /// <summary>
        /// Only the three custom submenus have captions; any other mode falls back to its enum
        /// name, and the third caption is a literal rather than a localized string.
        /// </summary>
        public override string GetCustomMenuCaption(EMenuMode mode) {
            switch (mode) {
                case EMenuMode.CustomSubMenu1:
                    return Loc.GetString("Start recording");
                case EMenuMode.CustomSubMenu2:
                    return Loc.GetString("Properties");
                case EMenuMode.CustomSubMenu3:
                    return "Вид";
            }
            return mode.ToString();
        }
        /// <summary>
        /// Maps each custom submenu to its builder; any other mode leaves the list unchanged.
        /// </summary>
        public override void CreateCustomMenu(List<MenuPanelItem> list, EMenuMode mode) {
            switch (mode) {
                case EMenuMode.CustomSubMenu1:
                    CreateRecordMenu(list);
                    break;
                case EMenuMode.CustomSubMenu2:
                    CreateChannelPropeties(list);
                    break;
                case EMenuMode.CustomSubMenu3:
                    CreateView(list);
                    break;
            }
            return;
        }

        /// <summary>
        /// Lists start/stop recording, a view of recordings and the scheduler.
        /// </summary>
        void CreateRecordMenu(List<MenuPanelItem> list) {
            MainUIManager mainapi = MainUIManager._m;
            GenChannelContextMenu.AddStartStopRecord(mainapi, list);
            list.Add(new MenuPanelItem("Посмотреть записи", () => {
                // Switches to the channel list only if the recordings list could be selected;
                // otherwise it plays the error sound and stays on the menu.
                if (ChannelList._m.SelectList(RecordedTreeView.REC_FILE_NAME, false)) {
                    MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelList_TvRadio, EVideoPanelMode.NoChange, null);
                } else {
                    UicApi.Owner.GetUiSoundApi().PlayError();
                }
            }));
            list.Add(new MenuPanelItem(Loc.GetString("Scheduler"), () => {
                mainapi.IUIMainApi_SwitchMode(ELeftPanelMode.SchedulerCommandsMenu, EVideoPanelMode.Scheduler, new MenuPanelInitParams());
            }));
        }

        /// <summary>
        /// Builds items only while a current channel exists; with none playing, the Properties
        /// submenu stays empty.
        /// </summary>
        void CreateChannelPropeties(List<MenuPanelItem> list) {
            Channel ch = CPC.Engines.Main.GetCurrentChannel();
            if (ch != null) {
                GenChannelContextMenu.AddFavoritesMenu(list);
                {
                    // A checkable item whose check state mirrors the channel's XXX flag when the
                    // menu is built; clicks go to GenChannelContextMenu.OnAdultChannelClick.
                    CPC.UI.MenuPanels.MenuPanelItem adult = new MenuPanelItem(Loc.GetString("Adult channel"), GenChannelContextMenu.OnAdultChannelClick, null);
                    adult.IsCheckable = true;
                    adult.Checked = ch.IsFlag(EChFlags.XXX);
                    list.Add(adult);
                }
                GenChannelContextMenu.AddinGraphCodecsIfPossible(MainUIManager._m, list);
                SetChannelParams playback = CPC.Engines.Main.GetCurrentPlaybackParams();
                // Playback-mode items need the current playback parameters and are skipped when
                // there are none.
                if (playback != null) {

                    GenChannelContextMenu.AddPlayBackMode(MainUIManager._m, playback, list);


                }

                // Stopping sends stop parameters to the engine, records the stop as manual, and
                // then shows the EPG or the channel list.
                list.Add(new MenuPanelItem(Loc.GetString("Stop"), () => {
                    CPC.Engines.Main.SetCurrentChannel(SetChannelParams.ParamsForStop());
                    MenuHistory.OnManualChannelStop();
                    MenuPanelFunctions.ShowEpgOrTvChannelList();
                }));
                string s = "";
                s = Loc.GetString("Ratio");
                if (ch.m_Ratio.Value != Ratio.Unknow().Value && (ch.m_Ratio.Value != new Ratio(4, 3).Value)) {
                    s += " " + GenChannelContextMenu.GetRationCaption(ch.m_Ratio, true);
                }
                s = Loc.GetString("LetterBox");
                if (ch.m_LetterBox != ELetterBox.Hide0) {
                    s += " " + LetterBoxFunctions.GetLetterBoxCaption(ch.m_LetterBox);
                }
            }
        }

        /// <summary>
        /// The resize item is always added; GroupBy is added only when a current tree exists, and
        /// that tree is passed to the GroupBy submenu.
        /// </summary>
        void CreateView(List<MenuPanelItem> list) {
            MainUIManager api = MainUIManager._m;
            GenMenuItems.CreateResizeMenuItem(list, true);
            ChannelTree tree = ChannelList._m.GetCurrentTree();
            if (tree != null) {
                MenuPanelItem i = new MenuPanelItem(Loc.GetString("GroupBy"), () => {
                    api.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.ChannelList_GroupBy, tree));
                });
                list.Add(i);
            }


        }

        #endregion

        /// <summary>
        /// Handles the result of the provider's TV-source dialog, with menu history rebuilt in both
        /// outcomes.
        /// </summary>
        protected class GalnoTorMyAfterTVSourceResultAction : DialogResultAction {
            private Provider _Provider = null;
            public GalnoTorMyAfterTVSourceResultAction(Provider p)
                : base(null) {
                _Provider = p;
            }
            public override void Action(bool result) {
                if (result) {
                    // On confirmation, queues a forced refresh of both the channel list and the
                    // EPG.
                    var parms = new ExchangeHub.UpdateProviderRequestParams(ExchangeHub.Task.EForceMode.Force);
                    parms.bNeedChannelList = true;
                    parms.bNeedEpg = true;

                    _Provider.GetTaskListForProviderUpdate(parms);
                    ExchangeHub.TaskManager._m.AddTasks(parms.Result);
                    MenuHistory.Clear();

                    // Pushes UpdatingStatus and then AboutMe, in that order, onto the freshly
                    // cleared history.
                    MenuHistory.PushCurrentSate(ELeftPanelMode.UpdatingStatus, EVideoPanelMode.NoneExt, new MenuPanelInitParams());
                    MenuHistory.PushCurrentSate(ELeftPanelMode.AboutMe, EVideoPanelMode.NoneExt, new MenuPanelInitParams());

                } else {
                    // On cancel, history is rebuilt from None and AboutMe, and the current
                    // playback parameters are applied again.
                    MenuHistory.Clear();
                    MenuHistory.PushCurrentSate(ELeftPanelMode.None, EVideoPanelMode.NoneExt, new MenuPanelInitParams());
                    MenuHistory.PushCurrentSate(ELeftPanelMode.AboutMe, EVideoPanelMode.NoneExt, new MenuPanelInitParams());
                    CPC.Engines.Main.SetCurrentChannel(CPC.Engines.Main.GetCurrentPlaybackParams());
                }
                // The base action runs last, after the custom handling in both branches.
                base.Action(result);
            }
        }


    }

}
