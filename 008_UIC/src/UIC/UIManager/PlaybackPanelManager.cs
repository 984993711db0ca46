using CPC;
using UIC.UIElemetModels;
using CPC.UI;

namespace UIC.UIManager
{
    /// <summary>
    /// Holds at most one playback panel, TV or radio; every access is locked on the instance.
    /// </summary>
    public class PlaybackPanelManager
    {
        public interface IPlaybackPanelBase
        {
            bool IsTV();
            void Destroy();
            bool OnResume();
            void OnSuspend();
            void OnRotate();
        }
        private IPlaybackPanelBase _PlaybackPanel = null;
        public EVideoPanelMode LastPanelMode = EVideoPanelMode.NoneExt;
        public bool IsTvPlayback
        {
            get
            {
                lock (this)
                {
                    return _PlaybackPanel != null && _PlaybackPanel.IsTV();
                }
            }
        }
        public bool IsPlayback
        {
            get
            {
                lock (this)
                {
                    return _PlaybackPanel != null;
                }
            }
        }

        public static PlaybackPanelManager _m = new PlaybackPanelManager();
        /// <summary>
        /// A running panel of the wanted kind is kept and Start returns early. Otherwise the panel
        /// is stopped and a new one created. Start always returns true.
        /// </summary>
        public bool Start(bool isRadio, EVideoPanelMode m)
        {
            lock (this)
            {
                LastPanelMode = m;
                if (_PlaybackPanel != null)
                {
                    // IsTV() equal to isRadio means the running panel is of the other kind.
                    if (_PlaybackPanel.IsTV() == isRadio)
                        Stop();
                    else return true;
                }
                _PlaybackPanel = UicApi.Owner.CreatePlaybackPanel(isRadio);
            }
            return true;
        }
        public void Stop()
        {
            lock (this)
            {
                if (_PlaybackPanel != null)
                {
                    _PlaybackPanel.Destroy();
                    _PlaybackPanel = null;
                    // The background is told about the mode change only when a panel was actually
                    // destroyed.
                    UicApi.Owner.BackgroudManager_OnChangeMode(MainUIManager._m.IUIMainApi_VideoPanel_GetMode());
                }
            }
        }
        public void OnResume()
        {
            lock (this)
            {
                if (_PlaybackPanel != null)
                {
                    _PlaybackPanel.OnResume();
                }
            }
        }
        public void OnSuspend()
        {
            lock (this)
            {
                if (_PlaybackPanel != null)
                {
                    _PlaybackPanel.OnSuspend();
                }
            }
        }

        public void OnRotate()
        {
            lock (this)
            {
                if (_PlaybackPanel != null)
                {
                    _PlaybackPanel.OnRotate();
                }
            }
        }

        /// <summary>
        /// The PIP action: shows or hides the picture-in-picture window of a second channel.
        /// </summary>
        public void ActionPipRealization(ProgDvbCommon.MultiChannel.EPipToggleMode mode)
        {
            // FILL: caller CPC/Actions/PIP.cs:50 (after CpcEnginesManager.Owner.CheckAndShowLimitMessage()
            // allowed it), mode CheckOnOffOnly. When a second (PIP) graph is running
            // (ProgDvbCommon.MultiChannel.MultiChannelManagerBase.g_MultiChannelManagerBase lists the
            // engine's graphs; the PIP one is not the current graph) stop it and hide its window;
            // otherwise start the current channel (CPC.Engines.Main.GetCurrentChannel()) or the one
            // under the list cursor in a new graph of the engine and show it in the small window the
            // host offers (UicApi.Owner; on Android the system PIP, EFullScreenMode.SmallWindowLikeAndroidPip).
            // Beep (UicApi.Owner.MessageBeep) when the engine cannot run a second graph.
            throw new System.NotImplementedException("FILL");
        }
    }
}
