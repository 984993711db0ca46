/*
 * Popup that shows the sleep-timer text with a live countdown of the seconds left before exit. A
 * 500 ms timer refreshes the text on the UI thread. Clicking the text closes the popup, and so
 * does SleepTimerManager.OnCloseDialog when user activity cancels the sleep. BeforeDestory
 * disposes the timer and unsubscribes, undoing what AfterCreateLeftPanel set up.
 */
using System;
using System.Timers;

using CPC;
using UIC.UIElemetModels;
using UIC.PopupDialogs;

namespace UIC.UIManager
{
    public class SleepTimerMessageBox : PopupDialogs.PopupUIElemetsBaseContext
    {
        LabelModel _Text;
        string _FormatText;

        DialogParams _Params;

        System.Timers.Timer _Timer = new System.Timers.Timer(500);

        public SleepTimerMessageBox (PopupDialogs.DialogParams p)
        {
            _Params = p;
        }

        public override string GetCaption()
        {
            return "";
        }
        
        public override string GetOKButtomCaptionOrNull()
        {
            return null;
        }
        public override string GetCancelCaption()
        {
            // A cancel button is offered only when the dialog params carry an OKEvent; there is
            // never an OK button.
            return _Params.OKEvent != null ? CPC.Loc.GetString("Button_Cancel") : null; 
        }
        public override string GetCustomButtomCaptionOrNull()
        {
            return _Params.CustomText;
        }
        public override void InitElemets(MyBundle state, UIC.UIElemetModels.UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
        {
            base.InitElemets(state, cr, owner);
            _FormatText = _Params.Text;
            
            _Text = new LabelModel(this, Creater.RootGroup, "",true,true,false);
            UpdateText();
            _Text.AddtOnClick(() => {
                owner.IPopupPopupUIElemetsContextOwner_Close();});
        }
        /// <summary>
        /// Adding 0.5 s before truncating rounds to the nearest second, so 4.6 s left shows 5. Past
        /// the end it shows 0. The number replaces "{0}" in the text.
        /// </summary>
        void UpdateText ()
        {
            int sec = (int)( (SleepTimerManager.FinishMessageBoxTime - DateTime.UtcNow + TimeSpan.FromSeconds(0.5)).TotalMilliseconds / 1000 );
            
            if( sec < 0) sec = 0;
            _Text.SetText( _FormatText.Replace("{0}", sec.ToString()));

        }
        void OnManagerClose()
        {
            _PopupOwner.IPopupPopupUIElemetsContextOwner_Close();
        }

        

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a worker thread, so the update is posted to the UI
        /// thread. The null check covers updates queued before BeforeDestory cleared the timer, and
        /// any exception from the update is discarded.
        /// </summary>
        private void ElapsedTimer(object sender, ElapsedEventArgs e)
        {
            CpcApi.Owner.Threads_AlwaysAsyncUIRun(() =>
            {
                try{
                    if( _Timer != null)
                    {
                        UpdateText();
                    }
                }catch{}
            });
        }

        public override void AfterCreateLeftPanel()
        {
            _Timer.Elapsed +=  new ElapsedEventHandler(ElapsedTimer);
            _Timer.Enabled = true;
            SleepTimerManager.OnCloseDialog += OnManagerClose;
        }

        public override void BeforeDestory()
        {
            if(_Timer != null)_Timer.Dispose();
            _Timer = null;
            SleepTimerManager.OnCloseDialog -= OnManagerClose;
        }
    }
}
