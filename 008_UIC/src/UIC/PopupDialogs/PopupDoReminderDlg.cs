/*
 * Shows a reminder popup and, about ten seconds later, closes it and switches to the reminder's
 * channel. The popup holds the reminder text prefixed by its start time, the channel caption and a
 * countdown label. A thread-pool timer ticks every 500 ms and hands each tick to the UI thread,
 * where the label is refreshed or the popup is closed. _csTimer guards _bWorking and _Timer, so
 * BeforeDestory stops both future ticks and ticks that are already queued on the UI thread.
 */
using System;
using System.Text;

using UIC.UIElemetModels;
using CPC;

namespace UIC.PopupDialogs
{
    class PopupDoReminderDlg : PopupUIElemetsBaseContext
    {
        private ProvidersEngine.Scheduler.SReminderParams m_Params;

        private System.Threading.Timer _Timer;

        private DateTime _UtcEndTime;

        private LabelModel _TimerText;

        private bool _bWorking = true;

        private Object _csTimer = new Object();
        public PopupDoReminderDlg(DialogParams p)
        {
            // The cast throws if Tag holds another type; a null Tag leaves m_Params null, and
            // InitElemets then fails on m_Params.m_Text.
            m_Params = (ProvidersEngine.Scheduler.SReminderParams)p.Tag;
        }

        public override string GetCaption()
        {
            return Loc.GetString("Reminder");
        }

        public override void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
        {
            base.InitElemets(state, cr, owner);

            // The deadline is fixed when the elements are built, not when the dialog object is
            // constructed.
            _UtcEndTime = DateTime.UtcNow + TimeSpan.FromSeconds(10);

            // Only CRLF pairs become spaces; a lone CR or LF stays in the text.
            string text = m_Params.m_Text.Replace("\r\n", " ");
            
            LabelModel timeLabel = new LabelModel(this, Creater.RootGroup, TextWithTime(m_Params.m_UtcStartTime, text), true, true, false);
            
            LabelModel label1 = new LabelModel(this, Creater.RootGroup, GetChannelCaptionIfPossible(m_Params.m_ChannelID), false, true, false);

            Creater.CreateDivLiveView(Creater.RootGroup);

            _TimerText = new LabelModel(this, Creater.RootGroup, "", false, true, false);


            UicApi.Owner.GetUiSoundApi().PlayClick();
        
            if (_Timer == null)
            {
                // First tick after 100 ms, then every 500 ms; the check keeps a repeated
                // InitElemets from starting a second timer.
                _Timer = new System.Threading.Timer(new System.Threading.TimerCallback(OnTimer), this, 100, 500);
            }

        }

        private static Object _cs = new Object();
        private void SetTimerText(int seconds)
        {
            // "{0}" is replaced literally rather than through string.Format, so other braces in
            // the localized text are left alone.
            string t = Loc.GetString("Reminder_TimerText").Replace("{0}", seconds.ToString());
            _TimerText.SetText(t);
        }


        private void OnTimer(Object v)
        {
            // The outer lock drops ticks that arrive after BeforeDestory, so nothing more is
            // posted to the UI thread.
            lock (_csTimer)
            {
                if (!_bWorking) return;

                UicApi.Owner.Threads_UIRun(new Action(() =>
                {
                    lock (_csTimer)
                    {
                        // this could later, and we should check our work is already undone
                        if (_bWorking)
                        {
                            // The cast truncates: with 9.7 s left the label shows 9, and once less
                            // than a second is left n is 0 and the popup closes.
                            int n = (int)(_UtcEndTime - DateTime.UtcNow).TotalSeconds;
                            if (n > 0)
                                SetTimerText(n);
                            else
                            {
                                // The popup is closed first, and only then does DoSelfOK switch
                                // the channel.
                                _PopupOwner.IPopupPopupUIElemetsContextOwner_Close();
                                DoSelfOK(false);
                            }
                        }
                    }
                }));
            }
        }

        public static string GetChannelCaptionIfPossible(BaseTypes.ChannelID it_id)
        {
            BaseTypes.Channel ch = ChList.ChannelList._m.FindChannel(it_id);
            if (ch != null)
            {
                // The caption is wrapped in double quotes; an unknown channel yields an empty
                // label.
                return "\"" + ch.m_Caption + "\"";
            }
            return "";
        }

        public string TextWithTime(DateTime UtcStart, string text)
        {
            // With no start time the whole label is empty, and the reminder text is dropped as
            // well.
            if (UtcStart == DateTime.MinValue) return "";
            // Long texts are cut to 200 characters plus "...": a 250-character text becomes 203
            // characters.
            if (text.Length > 200) text = text.Substring(0, 200) + "...";
            return Tools.TimeFormat.ShortTimeStringUtc(UtcStart) + " " + text;
        }

        public override UIC.LeftMenuPages.LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
        {
            // The channel is looked up again, so a channel removed since the reminder was made
            // causes no switch.
            BaseTypes.Channel channel = ChList.ChannelList._m.FindChannel(m_Params.m_ChannelID);
            if (channel != null)
            {
                CPC.Engines.Main.SetCurrentChannel(new CPC.Engines.SetChannelParams(channel, true));
            }

            // The result is Normal whether or not a channel was found.
            return UIC.LeftMenuPages.LeftMenuPageModelContext.EResult.Normal;
        }

        public override void BeforeDestory()
        {
            try
            {
                // Taking the same lock as OnTimer means a UI-thread callback either finishes first
                // or sees _bWorking false and does nothing.
                lock (_csTimer)
                {
                    _bWorking = false;
                    if (_Timer != null) _Timer.Dispose();
                    _Timer = null;
                }
            }
            catch { }
        }
    }
}
