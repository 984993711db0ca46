using System;
using CPC.Actions;
using CPC.UI;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIManager;

namespace Example
{
    /// <summary>
    /// The left (menu) panel of the console: each page the program switches to is built from its
    /// page model with the console views and printed.
    /// </summary>
    public class ConsoleLeftMenuPanelManager : LeftMenuPanelManager
    {
        readonly ConsoleViewCreator _Views;
        public LeftMenuPageModelContext Page;

        public ConsoleLeftMenuPanelManager(ConsoleViewCreator views)
        {
            _Views = views;
        }

        protected override void CreateAndSetPanel(ELeftPanelMode mode, MenuPanelInitParams imps)
        {
            if (_MenuPanel != null)
                _MenuPanel.OnDestroy();
            _MenuPanel = null;
            Page = null;
            if (CPC.UI.LeftPanelMode.IsNone(mode))
            {
                ConsoleHost.Say("[menu] closed");
                return;
            }
            int focus = -1;
            string error = null;
            try
            {
                // a new page (a saved state would make the page restore itself from it)
                Page = LeftMenuPageModelContext.Create(mode, null, null, _Views.BeginPage(), imps, ref focus);
            }
            catch (Exception e)
            {
                error = Program.ErrorText(e);
            }
            string sub = imps != null && imps.MenuMode != EMenuMode.None ? " " + imps.MenuMode : "";
            string caption = "";
            if (Page != null)
            {
                try
                {
                    caption = Page.GetCaption();
                }
                catch (Exception e)
                {
                    error = Program.ErrorText(e);
                }
            }
            ConsoleHost.Say("[menu] " + mode + sub + (string.IsNullOrEmpty(caption) ? "" : ": " + caption));
            if (error != null)
                ConsoleHost.Say("  (page not shown: " + error + ")");
            foreach (string l in _Views.RenderLines())
                ConsoleHost.Say("  " + l);
            if (Page != null)
            {
                _MenuPanel = new ConsoleLeftPage(Page);
                // the views exist: the page starts its work
                try
                {
                    Page.AfterCreateLeftPanel();
                    Page.bAfterCreateLeftPanelCalled = true;
                }
                catch (Exception e)
                {
                    ConsoleHost.Say("  (page not started: " + Program.ErrorText(e) + ")");
                }
            }
        }

        public override void SetMenuCaption(string s)
        {
            ConsoleHost.Say("[menu caption] " + s);
        }
    }

    /// <summary>
    /// A page model in the left panel: the panel's buttons and keys go to it.
    /// </summary>
    class ConsoleLeftPage : BaseLeftPage
    {
        readonly LeftMenuPageModelContext _Page;

        public ConsoleLeftPage(LeftMenuPageModelContext page)
        {
            _Page = page;
        }

        public override string GetCaption() { return _Page.GetCaption(); }
        public override void OnUpdateOfParameter(MenuPanelInitParams imps) { _Page.OnUpdateOfParameter(imps); }
        public override void OnVideoPanelChanged(EVideoPanelMode mode, ChList.Node node) { _Page.OnVideoPanelChanged(mode, node); }
        public override void OnDestroy() { _Page.BeforeDestory(); }
        public override bool SendMenuPanelCommand(EMenuPanelCommands cmd) { return _Page.SendMenuPanelCommand(cmd); }
        public override bool OnMenuButton() { return _Page.OnMenuButton(); }
        protected override bool IsCancelBackButton() { return _Page.IsCancelBackButton(); }

        /// <summary>
        /// OK applies the page (it stays open when it refuses); cancel lets the page undo.
        /// </summary>
        protected override bool OnDialogButton(EMenuPanelDialogButton btn, bool isHardwareKey)
        {
            if (btn == EMenuPanelDialogButton.OK)
                return _Page.DoSelfOK(isHardwareKey) == LeftMenuPageModelContext.EResult.NoClose;
            if (btn == EMenuPanelDialogButton.Cancel)
                return _Page.OnCancel();
            return false;
        }
    }

    /// <summary>
    /// The caption over the menu panel: a page that sets its caption prints it.
    /// </summary>
    public class ConsoleMenuCaption : LeftMenuPanelCaptionModel
    {
        public string LastCaption;

        public ConsoleMenuCaption() : base(MainUIManager._m)
        {
        }

        public override void SetCaption(string s)
        {
            LastCaption = s;
            ConsoleHost.Say("[menu caption] " + s);
        }
    }

    /// <summary>
    /// The video panel of the console prints its mode.
    /// </summary>
    public class ConsoleVideoPanelManager : VideoPanelManager
    {
        protected override void CreateAndSetPanel(EVideoPanelMode mode, MenuPanelInitParams imps)
        {
            ConsoleHost.Say("[video] " + mode);
        }
    }

    /// <summary>
    /// The search line of the console prints what it would show.
    /// </summary>
    public class ConsoleChannelSearchManager : ChannelSearchManager
    {
        public override void SwitchSearchModeView(ESearchMode mode, MyKeycode key)
        {
            _SearchMode = mode;
        }

        public override bool IsSeachModeVisible()
        {
            return _SearchMode != ESearchMode.Disabled;
        }
    }

    /// <summary>
    /// The playback panel (TV or radio) of the console.
    /// </summary>
    public class ConsolePlaybackPanel : PlaybackPanelManager.IPlaybackPanelBase
    {
        readonly bool _Radio;

        public ConsolePlaybackPanel(bool isRadio)
        {
            _Radio = isRadio;
            ConsoleHost.Say("[playback panel] " + (_Radio ? "radio" : "TV"));
        }

        public bool IsTV() { return !_Radio; }
        public void Destroy() { ConsoleHost.Say("[playback panel] closed"); }
        public bool OnResume() { return true; }
        public void OnSuspend() { }
        public void OnRotate() { }
    }
}

namespace Example
{
    /// <summary>
    /// The OSD over the console's video panel: the panels it would draw are printed; the
    /// timeshift bar is the program's own model, driven by the OSD's keys.
    /// </summary>
    public class ConsoleOsdManager : UIC.OSD.OSDManager
    {
        /// <summary>
        /// No animation on a console: a panel that would fade out goes at once.
        /// </summary>
        protected override void DoHideWithAnimation(AnimationManager.EEffect effect)
        {
            ToNoneOrRecordMode();
        }

        protected override void CreateAndSetPanels(EMode m, EAction initParam, AnimationManager.EEffect effect)
        {
            if (_BottomPanel != null)
                _BottomPanel.OnDestroy();
            _BottomPanel = null;
            if (m == EMode.None || m == EMode.NoneButHideAnimation)
                return;
            ConsoleHost.Say("[osd] " + m + (m == EMode.InfoTextMsg || m == EMode.InfoTextNetStatus ? ": " + g_LastTextInfoLine : ""));
            if (m == EMode.Timeshift_Auto || m == EMode.Timeshift_Manual)
            {
                _BottomPanel = new ConsoleTimeshiftPanel(this);
                _BottomPanel.OnInitParamEvent(initParam);
            }
        }
    }

    /// <summary>
    /// The timeshift bar of the OSD (UIC.OSD.TimeShiftTrackBarModel).
    /// </summary>
    class ConsoleTimeshiftPanel : UIC.OSD.BaseBottomPanel, UIC.OSD.ITimeShiftTrackBarView
    {
        readonly UIC.OSD.TimeShiftTrackBarModel _Model;

        public ConsoleTimeshiftPanel(UIC.OSD.IOSDPanelOwner osd) : base(osd)
        {
            _Model = new UIC.OSD.TimeShiftTrackBarModel(this);
            _Model._Inited = true;
        }

        public void InvalidateFromModel() { }
        public override bool IsTimeShiftVisible() { return true; }
        public override bool IsPossibleForAutoHide() { return !_Model.IsTrakingMode; }
        public override void OnInitParamEvent(EAction action) { _Model.OnInitParamEvent(action); }
        public override void OnDestroy() { _Model.OnDestroy2(); }

        public override bool OsdOnKeypress(MyKeycode key, bool isDown, ref bool ProcessByGui)
        {
            return _Model.OsdOnKeypress(key, isDown);
        }
    }
}
