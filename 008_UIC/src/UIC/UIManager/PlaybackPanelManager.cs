/*
 * Holds at most one playback panel, created through UicApi.Owner and shared through the static
 * instance _m. It forwards resume, suspend and rotate to that panel. Every access to the panel
 * happens under a lock on this object, so the properties and methods can be called from different
 * threads.
 */
using CPC;
using UIC.UIElemetModels;
using CPC.UI;

namespace UIC.UIManager
{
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
        /// An existing panel is kept when it is already the requested kind, and replaced when its
        /// IsTV() equals isRadio, which means it is the other kind. Stop runs inside the lock,
        /// which is allowed because C# locks are re-entrant on the same thread. The method always
        /// returns true.
        /// </summary>
        public bool Start(bool isRadio, EVideoPanelMode m)
        {
            lock (this)
            {
                LastPanelMode = m;
                if (_PlaybackPanel != null)
                {
                    if (_PlaybackPanel.IsTV() == isRadio)
                        Stop();
                    else return true;
                }
                _PlaybackPanel = UicApi.Owner.CreatePlaybackPanel(isRadio);
            }
            return true;
        }
        /// <summary>
        /// Once the panel is gone, the background manager is told the current video panel mode.
        /// </summary>
        public void Stop()
        {
            lock (this)
            {
                if (_PlaybackPanel != null)
                {
                    _PlaybackPanel.Destroy();
                    _PlaybackPanel = null;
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
        /// The PIP action: shows or hides the picture-in-picture window of the playback.
        /// </summary>
        public void ActionPipRealization(ProgDvbCommon.MultiChannel.EPipToggleMode mode)
        {
            // the picture-in-picture window is the host window made small (as the system PIP of
            // Android), showing the channel that plays
            if (!UicApi.Owner.MultiWindow_IsSupported() || (!IsPlayback && !CPC.Engines.Main.IsAnyPlayback()))
            {
                // Beep when the platform has no multi-window support or nothing is playing, either
                // here or in the engine.
                UicApi.Owner.MessageBeep();
                return;
            }
            // Toggles the window: while it is small it is made fullscreen, and otherwise the small
            // window is requested.
            bool small = UicApi.Owner.MultiWindow_GetFullscreenMode() == UicApi.EFullScreenMode.SmallWindowLikeAndroidPip;
            UicApi.Owner.MultiWindow_SetFullscreen(small);
        }
    }
}
