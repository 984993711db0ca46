using System;
using System.IO;
using BaseEngine;
using BaseTypes;
using CPC.Engines;
using EPG;
using EPG.Data;
using UIC.OSD;
using Xamarin.Forms;
using GraphPlaybackInfo = BaseEngineCP.GraphPlaybackInfo;

namespace ProgFTV.OSD
{
    /// <summary>
    /// The channel info of the OSD: the number and name of the channel that plays (the file name
    /// when a file plays), its current and next guide events when the guide has them, and the
    /// playback state when it is an error.
    /// </summary>
    public class ChannelInfoPanel : BaseBottomPanel
    {
        public readonly StackLayout Root = new StackLayout() { AutomationId = "info" };
        readonly Label _Channel = new Label() { AutomationId = "channel" };
        readonly Label _Now = new Label() { AutomationId = "now" };
        readonly Label _Next = new Label() { AutomationId = "next" };
        readonly Label _State = new Label() { AutomationId = "state" };

        public ChannelInfoPanel(IOSDPanelOwner osd) : base(osd)
        {
            Root.Children.Add(_Channel);
            Root.Children.Add(_Now);
            Root.Children.Add(_Next);
            Root.Children.Add(_State);
            OnUpdate();
        }

        public override void OnUpdate()
        {
            Channel ch = Main.GetCurrentChannel();
            SetText(_Channel, ChannelText(ch));
            EpgEvent now = null;
            EpgEvent next = null;
            EpgChannel ec = ch == null ? null : EpgInstance.MainStorage.GetEpgChannel(ch);
            if (ec != null)
            {
                lock (ec)
                {
                    now = ec.unsafeGetEventByOrder(EEventOrder.Current, DateTime.UtcNow);
                    next = ec.unsafeGetEventByOrder(EEventOrder.Next, DateTime.UtcNow);
                }
            }
            SetText(_Now, EventText("now", now));
            SetText(_Next, EventText("next", next));
            SetText(_State, ErrorText());
        }

        /// <summary>
        /// The guide moves on and the state may turn to an error while the panel stays up.
        /// </summary>
        public override void OnTimer()
        {
            CPC.CpcApi.Owner.Threads_UIRun(OnUpdate);
        }

        static void SetText(Label l, string s)
        {
            l.Text = s;
            l.IsVisible = !string.IsNullOrEmpty(s);
        }

        static string ChannelText(Channel ch)
        {
            if (ch == null)
            {
                string f = Main.GetPlaybackFileName();
                return string.IsNullOrEmpty(f) ? "" : Path.GetFileName(f);
            }
            return (ch.m_ChannelNumber > 0 ? ch.m_ChannelNumber + " " : "") + ch.m_Caption;
        }

        static string EventText(string what, EpgEvent ev)
        {
            if (ev == null)
                return "";
            return what + " " + ev.UtcTime.ToLocalTime().ToString("HH:mm") + "-" + ev.UtcEndTime.ToLocalTime().ToString("HH:mm")
                + " " + ev.GetDefaultCaption(CPC.Loc.DefaultLanguageID);
        }

        /// <summary>
        /// The state keeps its error code to itself: the code comes from the engine's last
        /// playback info, which the state is set from.
        /// </summary>
        static string ErrorText()
        {
            PlaybackState s = Main.GetCurrentState();
            if (s == null || !s.IsError)
                return "";
            GraphPlaybackInfo gpi = GraphPlaybackInfo.LastVaule;
            if (gpi == null || (int)gpi.Signal.m_NetworkStatus >= 0)
                return "Playback error";
            return s.GetNetworkTextState(gpi.Signal.m_NetworkStatus, 0, -1);
        }
    }
}
