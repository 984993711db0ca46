using BaseEngine;
using BaseTypes;

namespace CPC.Engines
{
    /// <summary>
    /// What the engines layer needs from the UI above it (UIC.CPCOwnerManager): engine creation,
    /// the UI thread, dialogs, options and the channel lists.
    /// </summary>
    public interface ICpcEnginesManagerOwner
    {
        EnginesSettings.EAc3PlaybackWay GetDefaultAc3Way();
        bool IsAc3PossibleForProgEngine();

        /// <summary>
        /// Creates a playback engine of the given kind; null with error set when it cannot.
        /// </summary>
        BaseXtvEngine Engines_CreatePlaybackEngine(GraphID graphID, EPlaybackEngineType way, ref string error);

        void Threads_UIRun(NoPCL.SimpleEventHandler action);
        void Threads_AsyncUIRun(NoPCL.SimpleEventHandler action);
        void Threads_AlwaysAsyncUIRun(NoPCL.SimpleEventHandler action);
        bool Threads_IsAppNotStoped();

        void IAppMainWindow_SetAppCaption(Channel ch, string fname);

        /// <summary>
        /// The licence gate of paid features: false (after telling the user) when the feature is
        /// not allowed.
        /// </summary>
        bool CheckAndShowLimitMessage();

        void Dlg_OnRecordErrorMessag(ERecordResult rr, string fname);
        void Dlg_SpeedResult(int frames, int durationMS, int scale100ms);
        void Dlg_ImpossibleInRecord();
        void Dlg_ErrorText(string error);
        void Dlg_NoSource();
        void Dlg_PlaybackError(string fname);
        void Dlg_NotSupportError(bool ac3, string typeOrNull);
        void Dlg_OnReminder(ProvidersEngine.Scheduler.SReminderParams p);

        bool GetUIChListStateIsAllChannels();
        bool GetIsChannelsHistory();
        bool Engines_IsChromecastEnabled();
        int GetCodecsPossible();
        string LocGetString(string s);
        bool IsUseGlobalVolume();

        /// <summary>
        /// The volume to start with; -1 keeps the last one.
        /// </summary>
        int GetDefaultVolume();
        LanguageID GetLocDefaultLanguageID();
        ChList.Node FindNodeInTrees(Channel ch);

        void CloseApp();
        void Sleep();
        ProgDvbCommon.EngineFunctions.IChannelInformationFromStreamOwner GetIChannelInformationFromStreamOwner();
        void SendRemoteControlKey(string key);
        void System_TryRunAceStreamEngine();
        nint GetMainWinHandleForEngineStart();
    }
}
