using BaseTypes;
using CPC.Engines;
using CPC.Helpers;
using ProgDvbCommon;
using UIC.UIManager;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The panel of what plays, under the pages of the video panel. For TV it is the video window
    /// and the video panel of the player: the player's view goes into its surface, which shows
    /// the zoom and the manual ratio; for radio it shows the channel.
    /// </summary>
    public class PlaybackPanelForms : PlaybackPanelManager.IPlaybackPanelBase, IVideoPanelOfPlayer, IVideoWindow
    {
        readonly Grid _Place;
        readonly bool _IsRadio;
        readonly ContentView _View = new ContentView() { AutomationId = "playback" };
        readonly ContentView _Surface = new ContentView();
        readonly Label _State = new Label();

        int _Zoom = 100;
        Ratio _Ratio = Ratio.Unknow();
        ELetterBox _LetterBox = ELetterBox.Def;
        int _VideoWidth = 0;
        int _VideoHeight = 0;
        Ratio _VideoRatio = Ratio.Unknow();

        public PlaybackPanelForms(Grid place, bool isRadio)
        {
            _Place = place;
            _IsRadio = isRadio;
            Grid content = new Grid();
            if (isRadio)
            {
                content.Children.Add(new StackLayout() { Children = { new Label() { Text = "radio" }, _State } });
                OnSetChannel(Main.GetCurrentChannel(), false);
                Main.OnSetChannel += OnSetChannel;
            }
            else
            {
                content.Children.Add(_Surface);
                content.Children.Add(_State);
                Apply();
                Main.g_IVideoWindow = this;
                Main.SetVideoPanelInterface(this);
            }
            _View.Content = content;
            _Place.Children.Insert(0, _View);
        }

        /// <summary>
        /// Radio: the caption of the channel that plays.
        /// </summary>
        void OnSetChannel(Channel ch, bool forceShowChannelInfo)
        {
            _State.Text = ch == null ? "" : ch.m_Caption;
        }

        /// <summary>
        /// The zoom scales the surface; its width is scaled again so that the picture shows in
        /// the manual ratio instead of its own. A channel with the default letterbox takes the
        /// Video options page's.
        /// </summary>
        void Apply()
        {
            double scaleX = 1;
            double own = _VideoRatio.Value != Ratio.Unknow().Value && _VideoRatio.Y != 0 ? (double)_VideoRatio.X / _VideoRatio.Y
                : _VideoHeight > 0 ? (double)_VideoWidth / _VideoHeight : 0;
            if (_Ratio.Value != Ratio.Unknow().Value && _Ratio.Y != 0 && own > 0)
                scaleX = (double)_Ratio.X / _Ratio.Y / own;
            _Surface.Scale = _Zoom / 100.0;
            _Surface.ScaleX = scaleX;
            _State.Text = string.Format("video zoom {0}% ratio {1} letterbox {2}", _Zoom, RatioFunctions.Ratio2Sting(_Ratio), LetterBoxFunctions.GetLetterBoxCaption(_LetterBox != ELetterBox.Def ? _LetterBox : CPC.UI.VideoOptionsManager.LetterBox));
        }

        #region IPlaybackPanelBase

        public bool IsTV()
        {
            return !_IsRadio;
        }

        public void Destroy()
        {
            if (_IsRadio)
            {
                Main.OnSetChannel -= OnSetChannel;
            }
            else
            {
                if (Main.g_IVideoWindow == this)
                    Main.g_IVideoWindow = null;
                Main.SetVideoPanelInterface(null);
            }
            _Place.Children.Remove(_View);
        }

        public bool OnResume()
        {
            return true;
        }

        public void OnSuspend()
        {
        }

        public void OnRotate()
        {
        }

        #endregion

        #region IVideoWindow

        public void IVideoWindow_SetZoom(int percent)
        {
            _Zoom = percent;
            Apply();
        }

        public int IVideoWindow_GetZoom()
        {
            return _Zoom;
        }

        public void IVideoWindow_SetRatioManual(Ratio ratio)
        {
            _Ratio = ratio;
            Apply();
        }

        public void IVideoWindow_LetterBox(ELetterBox lb)
        {
            _LetterBox = lb;
            Apply();
        }

        public Ratio IVideoWindow_GetRatio()
        {
            return _Ratio;
        }

        /// <summary>
        /// The channel's own zoom, ratio and letterbox, as the zoom, ratio and letterbox actions
        /// store them on the channel.
        /// </summary>
        public void IVideoWindow_OnSetChannel(Channel ch)
        {
            if (ch == null)
                return;
            ch = ChList.ChannelList._m.FindChannel(ch.m_ID) ?? ch;
            _Zoom = ch.m_Zoom >= CPC.Actions.ZoomIn.ZoomMin && ch.m_Zoom <= CPC.Actions.ZoomIn.ZoomMax ? ch.m_Zoom : 100;
            _Ratio = ch.m_Ratio;
            _LetterBox = ch.m_LetterBox;
            Apply();
        }

        #endregion

        #region IVideoPanelOfPlayer

        public void IVideoPanelOfPlayer_OnVideoSize(int w, int h, Ratio ratio, bool notPossibleDoubleResize)
        {
            _VideoWidth = w;
            _VideoHeight = h;
            _VideoRatio = ratio;
            UIC.UicApi.Owner.Threads_UIRun(Apply);
        }

        public void IVideoPanelOfPlayer_OnPlayerEngineConnect(IMySurfaceEvents receiver)
        {
        }

        public void IVideoPanelOfPlayer_OnPlayerEngineDisconnect()
        {
        }

        public void IVideoPanelOfPlayer_RequestRecreateOfSurface()
        {
        }

        public BaseEngineCP.MySurfaceWrapper IVideoPanelOfPlayer_RequestResendOfSurface()
        {
            return null;
        }

        public void IVideoPanelOfPlayer_AsyncThread_InitPlayer()
        {
        }

        public void IVideoPanelOfPlayer_OnPlayerEngineConnect_AddView(object formsView, IMyLayoutInterface api)
        {
            View v = formsView as View;
            if (v != null)
                _Surface.Content = v;
        }

        public void IVideoPanelOfPlayer_OnPlayerEngineDisconnect_RemoveView(object formsView)
        {
            if (_Surface.Content == formsView)
                _Surface.Content = null;
        }

        #endregion
    }
}
