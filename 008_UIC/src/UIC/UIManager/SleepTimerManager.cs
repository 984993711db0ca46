/*
 * Sleep-timer state machine driven by OnTimer. While waiting, once more than
 * UIOptions.SleepTimerDelay minutes have passed since lastEvent and nothing is recording, it shows
 * the SleepTimer dialog. If DELAY_TIME seconds then pass, it exits the app. Any user event during
 * the message goes back to waiting and closes the dialog through OnCloseDialog.
 */
using System;
using CPC;
using NoPCL;
using UIC.PopupDialogs;
using UIC.UIElemetModels;
using CPC.Actions;

namespace UIC.UIManager
{
    class SleepTimerManager
    {
        enum EState
        {
            WaitTime,
            Message,
            Closing,
        }
        EState _State = EState.WaitTime;
        DateTime _StartMessageTime;
        
        internal static SimpleEventHandler OnCloseDialog;

        /// <summary>
        /// End of the countdown, read by SleepTimerMessageBox, which compares it with
        /// DateTime.UtcNow, so now should be UTC.
        /// </summary>
        internal static DateTime FinishMessageBoxTime;
        internal const int DELAY_TIME = 10;// in seconds
        internal static bool bEnabledForInctanseOfApp = false;

        public void OnTimer(DateTime lastEvent, DateTime now)
        {
            if( _State == EState.WaitTime)
            {
                int delayMin = CPC.UIOptions.SleepTimerDelay;
                
                // A delay of 0 or less, or the flag being off, turns the timer off. For example,
                // with 30, the message appears once more than 30 minutes have passed since
                // lastEvent.
                if( bEnabledForInctanseOfApp && delayMin > 0 && TimeSpan.FromMinutes(delayMin) < now - lastEvent)
                {
                    if( ! CPC.Engines.Main.IsAnyRecords())
                    {
                        _State = EState.Message;
                        _StartMessageTime = now ;
                        DialogParams p = new DialogParams();
                        FinishMessageBoxTime = now + TimeSpan.FromSeconds(DELAY_TIME);
                        p.Text = CPC.Loc.GetString("SleeptimerDlg1")  + "\n" 
                            + CPC.Loc.GetString("SleeptimerDlg2");

                        UicApi.Owner.PopupBaseUIElemetsDlg( UIC.PopupDialogs.EUIElementsDialogID.SleepTimer, p)  ;
                    }
                }
            }
            else if( _State == EState.Message)
            {
                if( now - _StartMessageTime > TimeSpan.FromSeconds(DELAY_TIME))
                {
                    // Closing is not left again here. MessageBox._bForceCloseWithoutDialog is set
                    // before Exit, which is queued to the UI thread.
                    _State = EState.Closing;
                    MessageBox._bForceCloseWithoutDialog = true;
                    CpcApi.Owner.Threads_AsyncUIRun(() => ActionsManager._m.Execute( EAction.Exit));
                }
            }
        }
        public void OnAnyEvent()
        {
            if( _State == EState.Message)
            {
                _State = EState.WaitTime;
                if( OnCloseDialog != null)
                OnCloseDialog();
            }

        }
    }
}
