/*
 * Implements press-and-hold stepping on the time-shift track bar. A button down steps once
 * immediately, then starts or re-arms a timer that fires after 1000 ms and every 150 ms after
 * that. Each tick stops the model's timer and steps again in the last direction on the UI thread.
 * Button up parks the timer and OnDestroy disposes it; a lock guards the timer shared with the
 * timer thread.
 */
using System.Threading;


namespace UIC.OSD
{
    public class KeyRepeatsHelper
    {
        object _csKeyRepeatsTimer = new object();
        System.Threading.Timer _KeyRepeatsTimer = null;
        bool _LastKeyIsNext = false;
        
        TimeShiftTrackBarModel _TimeShiftTrackBarModel;

        public KeyRepeatsHelper(TimeShiftTrackBarModel m)
        {
            _TimeShiftTrackBarModel = m;
        }
        public void RepeatKeyTimer_OnButtonUp(bool isNext)
        {
            lock (_csKeyRepeatsTimer)
            {
                if (_KeyRepeatsTimer != null)
                    _KeyRepeatsTimer.Change(0xfffffffe, System.Threading.Timeout.Infinite);
            }
        }

        public void RepeatKeyTimer_OnButtonDown(bool isNext)
        {
            if (isNext)
                _TimeShiftTrackBarModel.DoRight();
            else
                _TimeShiftTrackBarModel.DoLeft();
            lock (_csKeyRepeatsTimer)
            {
                _LastKeyIsNext = isNext;
                if (_KeyRepeatsTimer == null)
                    _KeyRepeatsTimer = new System.Threading.Timer(OnKeyRepeatsTimer, this, 1000, 150);
                else
                    _KeyRepeatsTimer.Change(1000, 150);
            }
        }
        void OnKeyRepeatsTimer(object o)
        {
            if (_TimeShiftTrackBarModel._Inited)
            {
                _TimeShiftTrackBarModel.Timer_Stop();
                CPC.CpcApi.Owner.Threads_UIRun(delegate() 
                {
                    // _Inited is checked again because the model may have changed state between
                    // the tick and the UI-thread run.
                    if (_TimeShiftTrackBarModel._Inited)
                    {
                        UIC.UIManager.MainUIManager.AutoHideMenuPanel.OnKeyEvent();
                        if (_LastKeyIsNext)
                            _TimeShiftTrackBarModel.DoRight();
                        else
                            _TimeShiftTrackBarModel.DoLeft();
                    }
                });
            }
        }
        public void OnDestroy()
        {
            lock (_csKeyRepeatsTimer)
            {
                if (_KeyRepeatsTimer != null)
                    _KeyRepeatsTimer.Dispose();
                _KeyRepeatsTimer = null;
            }
        }
    }
}
