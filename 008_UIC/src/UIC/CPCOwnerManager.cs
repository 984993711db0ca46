/*
 * Adapts this UI layer to the owner interface that the CPC engines manager calls into. Nearly
 * every member forwards to CpcApi.Owner, UicApi.Owner, the main UI managers, the actions manager
 * or the localization table. A few members add their own logic: graph selection for playback
 * engines, formatting of speed-test results, AC3 dialog text, and skipping reminders for the
 * channel already shown. Init must run before the engines manager makes any call through its
 * Owner.
 */
using System;
using System.Net.NetworkInformation;
using System.Text;
using BaseEngine;
using BaseEngineCP;
using BaseTypes;
using CPC.Actions;
using CPC.Engines;
using CPC.Helpers;
using ProvidersEngine.Scheduler;
using UIC.PopupDialogs;
using UIC.UIManager;
using CPC;
using CPC.Engines;
using UIC.Engines;

namespace UIC
{
    public class CPCOwnerManager : CPC.Engines.ICpcEnginesManagerOwner
    {
        /// <summary>
        /// Installs a new instance as the static owner of CpcEnginesManager. Calling it again
        /// replaces the earlier instance.
        /// </summary>
        static public void Init()
        {
            CPC.Engines.CpcEnginesManager.Owner = new CPCOwnerManager();
        }

        public EnginesSettings.EAc3PlaybackWay GetDefaultAc3Way()
        {
            return CPC.CpcApi.Owner.GetDefaultAc3Way();
        }

        public bool IsAc3PossibleForProgEngine()
        {
            return CPC.CpcApi.Owner.IsAc3PossibleForProgEngine();
        }

        /// <summary>
        /// Only NewMediaPlayer keeps the caller's graph. Every other playback way is forced onto
        /// the media-player graph before the CPC owner creates the engine from that graph's
        /// UnsafeID.
        /// </summary>
        public CPC.Engines.BaseXtvEngine Engines_CreatePlaybackEngine(BaseEngine.GraphID graphID, EPlaybackEngineType way, ref string error)
        {
            if (way != EPlaybackEngineType.NewMediaPlayer)
                graphID = BaseEngine.GraphID.MediaPlayerGraphID();
            return CPC.CpcApi.Owner.Engines_CreatePlaybackEngine(graphID.UnsafeID, way, ref error);
        }

        /// <summary>
        /// The CPC owner's thread helpers take an Action, so the SimpleEventHandler is wrapped in a
        /// lambda that invokes it when the UI thread runs it. The two methods below use the same
        /// wrapping.
        /// </summary>
        public void Threads_UIRun(NoPCL.SimpleEventHandler action)
        {
            CPC.CpcApi.Owner.Threads_UIRun(new Action(() => action()));
        }

        public void Threads_AsyncUIRun(NoPCL.SimpleEventHandler action)
        {
            CPC.CpcApi.Owner.Threads_AsyncUIRun(new Action(() => action()));
        }

        public void Threads_AlwaysAsyncUIRun(NoPCL.SimpleEventHandler action)
        {
            CPC.CpcApi.Owner.Threads_AlwaysAsyncUIRun(new Action(() => action()));
        }

        public bool Threads_IsAppNotStoped()
        {
            return UIC.UicApi.Owner.Threads_IsAppNotStoped();
        }

        public void IAppMainWindow_SetAppCaption(BaseTypes.Channel ch, string fname)
        {
            UIManager.MainUIManager.AppMainWindow.IAppMainWindow_SetAppCaption(ch, fname);
        }

        public bool CheckAndShowLimitMessage()
        {
            return CPC.UI.ProVersionRegistration.CheckAndShowLimitMessage();
        }

        public void Dlg_OnRecordErrorMessag(BaseEngine.ERecordResult rr, string fname)
        {
           CPC.Actions.StartRecord.OnRecordErrorMessag(rr, fname);
        }

        public void Dlg_SpeedResult(int frames, int durationMS, int scale100ms)
        {
            // frameM holds frames per second multiplied by 1000. For example, 250 frames over
            // 10000 ms gives 25000, which is shown as "25.0". The duration string is split the
            // same way, so 10000 ms becomes "10.0".
            int frameM = (int)((1000.0 * 1000.0 * frames) / durationMS);
            string fps = string.Format("{0}.{1}", frameM / 1000, frameM % 1000);
            string sec = string.Format("{0}.{1}", durationMS / 1000, durationMS % 1000);
            string message = string.Format(CPC.Loc.GetString("Speed test result"), frames, sec, fps);
            if (scale100ms > 0)
            {
                // sc100 is scale100ms × 2.5, shown with two implied decimals. For example,
                // scale100ms = 40 gives "[scale 0.40ms 1.0%]". The line is appended only when
                // scale100ms is positive.
                int sc100 = (int)(scale100ms * (2.5));
                string scaleMsg = string.Format("\n[scale {0}.{1}ms {2}.{3}%]", scale100ms / 100, scale100ms % 100, sc100 / 100, sc100 % 100);
                message += scaleMsg;
            }
            // The result is shown through the error message box with an empty caption.
            CPC.CpcApi.UICOwner.MessageBox_Error("", message);
        }

        public void Dlg_ImpossibleInRecord()
        {
            CPC.CpcApi.UICOwner.MessageBox_Error(CPC.Loc.GetString("Caption_Error"), CPC.Loc.GetString("It is impossible to stop the channel during record"));
        }

        public void Dlg_ErrorText(string error)
        {
            CPC.CpcApi.UICOwner.MessageBox_Error(CPC.Loc.GetString("Caption_Error"), error);
        }
        public void Dlg_NoSource()
        {
            CPC.CpcApi.UICOwner.MessageBox_Error(CPC.Loc.GetString("Caption_Error"), CPC.Loc.GetString("NoSourceError"));
        }

        public void Dlg_PlaybackError(string fname)
        {
            CPC.CpcApi.UICOwner.MessageBox_Error(CPC.Loc.GetString("Caption_Error"), CPC.Loc.GetString("File playback error") + "\n" + fname);
        }

        public void Dlg_NotSupportError(bool ac3, string typeOrNull)
        {
            string msg = CPC.Loc.GetString("Caption_Error");
            // Every "AC3" in the localized text is replaced with the reported type name. The
            // dialog pairs a no-op default action with a "Short manual" button, which opens the
            // AC3 manual when ac3 is true and the general manual otherwise.
            string body = CPC.Loc.GetString("Type not supported Msg").Replace("AC3", typeOrNull);
            CPC.CpcApi.Owner.MessageBox_WithCustom(msg, body,
                new CpcApi.SimpleHandler(() => { }),
                CPC.Loc.GetString("Short manual"),
                new CpcApi.SimpleHandler(() => { CPC.CpcApi.Owner.System_OpenUrl(ac3 ? CPC.Helpers.StartUrls.MeldaTra_Com_Manual_ac3 : CPC.Helpers.StartUrls.MeldaTra_Com_Manual); })
                );
        }

        public void Dlg_OnReminder(SReminderParams p)
        {
            // CompareIDes returning 0 means the current channel on the current graph is the
            // reminder's channel, so no popup is shown. Otherwise the reminder parameters travel
            // to the DoReminder popup as the dialog's Tag.
            if (CPC.Engines.CurrentChannelStore.UI_GetCurrent_ChannelID(BaseEngine.GraphID.Current()).CompareIDes(p.m_ChannelID) == 0)
            {
                CPC.Engines.Log.WriteLine("Skip reminder becase already on channel");
                return;
            }

            DialogParams dp = new DialogParams();
            dp.Tag = p;
            UIC.UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.DoReminder, dp);
        }

        public bool GetUIChListStateIsAllChannels()
        {
            return CPC.UI.UIChList.State.IsAllChannels;
        }

        public bool GetIsChannelsHistory()
        {
            return UIOptions.bChannelsHistory;
        }

        public bool Engines_IsChromecastEnabled()
        {
            return CPC.CpcApi.Owner.Engines_IsChromecastEnabled();
        }

        public int GetCodecsPossible()
        {
            return (int)UIC.UicApi.Owner.GetAdcEngines().GetCodecsPossible();
        }

        public string LocGetString(string s)
        {
            return CPC.Loc.GetString(s);
        }

        public bool IsUseGlobalVolume()
        {
            // Global volume is used on every display except GoogleTV.
            return !CPC.UI.DisplayState.IsGoogleTV;
        }

        public int GetDefaultVolume()
        {
            return -1;
        }

        public BaseTypes.LanguageID GetLocDefaultLanguageID()
        {
            return CPC.Loc.DefaultLanguageID;
        }

        public ChList.Node FindNodeInTrees(BaseTypes.Channel ch)
        {
            return CPC.UI.UIChList.UiChannelList._AL.FindNodeInTrees(ch);
        }

            public void CloseApp()
        {
           CPC.CpcApi.Owner.System_CloseApp();
        }

        public void Sleep()
        {
            ActionsManager._m.Execute(EAction.Sleep);
        }

        public ProgDvbCommon.EngineFunctions.IChannelInformationFromStreamOwner GetIChannelInformationFromStreamOwner()
        {
            return CPC.CPCMainManager._m;
        }

        public void SendRemoteControlKey(string key)
        {
            ActionsManager._m.ExecuteActionByCommandLineOrRc(key, "", true);
        }

        public void System_TryRunAceStreamEngine()
        {
            CpcApi.Owner.System_TryRunAceStreamEngine();
        }

        public nint GetMainWinHandleForEngineStart()
        {
            return CpcApi.Owner.GetMainWinHandleForEngineStart();
        }

        public Engines.ProgEngine.UIPlayerForProgEngine.Manager CreatePlayerForProgEngineManager(Engines.ProgEngine.ProgDvbEngineGraph en, Engines.ProgEngine.EnginePlatformApi api)
        {
            // Each call builds a fresh manager bound to the given engine graph and platform API.
            return new UIPlayerForProgEngineManager(en, api);
        }
    }
}
