/*
 * Keeps the current video panel mode and the panel object built for it. Subclasses build the panel
 * in CreateAndSetPanel, whose base version does nothing. SetMode rebuilds the panel only on a real
 * mode change and then updates the app header and the left menu caption. Lifecycle, back and menu
 * calls go to the panel when one exists. The mode is saved to a bundle and restored from it.
 */
using CPC;
using CPC.Engines;
using CPC.UI;
using UIC.UIElemetModels;
using UI = CPC.UI;
namespace UIC.UIManager
{
    public class VideoPanelManager
    {
        /// <summary>
        /// Set only during the SetMode call inside OnRestoreInstanceState, so a CreateAndSetPanel
        /// override can read the saved state then; it is null at other times.
        /// </summary>
        protected MyBundle _InstanceState;
        protected BaseVideoPanel _VideoPanel = null;

        private EVideoPanelMode _VideoPanelMode = EVideoPanelMode.Unknow;

        public EVideoPanelMode VideoPanelMode
        {
            get { return _VideoPanelMode; }
        }

        public bool IsPanelPressent
        {
            get { return _VideoPanel != null; }
        }

        public void OnSaveInstanceState(MyBundle state)
        {
            state.PutInt("VideoPanelMode", (int)VideoPanelMode);
        }
        /// <summary>
        /// NoneNone is the default when the bundle holds no mode, and noVideo forces NoneExt.
        /// Restoring the mode that is already current builds nothing, because SetMode returns
        /// early.
        /// </summary>
        public void OnRestoreInstanceState(MyBundle state, bool noVideo)
        {
            _InstanceState = state;
            CPC.UI.EVideoPanelMode mode = (UI.EVideoPanelMode)state.GetInt("VideoPanelMode", (int)CPC.UI.EVideoPanelMode.NoneNone);
            if (noVideo)
            {
                mode = UI.EVideoPanelMode.NoneExt;
            }

            SetMode(mode, new UI.MenuPanelInitParams());

            _InstanceState = null;
        }

        /// <summary>
        /// In NoneExt mode the panel is not asked to handle Back.
        /// </summary>
        public bool OnBackPressed2(EBackType bt, bool isHardwareKey)
        {
            if (_VideoPanel != null && _VideoPanelMode != UI.EVideoPanelMode.NoneExt)
            {
                if (_VideoPanel.OnBackPressed(bt, isHardwareKey)) return true;
            }
            return false;
        }

        public bool OnMenuButton()
        {
            if (_VideoPanel == null) return false;
            return _VideoPanel.OnMenuButton();

        }


        public void SendVideoPanelCommand(EVideoPanelsCommands cmd)
        {
            if (_VideoPanel != null)
            {
                _VideoPanel.SendVideoPanelCommand(cmd);
            }
        }

        /// <summary>
        /// Rebuilds the NoneExt panel even when NoneExt is already current, because it skips
        /// SetMode's same-mode check; the header and caption updates are skipped too.
        /// </summary>
        public void UpdateAfterScale()
        {
            _VideoPanelMode = UI.EVideoPanelMode.NoneExt;

            CreateAndSetPanel(UI.EVideoPanelMode.NoneExt, new UI.MenuPanelInitParams());
            if (_VideoPanel != null) _VideoPanel.AfterCreatePanel();
        }


        protected virtual void CreateAndSetPanel(EVideoPanelMode mode, UI.MenuPanelInitParams imps)
        {

        }
        
        public void SetMode(EVideoPanelMode mode, UI.MenuPanelInitParams imps)
        {
            if (_VideoPanelMode == mode) return;
            _VideoPanelMode = mode;
            // The app header is hidden only in Video2 mode.
            AppMainWindowManager._m.SetNeedAppHeader(mode != EVideoPanelMode.Video2);
             CreateAndSetPanel( mode, imps);
            if (_VideoPanel != null) _VideoPanel.AfterCreatePanel();

            MainUIManager.LeftMenuPanelCaptionModel.UpdateState2(MainUIManager.LeftMenuPanelManager.LeftPanelMode, MainUIManager.LeftMenuPanelManager.IsMainMenuNow(), VideoPanelMode);
        }

        public void OnBeforeDestroy()
        {
            if (_VideoPanel != null) _VideoPanel.OnBeforeDestoryView();
        }
        public void OnAfterDestroy()
        {
            if (_VideoPanel != null) _VideoPanel.OnAfterDestoryView();
        }

        public void OnResume()
        {
            PlaybackPanelManager._m.OnResume();
            if (_VideoPanel != null) _VideoPanel.OnResume();
        }
        public void OnSuspend()
        {
            PlaybackPanelManager._m.OnSuspend();
            if (_VideoPanel != null) _VideoPanel.OnSuspend();
        }

        /// <summary>
        /// Goes back to the starting Unknow mode, which runs CreateAndSetPanel for it.
        /// </summary>
        public void OnReset()
        {
            SetMode(EVideoPanelMode.Unknow, new UI.MenuPanelInitParams());
        }
    }
}
