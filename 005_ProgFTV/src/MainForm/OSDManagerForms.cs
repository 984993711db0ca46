/*
 * Builds the OSD panels of the base manager as Xamarin.Forms views in one shared layer, _Place.
 * CreateAndSetPanels first removes the old bottom panel, makes the panel for the mode, passes it
 * the initial action, and then shows or hides the toolbar. CreateAndSetTopPanel makes the top
 * panel of its mode the same way. Each panel object lives in the inherited _BottomPanel or
 * _TopPanel field, and its view is kept here so it can be taken out of the layer again.
 */
using CPC.Actions;
using CPC.UI;
using ProgFTV.OSD;
using UIC.OSD;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The OSD over the video: the bottom panel of the mode (channel info, a line of text, the
    /// timeshift bar or the equalizer) and the top panel (the recording mark, the clock or the
    /// toolbar), each one view in the OSD layer. The toolbar comes with the channel info modes
    /// that have it and goes with them. There is no animation: a panel that would fade out goes at
    /// once.
    /// </summary>
    public class OSDManagerForms : OSDManager
    {
        /// <summary>
        /// Both panels share this layer; their layout options place them within it.
        /// </summary>
        readonly Layout<View> _Place;
        /// <summary>
        /// The view of the current bottom panel, kept so that hiding removes exactly this view from
        /// _Place.
        /// </summary>
        View _BottomView;
        View _TopView;

        public OSDManagerForms(Layout<View> place)
        {
            _Place = place;
        }

        protected override void CreateAndSetPanels(EMode m, EAction initParam, AnimationManager.EEffect effect)
        {
            // The old bottom panel goes first, so the layer never holds two bottom views.
            HideInfoPanel();
            // A mode not listed leaves no bottom panel, and its initial action then goes nowhere.
            switch (m)
            {
                case EMode.TvChannelInfo_Only:
                case EMode.TvChannelInfo_WithToolbar:
                case EMode.RadioChannelInfo2:
                case EMode.RadioChannelInfoOnlyToolBar:
                    ChannelInfoPanel info = new ChannelInfoPanel(this);
                    SetBottomPanel(info, info.Root);
                    break;
                case EMode.Buffering:
                    SetTextPanel(TextInfoPanel.EKind.Buffering);
                    break;
                case EMode.InfoTextNetStatus:
                case EMode.InfoTextMsg:
                    SetTextPanel(TextInfoPanel.EKind.Line);
                    break;
                case EMode.Zoom_auto:
                case EMode.Zoom_Manual:
                    SetTextPanel(TextInfoPanel.EKind.Zoom);
                    break;
                case EMode.Volume:
                    SetTextPanel(TextInfoPanel.EKind.Volume);
                    break;
                case EMode.Timeshift_Auto:
                case EMode.Timeshift_Manual:
                    TimeshiftPanel timeshift = new TimeshiftPanel(this);
                    SetBottomPanel(timeshift, timeshift.Root);
                    break;
                case EMode.Equalizer:
                    EqualizerPanel equalizer = new EqualizerPanel(this);
                    SetBottomPanel(equalizer, equalizer.Root);
                    break;
            }
            // The initial action reaches the panel only after its view is in the layer.
            if (_BottomPanel != null)
                _BottomPanel.OnInitParamEvent(initParam);
            // The two toolbar modes show the toolbar; every other mode, including those without a
            // bottom panel, goes through HideToolBarToRecordingOrNode.
            if (m == EMode.TvChannelInfo_WithToolbar || m == EMode.RadioChannelInfoOnlyToolBar)
                ShowToolBar(false);
            else
                HideToolBarToRecordingOrNode();
        }

        void SetTextPanel(TextInfoPanel.EKind kind)
        {
            TextInfoPanel text = new TextInfoPanel(this, kind);
            SetBottomPanel(text, text.Root);
        }

        void SetBottomPanel(BaseBottomPanel panel, View view)
        {
            _BottomPanel = panel;
            _BottomView = view;
            // End puts the panel at the bottom of the layer.
            view.VerticalOptions = LayoutOptions.End;
            _Place.Children.Add(view);
        }

        /// <summary>
        /// The effect is ignored.
        /// </summary>
        protected override void DoHideWithAnimation(AnimationManager.EEffect effect)
        {
            ToNoneOrRecordMode();
        }

        protected override void HideInfoPanel()
        {
            // The view is removed before OnDestroy runs, and both fields are cleared, so a second
            // call does nothing.
            if (_BottomView != null)
                _Place.Children.Remove(_BottomView);
            _BottomView = null;
            if (_BottomPanel != null)
                _BottomPanel.OnDestroy();
            _BottomPanel = null;
        }

        /// <summary>
        /// A mode not listed creates no top panel.
        /// </summary>
        protected override void CreateAndSetTopPanel(ETopPanelMode mode)
        {
            switch (mode)
            {
                case ETopPanelMode.Record:
                    RecordTopPanel record = new RecordTopPanel(this);
                    SetTopPanel(record, record.Root);
                    break;
                case ETopPanelMode.Clock:
                    ClockTopPanel clock = new ClockTopPanel(this);
                    SetTopPanel(clock, clock.Root);
                    break;
                case ETopPanelMode.ToolBar:
                    ToolBarTopPanel toolbar = new ToolBarTopPanel(this);
                    SetTopPanel(toolbar, toolbar.Root);
                    break;
            }
        }

        void SetTopPanel(BaseTopPanel panel, View view)
        {
            _TopPanel = panel;
            _TopView = view;
            // Start and End put the top panel in the top right corner.
            view.VerticalOptions = LayoutOptions.Start;
            view.HorizontalOptions = LayoutOptions.End;
            _Place.Children.Add(view);
            // AfterCreate runs once the view is in the layer.
            panel.AfterCreate();
        }

        protected override void HideTopPanel()
        {
            if (_TopView != null)
                _Place.Children.Remove(_TopView);
            _TopView = null;
            if (_TopPanel != null)
                _TopPanel.OnDestroy();
            _TopPanel = null;
        }

        /// <summary>
        /// The program destroys the panels; their views leave the OSD layer here.
        /// </summary>
        public override void OnDoneParentPanel()
        {
            // The base class runs first; after that, only the views are taken out of the layer
            // here.
            base.OnDoneParentPanel();
            if (_BottomView != null)
                _Place.Children.Remove(_BottomView);
            _BottomView = null;
            if (_TopView != null)
                _Place.Children.Remove(_TopView);
            _TopView = null;
        }
    }
}
