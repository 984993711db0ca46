using CPC.Engines;
using UIC.OSD;
using Xamarin.Forms;
using GraphPlaybackInfo = BaseEngineCP.GraphPlaybackInfo;
using ENetworkConnectionStatus = BaseEngine.ENetworkConnectionStatus;

namespace ProgFTV.OSD
{
    /// <summary>
    /// One line of text over the video: buffering with its percent, the last message or network
    /// status line, the zoom percent, or the volume and mute.
    /// </summary>
    public class TextInfoPanel : BaseBottomPanel
    {
        public enum EKind
        {
            Buffering,
            Line,
            Zoom,
            Volume
        }

        public readonly StackLayout Root = new StackLayout() { AutomationId = "text" };
        readonly Label _Text = new Label() { AutomationId = "line" };
        readonly EKind _Kind;

        public TextInfoPanel(IOSDPanelOwner osd, EKind kind) : base(osd)
        {
            _Kind = kind;
            Root.Children.Add(_Text);
            OnUpdate();
        }

        public override void OnUpdate()
        {
            _Text.Text = MakeText();
        }

        /// <summary>
        /// The buffering percent moves while the panel is up; the other texts come again with
        /// OnUpdate when they change.
        /// </summary>
        public override void OnTimer()
        {
            if (_Kind == EKind.Buffering)
                CPC.CpcApi.Owner.Threads_UIRun(OnUpdate);
        }

        string MakeText()
        {
            switch (_Kind)
            {
                case EKind.Buffering:
                    GraphPlaybackInfo gpi = GraphPlaybackInfo.LastVaule;
                    if (gpi != null && gpi.Signal.m_NetworkStatus == ENetworkConnectionStatus.Buffering && gpi.Signal.m_LevelOrBufferingPercent > 0)
                        return "Buffering " + gpi.Signal.m_LevelOrBufferingPercent + "%";
                    return "Buffering";
                case EKind.Line:
                    return OSDManager.g_LastTextInfoLine ?? "";
                case EKind.Zoom:
                    return Main.g_IVideoWindow == null ? "Zoom" : "Zoom " + Main.g_IVideoWindow.IVideoWindow_GetZoom() + "%";
                case EKind.Volume:
                    return "Volume " + Audio._m.VolumeRaw + (Audio._m.bMute ? " mute" : "");
            }
            return "";
        }
    }
}
