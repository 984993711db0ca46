/*
 * Keeps a time-shift track bar in step with the HybridTimeShift engine, and turns remote keys,
 * repeat buttons and touch drags into seeks. Begin, end, buffer level and view time are copied
 * from the engine under _csTime. UpdateCurrentTime then moves the cursor, the OSD clock and the
 * current EPG event. A key step puts the model in RemoteControl state and starts a 2 second timer;
 * when that timer fires or Enter is pressed, ApplyCurrentTimeToEngine seeks and returns to Normal
 * state. A touch sets Touch state on mouse down and seeks on mouse up, and each seek passes the
 * next generation number so engine notifications carrying another generation are ignored.
 */
using System;

using CrossPlatformCpp;
using CPC;
using CPC.Actions;
using CPC.Engines;
using CPC.Customization;
using BaseEngine;
using EPG.Data;
using BaseTypes;
using EPG;
using CPC.UI;
using UIC.OSD;
using UIChList = CPC.UI.UIChList;

namespace UIC.OSD
{
    /// <summary>
    /// TrackBar controller
    /// </summary>
    public class TimeShiftTrackBarModel
    {
        /// <summary>
        /// EPG event under the cursor, set by UpdateCurrentTime through FindEpgEvent; it is null
        /// when there is no current channel or no event covers the time.
        /// </summary>
        private EpgEvent _CurrentEpgEvent;
        /// <summary>
        /// Raised by UpdateCurrentTime with the cursor time while tracking, or with
        /// DateTime.MinValue in Normal state, together with the event found for that time.
        /// </summary>
        public delegate void OnChangedCurrentEpgEventByTimeshiftMovingHandler(DateTime utcTime, EpgEvent ev);

        public event OnChangedCurrentEpgEventByTimeshiftMovingHandler OnChangedCurrentEpgEventByTimeshiftMoving = null;

        public bool _Enabled = true;

        /// <summary>
        /// Generation of the last seek this model asked for. -1 means not yet known, and the next
        /// engine notification's generation is then adopted; OnSetChannel sets it back to -1.
        /// </summary>
        private int _TimeShiftGeneration;//sync by engine


        public DateTime _UtcBeginTime;
        public DateTime _UtcEndTime;
        public DateTime _UtcCurrentTime;
        public DateTime _UtcLastViewTime;
        /// <summary>
        /// Used share of the buffer, from 0 to 1, taken from the engine's percent value. While it
        /// lies strictly between about 0.0001 and 0.999, it stretches the time scale so that begin
        /// to end covers only that share of the width.
        /// </summary>
        public float _BufferLevel;

        public EState _State;
        /// <summary>
        /// Pixels left free at each end of the bar; every pixel/time conversion subtracts it from
        /// both sides.
        /// </summary>
        public float _HorPadding;
        public float _VertPadding;
        /// <summary>
        /// Smallest seek distance accepted by TryMoveToNewTime; IsTimeshiftPressent requires a
        /// buffer longer than twice this span.
        /// </summary>
        public static TimeSpan _MinStep = TimeSpan.FromSeconds(3);
        /// <summary>
        /// Boxed value used only as a lock; it guards the begin, end, buffer and view time fields
        /// that are written from engine notifications.
        /// </summary>
        public object _csTime = 1;
        /// <summary>
        /// Queued UI work and timer callbacks act only while this is true; OnDestroy2 clears it, so
        /// callbacks arriving after teardown do nothing.
        /// </summary>
        public bool _Inited = false;

        private ITimeShiftTrackBarView _View;

        /// <summary>
        /// One-shot timer that applies the key-moved cursor to the engine 2 seconds after the last
        /// key step.
        /// </summary>
        private System.Threading.Timer _KeyTimer = null;
        private object _csKeyTimer = 1;

        /// <summary>
        /// Repeats key
        /// </summary>
        private object _csKeyRepeatsTimer = 1;
        private System.Threading.Timer _KeyRepeatsTimer = null;
        /// <summary>
        /// Direction of the last repeat button, read by OnKeyRepeatsTimer on each tick.
        /// </summary>
        private bool _LastKeyIsNext = false;

        public enum EState { Normal, Touch, RemoteControl };
        /// <summary>
        /// Subscribes to engine state changes and seeds the fields from the engine. The generation
        /// starts at -1 so the first notification is adopted, and OnDestroy2 must be called to
        /// unsubscribe.
        /// </summary>
        public TimeShiftTrackBarModel(ITimeShiftTrackBarView v)
        {
            this._View = v;

            HybridTimeShift._m.AfterTimeShiftStateChanged += AfterTimeShiftStateChanged;

            this._TimeShiftGeneration = -1;


            var m = HybridTimeShift._m;

            this._UtcBeginTime = m.UtcBeginTime;
            this._UtcEndTime = m.UtcEndTime;
            this._BufferLevel = m.BufferUsedInPecent / 100.0f;
            this._UtcLastViewTime = m.UtcViewTime;
            UpdateCurrentTime(m.UtcViewTime);// memo: UpdateCurrentTime - sets: _UtcCurrentTime, _CurrentEpgEvent
        }

        //  ============================================================

        public void MyKeyPressEventProc(object sender, MyKeycode key, bool isDown, int repeats, ref bool handled)
        {
            // Enter is always offered to OsdOnKeypress, which pauses playback in Normal state. The
            // other keys are taken only while the cursor is being moved, so in Normal state they
            // keep their usual meaning.
            MyKeycode key2 = MyKeycodes.Update(key);

            switch (key2)
            {
                case MyKeycode.Enter:
                    if (this.OsdOnKeypress(key2, isDown)) handled = true;
                    break;

                case MyKeycode.Back:
                case MyKeycode.DpadLeft:
                case MyKeycode.DpadRight:
                case MyKeycode.MediaStop:
                case MyKeycode.MediaPause:
                case MyKeycode.MediaPlay:
                case MyKeycode.MediaPlayPause:
                    if (this._State != EState.Normal)
                    {
                        if (this.OsdOnKeypress(key2, isDown)) handled = true;
                    }
                    break;
            }
        }

        public bool IsTimeshiftPressent()
        {
            // True only when more than 0.1% of the buffer is used and the buffer spans more than 6
            // seconds, which is two minimum steps.
            return this._BufferLevel > 0.001f && this._UtcEndTime - this._UtcBeginTime > _MinStep + _MinStep;
        }

        public void UpdateTime()
        {
            // Engine values are not copied while the user steps or drags the cursor, so they
            // cannot overwrite the chosen position.
            if (IsTrakingMode) return;// не надо, у нас тут отдельная жизнь
            var m = HybridTimeShift._m;
            lock (this._csTime)
            {
                this._UtcBeginTime = m.UtcBeginTime;
                this._UtcEndTime = m.UtcEndTime;
                this._BufferLevel = m.BufferUsedInPecent / 100.0f;
                this._UtcLastViewTime = m.UtcViewTime;// memo: не UtcNow()- быстрее ((
            }
            // The cursor follows the engine view time on the UI thread. UpdateCurrentTime reports
            // a change only past half a second, so small drifts cause no redraw.
            CpcApi.Owner.Threads_AsyncUIRun(() =>
            {
                if (this._Inited)
                {
                    if (this.UpdateCurrentTime(this._UtcLastViewTime))
                    {
                        this._View.InvalidateFromModel();
                    }
                }
            });
        }

        public void OnInitParamEvent(object initParam)
        {
            //memo: начальное значение актиона для переключения каналов

            if (initParam is EAction)
            {
                // An EAction passed when the page opens is run as a key-down, so the bar opens
                // already stepping in that direction.
                DoAction((EAction)initParam, true);
            }
        }

        private void AfterTimeShiftStateChanged(int generation)
        {
            //memo: for thread-safety
            CpcApi.Owner.Threads_AsyncUIRun(() =>
            {
                // This check runs on the UI thread, so a notification queued before OnDestroy2
                // does nothing.
                if (this._Inited)
                {
                    bool FirstRun = false;
                    // After construction or OnSetChannel the generation is -1. The first
                    // notification's generation is then taken, and the view always redraws.
                    if (this._TimeShiftGeneration == -1)
                    {
                        this._TimeShiftGeneration = generation;
                        FirstRun = true;
                    }
                    // Notifications with a generation other than the accepted one are dropped, and
                    // none apply while the cursor is being moved by key or touch.
                    if (this._State == EState.Normal && (this._TimeShiftGeneration == generation)) // ignore obsolete notification
                    {
                        var m = HybridTimeShift._m;
                        // Compared before UpdateTime, which overwrites these fields, so the result
                        // shows whether the engine values differ from what was last drawn.
                        bool updateView = (this._UtcBeginTime != m.UtcBeginTime || this._UtcEndTime != m.UtcEndTime || this._UtcLastViewTime != m.UtcViewTime) || FirstRun;
                        //memo: TimeShift state Can be changed not for us!
                        this.UpdateTime();

                        if (updateView) this._View.InvalidateFromModel();
                    }
                }
            });
        }

        public void OnDestroy2()
        {
            // Cleared first so that timer callbacks and queued UI work already in flight see it
            // and stop.
            this._Inited = false;
            lock (this._csKeyTimer)
            {
                if (this._KeyTimer != null) this._KeyTimer.Dispose();
                this._KeyTimer = null;
            }
            lock (this._csKeyRepeatsTimer)
            {
                if (this._KeyRepeatsTimer != null) this._KeyRepeatsTimer.Dispose();
                this._KeyRepeatsTimer = null;
            }
            lock (HybridTimeShift._m)
            {
                HybridTimeShift._m.AfterTimeShiftStateChanged -= this.AfterTimeShiftStateChanged;
            }
        }

        public bool IsTrakingMode // remote controle state
        {
            get
            {
                return this._State != EState.Normal;
            }
        }

        private bool IsRecording
        {
            get
            {
                // Seeking is refused while the current graph reports any recording.
                var g = Main.GetCurrentGraph();
                return g != null && g.IsAnyRecordingInGraph() != null;
            }
        }

        private void Timer_OnKey()
        {
            lock (this._csKeyTimer)
            {
                // Each key step restarts the 2 second countdown, so the seek is applied only after
                // keys stop for 2 seconds; a period of 0 makes the timer fire once.
                if (this._KeyTimer == null) this._KeyTimer = new System.Threading.Timer(this.TimerProc, this, 2000, 0);
                else this._KeyTimer.Change(2000, 0);// new start
            }
        }

        internal void Timer_Stop()
        {
            lock (this._csKeyTimer)
            {
                if (this._KeyTimer != null)
                {
                    this._KeyTimer.Dispose();
                    this._KeyTimer = null;
                }
            }
        }

        private void TimerProc(object state)
        {
            if (this._Inited)
            {
                // The timer thread only posts work. _Inited is checked again on the UI thread
                // because teardown may happen in between.
                CpcApi.Owner.Threads_AsyncUIRun(() => { if (this._Inited) this.ApplyCurrentTimeToEngine(); });
            }
        }

        public void DoLeft()
        {
            // Both a known cursor time and no recording are required; otherwise the error sound
            // plays.
            if (this._UtcCurrentTime != DateTime.MinValue && !IsRecording)
            {
                this._State = EState.RemoteControl;
                DateTime newTime;
                lock (this._csTime)
                {
                    // Example with a 30 second step: a cursor at 10:20:00 goes to 10:19:30. If
                    // that falls before the provider buffer start, it is raised to the buffer
                    // start.
                    newTime = this._UtcCurrentTime - HybridTimeShiftCommon.m_TimeshiftStep;
                    DateTime g = HybridTimeShift._m.ProviderBufferStartOrBegin;
                    if (newTime < g) newTime = g;
                }
                // If the move is half a second or less, as when already at the clamp limit, the
                // timer is not restarted and nothing redraws.
                if (this.UpdateCurrentTime(newTime))
                {
                    this.Timer_OnKey();

                    this._View.InvalidateFromModel();
                }
            }
            else
            {
                UicApi.Owner.GetUiSoundApi().PlayError();
            }
        }

        public void DoRight()
        {
            if (this._UtcCurrentTime != DateTime.MinValue && !IsRecording)
            {
                this._State = EState.RemoteControl;
                DateTime newTime = this._UtcCurrentTime + HybridTimeShiftCommon.m_TimeshiftStep;
                // Forward steps are clamped to the current UTC time.
                DateTime g = DateTime.UtcNow;
                if (newTime > g) newTime = g;
                if (this.UpdateCurrentTime(newTime))
                {
                    this.Timer_OnKey();
                    this._View.InvalidateFromModel();
                }
            }
            else
            {
                UicApi.Owner.GetUiSoundApi().PlayError();
            }
        }

        public void DoStart()
        {
            // For IsFile2 sources this key switches to the previous channel of the global list
            // instead of seeking. If there is no previous node, it falls through to seeking.
            if (HybridTimeShift._m.IsFile2)// memo: Custom UIC, NOT in OSD
            {
                ChList.ChannelTree trees = ChList.ChannelList._m.GetCurrentTree();
                ChList.Node node = UIChList.State.CurrentNode;
                if (node != null) node = trees.GetGlobalPrevNode(node);
                if (node != null)
                {
                    UIC.LeftMenuPages.ChannelListPageModel.SetChannelByNode(node);
                    return;
                }
            }


            if (this._UtcCurrentTime != DateTime.MinValue && !IsRecording)
            {
                this._State = EState.RemoteControl;
                DateTime newTime = this._UtcBeginTime;
                {
                    EpgChannel c = EpgInstance.MainStorage.CurrentEpgChannel;
                    if (c != null)
                    {
                        // Jumps to the start of the event under the cursor. If the cursor already
                        // sits exactly on that start and an earlier event exists, it jumps to the
                        // previous event's start instead. Example: with events at 10:00 and 11:00,
                        // a cursor at 11:20 goes to 11:00, and a second press goes to 10:00. With
                        // no channel or no event, the target stays _UtcBeginTime.
                        int pos = c.Events.FindEventForTime(this._UtcCurrentTime);
                        if (pos >= 0)
                        {
                            if (this._UtcCurrentTime == c.Events[pos].UtcTime && pos > 0)
                            {
                                newTime = c.Events[pos - 1].UtcTime;
                            }
                            else
                            {
                                newTime = c.Events[pos].UtcTime;
                            }
                        }
                    }
                }

                // The target is raised to the provider buffer start, so pressing at the buffer
                // start gives no change and plays the error sound.
                DateTime g2 = HybridTimeShift._m.ProviderBufferStartOrBegin;
                if (newTime < g2) newTime = g2;

                if (newTime != this._UtcCurrentTime)
                {
                    if (this.UpdateCurrentTime(newTime))
                    {
                        this.Timer_OnKey();
                        this._View.InvalidateFromModel();
                    }
                }
                else
                {
                    UicApi.Owner.GetUiSoundApi().PlayError();
                }
            }
            else
            {
                UicApi.Owner.GetUiSoundApi().PlayError();
            }
        }

        public void DoEnd()
        {
            // For IsFile2 sources this key switches to the next channel of the global list instead
            // of seeking. If there is no next node, it falls through to seeking.
            if (HybridTimeShift._m.IsFile2)// memo: Custom UIC, NOT in OSD
            {
                ChList.ChannelTree trees = ChList.ChannelList._m.GetCurrentTree();
                ChList.Node node = UIChList.State.CurrentNode;
                if (node != null) node = trees.GetGlobalNextNode(node);
                if (node != null)
                {
                    UIC.LeftMenuPages.ChannelListPageModel.SetChannelByNode(node);
                    return;
                }
            }


            if (this._UtcCurrentTime != DateTime.MinValue && !IsRecording)
            {
                this._State = EState.RemoteControl;
                DateTime newTime = this._UtcEndTime;
                EpgChannel c = EpgInstance.MainStorage.CurrentEpgChannel;
                if (c != null)
                {
                    // Moves to the start of the next event, but never past now. A negative search
                    // result gives pos + 1 = 0, so the first event is used. With no next event,
                    // the target stays _UtcEndTime.
                    int pos = c.Events.FindEventForTime(this._UtcCurrentTime);
                    if (pos + 1 < c.Events.Count)
                    {
                        newTime = c.Events[pos + 1].UtcTime;
                        if (DateTime.UtcNow < newTime) newTime = DateTime.UtcNow;
                    }
                }
                // This clamp also covers the _UtcEndTime default.
                DateTime g = DateTime.UtcNow;
                if (newTime > g) newTime = g;

                if (newTime != this._UtcCurrentTime)
                {
                    if (this.UpdateCurrentTime(newTime))
                    {
                        this.Timer_OnKey();
                        this._View.InvalidateFromModel();
                    }
                }
                else
                {
                    UicApi.Owner.GetUiSoundApi().PlayError();
                }
            }
            else
            {
                UicApi.Owner.GetUiSoundApi().PlayError();
            }
        }

        /// <summary>
        /// Returns true for every time-shift action even on key-up, so the release is consumed as
        /// well; the move itself runs only on key-down.
        /// </summary>
        private bool DoAction(EAction act, bool isDown)
        {
            switch (act)
            {
                case EAction.TimeShiftLeft:
                    if (isDown) this.DoLeft();
                    return true;
                case EAction.TimeShiftRight:
                    if (isDown) this.DoRight();
                    return true;
                case EAction.TimeShiftStart:
                    if (isDown) this.DoStart();
                    return true;
                case EAction.TimeShiftEnd:
                    if (isDown) this.DoEnd();
                    return true;
            }
            return false;
        }

        public bool OsdOnKeypress(MyKeycode key, bool isDown)
        {
            // A key bound to a time-shift action is handled through DoAction before the raw key
            // checks below.
            BaseAction actTmp = ActionsManager._m.FindActionByKeycode(key);
            if (actTmp != null)
            {
                if (DoAction(actTmp.GetID(), isDown)) return true;
            }

            switch (MyKeycodes.Update(key))
            {
                case MyKeycode.DpadLeft:
                    if (isDown) this.DoLeft();
                    return true;

                case MyKeycode.DpadRight:
                    if (isDown) this.DoRight();
                    return true;

                case MyKeycode.Back:
                    // Back returns to Normal state and redraws; in Normal state it is not
                    // consumed.
                    if (this._State != EState.Normal)
                    {
                        if (isDown)
                        {
                            this._State = EState.Normal;
                            this._View.InvalidateFromModel();
                        }
                        return true;
                    }
                    break;

                case MyKeycode.Enter:
                    // In RemoteControl state Enter applies the cursor at once; otherwise it runs
                    // the Pause action.
                    if (this._State == EState.RemoteControl)
                    {
                        if (isDown) this.ApplyCurrentTimeToEngine();//запустить применение
                        return true;
                    }
                    else
                    {
                        if (isDown) CPC.Actions.ActionsManager._m.Execute(EAction.Pause);
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// //запустить применение в движке
        /// </summary>
        private void ApplyCurrentTimeToEngine()
        {
            // Stops the pending key timer so that the same seek is not issued again when it fires.
            this.Timer_Stop();
            this._State = EState.Normal;
            if (this._UtcCurrentTime != DateTime.MinValue)
            {
                DateTime seekTime = this._UtcCurrentTime;
                // A target within 5 seconds of the channel's current time is not sent, so a cursor
                // left near the playing position does not cause a seek.
                if (Math.Abs((seekTime - ChannelTime.UtcNow()).TotalSeconds) > 5) //без перемотки видео, WAS - MinStep
                {
                    // The request carries the next generation, and the model adopts it only when
                    // the engine accepts it. Later notifications for the new position then pass
                    // the check in AfterTimeShiftStateChanged.
                    if (HybridTimeShift._m.NavChangePosition(seekTime, this._TimeShiftGeneration + 1))
                    {
                        this._TimeShiftGeneration++;
                    }
                }
            }
        }

        public void OnSetChannel()
        {
            // After a channel change the generation is unknown again, so the next notification is
            // adopted whatever its number.
            this._State = EState.Normal;
            this._TimeShiftGeneration = -1;
            this._View.InvalidateFromModel();
        }

        //  если утекло - выставляем. Время отображается!  =================
        public bool UpdateCurrentTime(DateTime time)
        {
            DateTime oldTime = this._UtcCurrentTime;
            // Changes of half a second or less are ignored and return false; callers use that to
            // skip timer restarts and redraws.
            if (Math.Abs((time - oldTime).TotalSeconds) > 0.5)
            {
                this._UtcCurrentTime = time;

                // While tracking, a cursor outside the window recenters the window and keeps its
                // width. Example: with a window of 10:00 to 10:30, a cursor at 09:50 gives 09:35
                // to 10:05.
                if (this.IsTrakingMode)
                {
                    if (this._UtcCurrentTime < this._UtcBeginTime)
                    {
                        TimeSpan delt = this._UtcEndTime - this._UtcBeginTime;
                        this._UtcBeginTime = this._UtcCurrentTime - TimeSpan.FromTicks(delt.Ticks / 2);
                        this._UtcEndTime = this._UtcBeginTime + delt;
                    }
                    if (this._UtcCurrentTime > this._UtcEndTime)
                    {
                        TimeSpan delt = this._UtcEndTime - this._UtcBeginTime;
                        this._UtcBeginTime = this._UtcCurrentTime - TimeSpan.FromTicks(delt.Ticks / 2);
                        this._UtcEndTime = this._UtcBeginTime + delt;
                    }
                }

                // The OSD clock shows the cursor time while moving, and is given MinValue in
                // Normal state.
                OSDManager._m.DoClockViewSetCustomTime(this._State == EState.Normal ? DateTime.MinValue : time);
                var ev = this.FindEpgEvent(time);
                this._CurrentEpgEvent = ev;
                if (this.OnChangedCurrentEpgEventByTimeshiftMoving != null)
                {
                    this.OnChangedCurrentEpgEventByTimeshiftMoving(this.IsTrakingMode ? this._UtcCurrentTime : DateTime.MinValue, ev);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public void TryMoveToNewTime(DateTime utcNewTime)
        {
            this.Timer_Stop();
            // Targets closer than _MinStep, 3 seconds, to the channel's current time are not sent;
            // the distance is compared in ticks.
            if ((Math.Abs((utcNewTime - ChannelTime.UtcNow()).Ticks)) >= _MinStep.Ticks)
            {
                if (HybridTimeShift._m.NavChangePosition(utcNewTime, this._TimeShiftGeneration + 1))
                {
                    this._TimeShiftGeneration++;
                }
            }
        }

        private EpgEvent FindEpgEvent(DateTime time)
        {
            EpgChannel curChannel = EpgInstance.MainStorage.CurrentEpgChannel;
            if (curChannel == null) return null;
            int num = curChannel.Events.FindEventForTime(time);
            return num >= 0 ? curChannel.Events[num] : null;
        }

        /// <summary>
        /// Half a second in ticks; a time scale shorter than this makes the conversions return 0.
        /// </summary>
        private static long _HalfSecondsTick = TimeSpan.FromMilliseconds(500).Ticks;
        /// <summary>
        /// - clock time intr
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public float TimeToIntMarker(DateTime t, double Width)
        {
            // Maps a time to an x pixel. It returns -1 when the time is at or before begin, when
            // the bar has no width, or when the point falls outside the padded area. Example:
            // width 200, padding 10, a 30 minute window and buffer level 0.5 give a 60 minute
            // scale over 180 pixels, so begin + 15 min maps to 10 + 15 × 180 / 60 = 55.
            float ret = -1;
            lock (this._csTime)
            {
                if (t <= this._UtcBeginTime) return -1;
                double w = (float)(Width - this._HorPadding * 2);
                if (w <= 0) return -1;
                double dd = this._UtcEndTime.Ticks - this._UtcBeginTime.Ticks;
                if (this._BufferLevel > 0.0001f && this._BufferLevel < 0.999f)
                {
                    // Dividing by the buffer level stretches the scale so the filled part takes
                    // only that share of the width.
                    dd = (float)(dd / this._BufferLevel);
                }
                // A scale under half a second gives 0 rather than -1.
                if (dd < _HalfSecondsTick) return 0; //((((
                ret = (float)(this._HorPadding + (t - this._UtcBeginTime).Ticks * w / dd);
            }
            if (ret < this._HorPadding) return -1;
            else if (ret > Width - this._HorPadding) return -1;
            return ret;
        }

        /// <summary>
        /// - mouses intr
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public double TimeToIntCursor(DateTime t, double Width)
        {
            // Same mapping as TimeToIntMarker, but out-of-range times are clamped to the padded
            // edges so the cursor always has a place. A scale under half a second still gives 0.
            float ret = 0;
            lock (this._csTime)
            {
                if (t <= this._UtcBeginTime) return this._HorPadding;
                double w = (float)(Width - this._HorPadding * 2);
                if (w <= 0) return this._HorPadding;
                double dd = this._UtcEndTime.Ticks - this._UtcBeginTime.Ticks;
                if (this._BufferLevel > 0.0001f && this._BufferLevel < 0.999f)
                {
                    dd = (float)(dd / this._BufferLevel);
                }
                if (dd < _HalfSecondsTick) return 0; //((((
                ret = (float)(this._HorPadding + (t - this._UtcBeginTime).Ticks * w / dd);
            }
            if (ret < this._HorPadding) return this._HorPadding;
            else if (ret > Width - this._HorPadding) return Width - this._HorPadding;
            return ret;
        }

        public DateTime IntToTime(float left, float Width)
        {
            // Inverse of TimeToIntCursor: pixels left of the padding give begin, and pixels at or
            // past the usable width give end. Its buffer thresholds are 0.001 and 0.99. Using the
            // TimeToIntMarker example, x = 55 gives 45 of 180 pixels on a 60 minute scale, so
            // begin + 15 min.
            lock (_csTime)
            {
                left -= this._HorPadding;
                if (left <= 0) return this._UtcBeginTime;
                int w = (int)(Width - this._HorPadding * 2);
                if (left >= w) return this._UtcEndTime;
                if (w <= 0) return this._UtcBeginTime;
                DateTime dd = this._BufferLevel < 0.001f ? this._UtcEndTime : (this._BufferLevel < 0.99f ? this._UtcBeginTime + TimeSpan.FromTicks((long)((this._UtcEndTime.Ticks - this._UtcBeginTime.Ticks) / this._BufferLevel)) : this._UtcEndTime);
                return this._UtcBeginTime + TimeSpan.FromTicks((long)((dd - this._UtcBeginTime).Ticks * left / w));
            }
        }

        //  ============================================================

        public void View_OnMove(double v, double Width)
        {
            // x1 is the cursor pixel before the move; the view redraws only when the pixel
            // changes.
            double x1 = this.TimeToIntCursor(this._UtcCurrentTime, Width);
            double x2 = this.TimeToIntCursor(this._UtcEndTime, Width);
            // The drag is held at the pixel of _UtcEndTime, so the cursor cannot pass the buffered
            // end.
            if (v > x2) v = x2;
            if (this.UpdateCurrentTime(this.IntToTime((float)v, (float)Width)))
            {

                double x3 = this.TimeToIntCursor(this._UtcCurrentTime, Width);
                if (x3 != x1)
                {
                    this._View.InvalidateFromModel();
                }
            }
        }

        public void View_OnMouseUp(double x, double y, double Width, double Height)
        {
            // Only a release that follows a mouse down in Touch state seeks.
            if (this._State == EState.Touch)
            {
                this._State = EState.Normal;
                this._View.InvalidateFromModel();

                double d2 = Height;
                double di = Width;

                // A release is accepted within half the bar height around the bar on every side;
                // further away it beeps and no seek happens.
                if (x > -Height / 2 && x < Width + d2 / 2 && y > -d2 / 2 && y < Height + d2 / 2)
                {
                    if (x < 0)
                    {
                        x = 0;// ложные клики, но недалеко от горизонта WinRT
                    }
                    if (x > di) // не может быть на WinRT
                    {
                        di--;
                    }

                    //оптимизация тяжелого кода в UI потоке не актуальна
                    var newTime = this.IntToTime((float)x, (float)Width);
                    // The seek is posted to run later on the UI thread rather than inside the
                    // mouse handler.
                    CpcApi.Owner.Threads_AlwaysAsyncUIRun(() =>
                    {
                        this.TryMoveToNewTime(newTime);
                    });
                }
                else
                {
                    UicApi.Owner.MessageBeep();
                }
            }
        }

        public void View_OnMouseDown(double x, double Width)
        {
            // A touch cancels any pending key-driven apply.
            Timer_Stop();

            BaseXtvGraph g = Main.GetCurrentGraph();
            RecordProcessID recp = g == null ? null : g.IsAnyRecordingInGraph();
            // Seeking by touch is refused with a beep while the graph is recording.
            if (recp == null)
            {
                this._State = EState.Touch;
                double x0 = this.TimeToIntCursor(this._UtcCurrentTime, Width);
                if (this.UpdateCurrentTime(this.IntToTime((float)x, (float)Width)))
                {
                    double x1 = this.TimeToIntCursor(this._UtcCurrentTime, Width);
                    if (x1 != x0)
                    {
                        this._View.InvalidateFromModel();
                    }
                }
            }
            else
            {
                UicApi.Owner.MessageBeep();
            }
        }

        public void RepeatKeyTimer_OnButtonUp(bool isNext)
        {
            lock (this._csKeyRepeatsTimer)
            {
                // A due time of 4294967294 ms, the largest Timer accepts, with period -1 parks the
                // timer without disposing it, so the next button down can restart it with Change.
                if (this._KeyRepeatsTimer != null) this._KeyRepeatsTimer.Change(4294967294L, -1L);// stop
            }
        }

        public void RepeatKeyTimer_OnButtonDown(bool isNext)
        {
            // The first step happens at once; the timer adds the repeats.
            if (isNext) this.DoRight();
            else this.DoLeft();
            lock (this._csKeyRepeatsTimer)
            {
                this._LastKeyIsNext = isNext;
                // Auto repeat starts on every platform except Window: the first repeat comes after
                // 1 second, then one every 150 ms.
                if (GlobalUI.CpcPlatform != ECpcPlatform.Window) // memo: repeat on M8A bug
                {
                    // memo: Q_NEXT maybe running
                    if (this._KeyRepeatsTimer == null) this._KeyRepeatsTimer = new System.Threading.Timer(OnKeyRepeatsTimer, this, 1000, 150);
                    else this._KeyRepeatsTimer.Change(1000, 150);
                }
            }
        }

        private void OnKeyRepeatsTimer(object o)
        {
            if (this._Inited)
            {
                // Stops the apply timer on each tick, and the DoLeft or DoRight call then restarts
                // it, so the seek waits until 2 seconds after the last repeat.
                this.Timer_Stop();
                CpcApi.Owner.Threads_UIRun(() =>
                {
                    if (this._Inited)
                    {
                        if (this._LastKeyIsNext) this.DoRight();
                        else this.DoLeft();
                    }
                });
            }
        }
    }
}
