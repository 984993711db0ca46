/*
 * Left-menu page that lists TV sources and edits them. On construction it stops the current
 * channel and, on the Window platform, creates a playback engine. It then initializes the shared
 * dialog state and builds rows in this order: local DVB devices, IPTV lists, then other net
 * providers grouped by sort index, with dividers and optional web-site and import buttons. Rows
 * call back into SendEnabledList, which syncs the shared state with the engine and rebuilds the
 * left panel with a device to open. OK applies the dialog state and Cancel restores it.
 */
using CPC;
using CPC.UI;
using ExchangeHub;
using NoPCL;
using Providers;
using Providers.Devices;
using Providers.TvSourcesTemplates;
using System;
using System.Collections.Generic;
using UIC.LeftMenuPages;
using UIC.PopupDialogs;
using UIC.UIElemetModels;


namespace UIC.TVSources
{
    public class TvSourcesSettingsPage : LeftMenuPageModelContext, ProgDvbCommon.IDiseqTreeComparerDialogs
    {
        private List<TvSourcesMenuPanelItem> _Panels = null;
        /// <summary>
        /// ID of a device whose rows are opened once the left panel exists; an empty ID means none.
        /// It comes from the init params or an import and is cleared after use.
        /// </summary>
        private BaseTypes.DeviceID _DeviceIDForOpen = new BaseTypes.DeviceID();

        public TvSourcesSettingsPage(
            Object parentView,
            UIC.UIElemetModels.MyBundle state,
            UIC.UIElemetModels.UIElemetModelsViewCreator cr,
            MenuPanelInitParams imps)
            : base(state, cr)
        {
            ProgDvbCommon.UILog.Log("TvSourcesSettingsPage");
            if (CPC.Engines.Main.GetCurrentChannel() is object)
            {
                CPC.Engines.Main.SetCurrentChannel(CPC.Engines.SetChannelParams.ParamsForStop());
            }

            if (CPC.Customization.GlobalUI.CpcPlatform == CPC.Customization.ECpcPlatform.Window)
            {
                CPC.Engines.Main.CreatePlaybackWayEngineIfNeed(BaseTypes.DeviceID.Empty(), null, BaseTypes.EChannelPlaybackModeTag.ToMinimal);
            }


            if (imps is object)
            {
                _DeviceIDForOpen = imps.DeviceID;
            }
            // Init must run before CreatePanels, which reads the device list from this state.
            TvSourcesDialogState._m.Init();
            CreatePanels();

        }

        /// <summary>
        /// needSetEngine is passed on to the sync. Rows pass true when enabling a device and false
        /// after the add-provider dialog.
        /// </summary>
        internal void SendEnabledList(bool needSetEngine)
        {
            TvSourcesDialogState._m.SyncDevicesWithEngine(needSetEngine);
            RecreateTvSources();
        }

        /// <summary>
        /// Switches to the TV sources mode again with ForceLeftPanelReset. This resets the left
        /// panel and passes the device to open along.
        /// </summary>
        internal void RecreateTvSources()
        {
            var initParams = new MenuPanelInitParams();
            initParams.DeviceID = _DeviceIDForOpen;
            initParams.ForceLeftPanelReset = true;
            UIC.UIManager.MainUIManager._m.IUIMainApi_SwitchMode(CPC.UI.ELeftPanelMode.TvSources, CPC.UI.EVideoPanelMode.NoChange, initParams);
        }

        /// <summary>
        /// Every row, divider and button is appended to RootGroup, so the order of these calls is
        /// the order shown.
        /// </summary>
        private void CreatePanels()
        {              

            ProgDvbCommon.UILog.Log("TV Sources Create panels");
            _Panels = new List<TvSourcesMenuPanelItem>();
            if (CPC.Customization.GlobalUI.IsDVB)
            {
                foreach (var dev in TvSourcesDialogState._m._Devices)
                {
                    // Net providers are skipped here and added in the later passes.
                    if (dev.IsNetProvider)
                        continue;

                    _Panels.Add(new TvSourcesMenuPanelItem(this, dev, TvSourcesMenuPanelItem.EProviderMode.NormalProvider));
                }

                // When DVB rows exist but no DVB-S mux tables are loaded, a file-index task is
                // queued, unless its constructor reports that it needs waiting.
                if (_Panels.Count > 0)
                {
                    var sat = Providers.Satellite.TranspondersBase.MuxTablesManager._m.GetListByType(BaseTypes.ETunerTypes.DVBS);
                    if (sat == null || sat.Count == 0)
                    {
                        bool outNeedWaiting;
                        var fileIndexes = new FilesIndexTask(Task.EForceMode.OnlyIfNeedWeb, out outNeedWaiting, DateTime.MinValue, Providers.DvbTunerProvider.DVB_PACK_ID);
                        if (!outNeedWaiting)
                        {
                            var lis = new List<Task>();
                            lis.Add(fileIndexes);
                            TaskManager._m.AddTasks(lis);
                        }
                    }

                    Creater.CreateDivLiveView(Creater.RootGroup);

                }
            }
            ProgDvbCommon.UILog.Log("TV Sources Create panels. After DVB");
            // Only the first IPTV device, plus any enabled one, becomes a normal row; every other
            // IPTV device becomes a OneMoreIptvProvider row. For example, devices that are
            // disabled, enabled, disabled give Normal, Normal, OneMore.
            bool isFirst = true;
            foreach (var dev in TvSourcesDialogState._m._Devices)
            {
                if (dev.m_ID.m_ID.SubID == NetProviders.SUB_IPTV)
                {
                    _Panels.Add(new TvSourcesMenuPanelItem(this, dev, (dev.Enabled || isFirst) ? TvSourcesMenuPanelItem.EProviderMode.NormalProvider : TvSourcesMenuPanelItem.EProviderMode.OneMoreIptvProvider));
                    isFirst = false;
                }
            }

            Creater.CreateDivLiveView(Creater.RootGroup);
            ProgDvbCommon.UILog.Log("TV Sources Create panels. After IPTV");
            // The web-site button is inserted once, before the first net provider whose sort index
            // falls in the OTT group, with a divider after it. last is then reset so a second
            // divider is not added straight after.
            bool create_WebUpdatePanel = !CPC.Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.Site);
            TvSourcesMenuPanelItem last = null;
            foreach (var dev in TvSourcesDialogState._m._Devices)
            {
                if (dev.IsNetProvider && dev.m_ID.m_ID.SubID != NetProviders.SUB_IPTV)
                {
                    var newSortIdx = NetProviders.GetSortNetProviderIndex(dev.m_ID.m_ID, dev.m_ID.m_TunerType);

                    if (create_WebUpdatePanel && ((newSortIdx & NetProviders.SI_MASK) == NetProviders.SI_OTT_MASK))
                    {
                        var v = new ButtonModel(
                            this,
                            Creater.RootGroup,
                            Loc.GetString("Button_WebSite"),
                            Loc.GetString("Playback_TvSourcesShort"),
                            (o, ar) =>
                            {
                                UicApi.Owner.GetOSDepended().OpenURL(CPC.Helpers.StartUrls.MeldaTra_Com_Update);
                            });
                        create_WebUpdatePanel = false;

                        Creater.CreateDivLiveView(Creater.RootGroup);
                        last = null;
                    }

                    // A divider is added whenever the SI_MASK bits of the sort index differ
                    // between neighbouring rows.
                    if (last != null)
                    {
                        var oldSortIdx = NetProviders.GetSortNetProviderIndex(last.m_DeviceInfo.m_ID.m_ID, last.m_DeviceInfo.m_ID.m_TunerType);
                        if ((oldSortIdx & NetProviders.SI_MASK) != (newSortIdx & NetProviders.SI_MASK))
                        {
                            Creater.CreateDivLiveView(Creater.RootGroup);
                        }
                    }

                    var items = new TvSourcesMenuPanelItem(this, dev, TvSourcesMenuPanelItem.EProviderMode.NormalProvider);
                    _Panels.Add(items);
                    last = items;
                }
            }

            if (!CPC.Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.TvSources_Import))
            {
                Creater.CreateDivLiveView(Creater.RootGroup);
                var v = new ButtonModel(
                    this,
                    Creater.RootGroup,
                    Loc.GetString("ExportImport_Import"),
                    Loc.GetString("TVSources_Import_Tooltip"),
                    (o, ar) =>
                    {
                        // The chosen path is remembered before installing. On success the
                        // installed template's device becomes the one to open, and the page is
                        // synced and rebuilt. On failure an error box is shown.
                        UicApi.Owner.SelectFileDlg(UIOptions.LastTextFileForSource, "*.tvst", (string fname) =>
                        {
                            UIOptions.LastTextFileForSource = fname;
                            TvSourcesTemplate dev;

                            if (TvSourcesTemplateManager.Install(API.Owner.File_FromUri(fname), out dev,null))
                            {
                                if (dev is object)
                                {
                                    _DeviceIDForOpen = dev.GetDeviceID();
                                }
                                TvSourcesDialogState._m.SyncDevicesWithEngine(false);
                                RecreateTvSources();
                            }
                            else
                            {
                                MessageBox.ShowErrorMessageBox(Loc.GetString("Some file error"));
                            }
                        }, false);
                    });
            }
            ProgDvbCommon.UILog.Log("TV Sources Create panels. Finish");
        }

        /// <summary>
        /// Only net devices can match. Each matching row is clicked on a later UI turn. The ID is
        /// cleared before those clicks run, so a rebuild they trigger passes an empty ID and does
        /// not open the rows again.
        /// </summary>
        public override void AfterCreateLeftPanel()
        {
            if (!_DeviceIDForOpen.IsEmpty())
            {
                foreach (var panel in _Panels)
                {
                    var devId = panel.GetDeviceID();
                    // Every panel of the same family is clicked (a template is a family of its
                    // own), so several rows may open.
                    if (devId.IsNetDevice && Providers.Devices.NetProviders.GetFamilyBaseID(devId).Compare(Providers.Devices.NetProviders.GetFamilyBaseID(_DeviceIDForOpen)) == 0)
                    {
                        UicApi.Owner.Threads_AlwaysAsyncUIRun(() =>
                        {
                            panel.DoEnableAndClick();
                        });
                    }
                }
                _DeviceIDForOpen = BaseTypes.DeviceID.Empty();
            }
        }

        void V_Click(object sender, EventArgs e)
        {
            UicApi.Owner.GetOSDepended().OpenURL(CPC.Helpers.StartUrls.MeldaTra_Com_Update);
        }

        public override string GetCaption()
        {
            return CPC.Loc.GetString("TV Sources");
        }

        public override bool OnCancel()
        {
            // The shared dialog state is restored before the base cancel handling runs.
            TvSourcesDialogState._m.Restore();
            return base.OnCancel();
        }

        public override LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
        {
            // The task report manager is started before the dialog state is applied with this page
            // as the callback handler.
            TaskReportManager._m.OnStart();

            var result = new List<Provider>();
            TvSourcesDialogState._m.Apply(this, result);

            return LeftMenuPageModelContext.EResult.Normal;
        }

        /// <summary>
        /// Both confirmation callbacks answer yes without asking the user.
        /// </summary>
        public bool IDiseqTreeComparerDialogs_RemoveChannelsComfirmation(string msg)
        {
            return true;
        }

        public bool IDiseqTreeComparerDialogs_TvSourcesSomeSourcesAddOrUpdate(string msg)
        {
            return true;
        }
        public void IDiseqTreeComparerDialogs_ShowDownloadingProgressForm(List<Task> list)
        {
            TaskManager._m.AddTasks(list);
        }

        /// <summary>
        /// Each provider whose ScanOrUpdate returns true is removed, and i is stepped back so the
        /// next item is not skipped. For example, removing index 1 of three makes the old index 2
        /// the new index 1. All collected tasks are queued at once afterwards.
        /// </summary>
        public void IDiseqTreeComparerDialogs_ActionList_Scanner(List<Provider> list)
        {
            var tasks = new List<Task>();
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].ScanOrUpdate(new CPC.PEWrapper.DialogOwner(null), tasks, true))
                {
                    list.RemoveAt(i--);
                }
            }
            TaskManager._m.AddTasks(tasks);
        }


    }
}
