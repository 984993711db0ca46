/*
 * Locks a LanviTix-based setup to specific device storage and hardware. On engine start, the app
 * closes unless the serial number matches the MAC read as a hex number. On import, it closes
 * unless a system marker file exists. Each import gives channels a two-day archive and joins every
 * HD channel with the URL of its listed non-HD counterpart. The record path is the first
 * hyphenated folder under /storage; the log mode and log folder depend on it. While the channel
 * list is empty the app waits on an update page, and it moves to the channel list after the
 * import.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using BaseTypes;
using NoPCL;
using Providers;
using Providers.Devices;
using UIC;
using UIC.UIManager;
using CPC.Actions;
using CPC.Helpers;
using CPC.UI;
using ChList;

namespace CPC.Customization
{
    class TurkmenistanIptvCustom : BaseCustom
    {
        /// <summary>
        /// Maps a plain channel caption to the caption of its HD counterpart; filled once in the
        /// constructor and read during each import.
        /// </summary>
        Dictionary<string, string> _ChannelName = new Dictionary<string, string>();

        public TurkmenistanIptvCustom()
        {
            GlobalUI.IsAdsVersion2 = false;
            Providers.Devices.NetProviders.g_InternetTV.m_bEnabled = false;
            Providers.Devices.NetProviders.g_InternetTV.m_bDefaultEnabled = false;
            Providers.Devices.NetProviders.g_LanviTix.m_bDefaultEnabled = true;
            Providers.Devices.NetProviders.g_LanviTix.m_bEnabled = true;
            // Turns off the guide for this provider and sets a 30-minute step for archive lists.
            Providers.LanviTixProvider.g_SkipGuide = true;
            EpgEvent.g_ArchiveListStep = TimeSpan.FromMinutes(30);
            _ChannelName["Altyn Asyr"] = "Altyn Asyr HD";
            _ChannelName["Yaşlyk"] = "Yaşlyk HD";
            _ChannelName["Miras"] = "Miras HD";
            _ChannelName["Türkmenistan"] = "Türkmenistan HD";
            _ChannelName["Aşgabat"] = "Aşgabat HD";
            _ChannelName["Owaz"] = "Owaz HD";
            _ChannelName["Türkmen Sport"] = "Türkmen Sport HD";

            // Registers a log-folder resolver with MyFolders, which is used instead of the default
            // log location.
            MyFolders.uiLogsFolder += GetSpecialLogsPath;
        }

        /// <summary>
        /// Logging is verbose only if a file named Logs.on exists in the record path. An empty
        /// path, a missing file or any exception gives Disabled.
        /// </summary>
        public override UIOptions.ELog GetDefault_LogMode()
        {
            try
            {
                bool bLogEnabled = false;
                string sPath = GetDefault_RecordPath();
                if (!string.IsNullOrEmpty(sPath))
                {
                    sPath += "/Logs.on";
                    bLogEnabled = File.Exists(sPath);
                }
                return bLogEnabled ? UIOptions.ELog.Verbose : UIOptions.ELog.Disabled;
            }
            catch { }
            return UIOptions.ELog.Disabled;
        }

        /// <summary>
        /// Returns null when logging is off or every attempt fails. Otherwise it tries three
        /// locations in order and writes a test file to the ones it creates, to prove they can be
        /// written.
        /// </summary>
        private PclFolder GetSpecialLogsPath(string appname)
        {
            try
            {
                if (UIOptions.bLogEnabled)
                {
                    try
                    {
                        // First choice: an app-named Logs folder under the record path. Any
                        // failure, including the write test, drops silently to the next option.
                        string logPath = string.Format("{0}/{1}Logs", GetDefault_RecordPath(), appname);
                        if (!Directory.Exists(logPath))
                        {
                            Directory.CreateDirectory(logPath);
                        }
                        File.WriteAllText(logPath + "/test.file", "test");
                        return NoPCL.API.Owner.Folder_FromPath(logPath);
                    }
                    catch
                    { }

                    // In SD-card mode the Logs folder goes under the app-data folder, without a
                    // write test.
                    if (MyFolders.IsSdcardMode)
                    {
                        PclFolder fldAppData = MyFolders.DoUiGetAppDataFolder(appname);
                        return fldAppData.OpenOrCreateFolder("Logs");
                    }

                    // Last choice: /sdcard/appname/Logs, created one level at a time, then tested
                    // with a write.
                    string sSdcard = string.Format("/sdcard/{0}", appname);
                    if (!Directory.Exists(sSdcard))
                    {
                        Directory.CreateDirectory(sSdcard);
                    }

                    if (!Directory.Exists(sSdcard + "/Logs"))
                    {
                        Directory.CreateDirectory(sSdcard + "/Logs");
                    }

                    File.WriteAllText(sSdcard + "/Logs/test.file", "test");
                    return NoPCL.API.Owner.Folder_FromPath(sSdcard + "/Logs/");
                }
            }
            catch { }
            return null;
        }

        public override bool IsHide(EHideFlags f)
        {
            // Any flag not listed returns false directly, without consulting the base class.
            switch (f)
            {
                case EHideFlags.AboutMe_Rate:
                case EHideFlags.OpenURL:	//User is not allowed to change the URL
                case EHideFlags.ChListManual_PAM:
                case EHideFlags.NewVersionNotificator:

                case EHideFlags.TvSourcesOnFirstStart:

                case EHideFlags.ChannelFormatInOSDChannelInfo:

                case EHideFlags.SearchByNumber:
                case EHideFlags.ListOfTrees:

                case EHideFlags.EpgContextMenu:
                case EHideFlags.EpgToolbar:
                case EHideFlags.PermissionsDialog:
                case EHideFlags.HideChannelListsOption:
                case EHideFlags.ChannelListOnFirstStartInPlaceOfMainMenu:
                    return true;
            }

            return false;
        }

        public override bool GetDefault_BoolValue(EBool v)
        {
            switch (v)
            {
                case EBool.HighVisibleColorScheme:
                case EBool.ChannelListOnFirstTap:
                case EBool.DefaultCyclicMoving:
                    return true;

                // Left key for back is forced off, while the other listed values are forced on.
                case EBool.LeftKeyForBack:
                    return false;

                case EBool.SavePictureFromPrev:
                case EBool.NoExitFromWaitingOfChannelListUpdatePage:
                case EBool.AlwaysToShowTime:
                    return true;
            }
            return base.GetDefault_BoolValue(v);
        }

        /// <summary>
        /// Shows the device MAC address as the extra splash text.
        /// </summary>
        public override string GetAdditionSplashInfo()
        {
            return UicApi.Owner.GetAdcEngines().GetMAC();
        }

        public override CPC.Actions.MyKeycode GetDefault_GuideKey()
        {
            return CPC.Actions.MyKeycode.Num0;
        }

        public override UIOptions.ELeftRightActions GetDefaukt_LeftRightActions()
        {
            return UIOptions.ELeftRightActions.Timeshift;
        }

        public override EAction GetDefault_LongPressOnTVAction()
        {
            return EAction.Guide;
        }

        public override CPC.UI.EpgGridSettings.EGuideMode GetDefault_EpgGridMode()
        {
            return CPC.UI.EpgGridSettings.EGuideMode.List;
        }

        public override UIOptions.EColorScheme GetDefault_ColorScheme()
        {
            return UIOptions.EColorScheme.Black;
        }

        public override CPC.Engines.ProgEngine.PlaybackWay.EWay GetDefault_PlaybackWay_Mpeg2()
        {
            return CPC.Engines.ProgEngine.PlaybackWay.EWay.OpenMAX;
        }

        public override void AddCustomMetaProviders(List<NetProviders.MetaProvider> list)
        {
        }

        /// <summary>
        /// Returns the first directory that the system lists under /storage whose name contains a
        /// hyphen. If there is none, or on any exception, it returns an empty string, which the log
        /// and startup code treat as having no path.
        /// </summary>
        public override string GetDefault_RecordPath()
        {
            try
            {
                string[] strStorages = Directory.GetDirectories("/storage", "*-*");
                if (strStorages != null && strStorages.Length > 0)
                {
                    return strStorages[0];
                }
            }
            catch { }
            return "";
        }

        /// <summary>
        /// Reports a custom first panel only when the channel list exists and has no channels. A
        /// missing list gives false.
        /// </summary>
        public override bool IsCustomFirstPanelAfterStart()
        {
            if (ChannelList._m != null && ChannelList._m.GetChannelsCount() == 0)
            {
                // While the flag is false, this also sets the engine record path and switches the
                // UI to the waiting-for-list page.
                if (!_bImportChannelsInited)
                {
                    CPC.Engines.EnginesSettings.RecordPath_ForCustom = GetDefault_RecordPath();
                    CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(ELeftPanelMode.WaitingUpdateOfList, EVideoPanelMode.NoneExt, new CPC.UI.MenuPanelInitParams());
                }
                return true;
            }
            return false;
        }

        bool _bImportChannelsInited = false;
        bool _bImportChannelsEvent = false;
        /// <summary>
        /// Subscribes to the import event only once, even if this runs several times. It then
        /// closes the app unless the serial number equals the MAC read as one hex number and
        /// written in decimal.
        /// </summary>
        public override void OnAfterEngineInit()
        {
            if (!_bImportChannelsEvent)
            {
                _bImportChannelsEvent = true;
                ChannelList.OnAsyncImportChannelButBeforeSave += OnAsyncImportChannel;
            }

            // The colons are removed and the rest is parsed as hex; a failed parse leaves 0. For
            // example, 00:00:00:00:01:0A becomes 266, so the serial must be "266".
            string mac = UicApi.Owner.GetAdcEngines().GetMAC();
            long f1 = 0;
            if (!string.IsNullOrEmpty(mac))
            {
                mac = mac.Replace(":", "");
                long.TryParse(mac, NumberStyles.HexNumber, null, out f1);
            }
            string sn = UicApi.Owner.GetAdcEngines().GetSerialNumber();
            // An empty serial, or one that differs ignoring case, closes the app.
            if (string.IsNullOrEmpty(sn) || sn.ToLower() != f1.ToString().ToLower())
            {
                CpcApi.Owner.System_CloseApp();
            }
        }


        /// <summary>
        /// Runs during import, before the result is saved. Without the marker file the app closes
        /// and the list is left unchanged.
        /// </summary>
        private void OnAsyncImportChannel(ImportChannelsParams _params)
        {
            if (_params.Channels == null) return;

            if (!File.Exists("/system/bin/iplock"))
            {
                CpcApi.Owner.System_CloseApp();
                return;
            }

            // Maps each HD caption to the URL of its non-HD channel.
            Dictionary<string, string> tmp = new Dictionary<string, string>();

            foreach (BaseTypes.Channel ch in _params.Channels)
            {
                // Every imported channel gets a two-day archive time.
                ch.ArchiveRecordTime = TimeSpan.FromDays(2);
                string name;
                if (_ChannelName.TryGetValue(ch.m_Caption, out name))
                {
                    tmp[name] = ch.m_Url;
                }
            }

            // Each channel whose caption is an HD name gets the non-HD URL appended after "@@@".
            // For example, Miras HD with URL B and Miras with URL A becomes B@@@A.
            foreach (BaseTypes.Channel ch in _params.Channels)
            {
                string url2;
                if (tmp.TryGetValue(ch.m_Caption, out url2))
                {
                    ch.m_Url = ch.m_Url + "@@@" + url2;
                }
            }

            // Leaves the waiting page only if the UI is still on it, so a user who has moved
            // elsewhere is not pulled back.
            if (MainUIManager._m.IUIMainApi_GetMenuMode() == ELeftPanelMode.WaitingUpdateOfList)
            {
                // UI changes are posted to the UI thread because this handler runs during an async
                // import.
                UicApi.Owner.Threads_AlwaysAsyncUIRun(delegate
                {

                    MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelList_TvRadio, EVideoPanelMode.NoneExt, new CPC.UI.MenuPanelInitParams());
                    MenuHistory.Clear();

                    // The focus command is posted separately, so it runs after the switch to the
                    // channel list has been processed.
                    UicApi.Owner.Threads_AlwaysAsyncUIRun(delegate
                    {
                        MainUIManager._m.IUIMainApi_SendMenuPanelCommand(CPC.UI.EMenuPanelCommands.FocusToFirstItem);
                    });
                });
            }
        }
    }
}
