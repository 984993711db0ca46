using System;
using CPC.Actions;
using ProgFTV.MyViews.Timeshift;
using UIC.OSD;
using Xamarin.Forms;

namespace ProgFTV.OSD
{
    /// <summary>
    /// The timeshift bar of the OSD: the recorded part of the buffer, the cursor at the time that
    /// is viewed (or chosen with the keys), the begin, cursor and end times, and the cursor's place
    /// on the bar in percent. The program's TimeShiftTrackBarModel does the work; this panel is its
    /// view.
    /// </summary>
    public class TimeshiftPanel : BaseBottomPanel, ITimeShiftTrackBarView
    {
        const double BarWidth = 400;
        const double BarHeight = 24;

        public readonly StackLayout Root = new StackLayout() { AutomationId = "timeshift" };
        readonly AbsoluteLayout _BarLayout = new AbsoluteLayout() { AutomationId = "bar", WidthRequest = BarWidth, HeightRequest = BarHeight, BackgroundColor = Color.DimGray, HorizontalOptions = LayoutOptions.Start };
        readonly BoxView _Recorded = new BoxView() { AutomationId = "recorded", Color = Color.SteelBlue };
        readonly BoxView _Cursor = new BoxView() { AutomationId = "cursor", Color = Color.White };
        readonly Label _Begin = new Label() { AutomationId = "begin" };
        readonly Label _View = new Label() { AutomationId = "view" };
        readonly Label _End = new Label() { AutomationId = "end" };
        readonly Label _CursorPercent = new Label() { AutomationId = "position" };
        readonly CommonTimeShiftTrackBar _Bar = new CommonTimeShiftTrackBar();
        readonly TimeShiftTrackBarModel _Model;
        readonly KeyRepeatsHelper _Repeats;

        public TimeshiftPanel(IOSDPanelOwner osd) : base(osd)
        {
            _BarLayout.Children.Add(_Recorded);
            _BarLayout.Children.Add(_Cursor);
            StackLayout times = new StackLayout() { Orientation = StackOrientation.Horizontal };
            times.Children.Add(_Begin);
            times.Children.Add(_View);
            times.Children.Add(_End);
            Root.Children.Add(_BarLayout);
            Root.Children.Add(times);
            Root.Children.Add(_CursorPercent);
            _Model = new TimeShiftTrackBarModel(this);
            _Model._Inited = true;
            _Repeats = new KeyRepeatsHelper(_Model);
            InvalidateFromModel();
        }

        /// <summary>
        /// Takes the model's times and state and lays the bar out again.
        /// </summary>
        public void InvalidateFromModel()
        {
            lock (_Model._csTime)
            {
                _Bar._UtcBeginTime = _Model._UtcBeginTime;
                _Bar._UtcEndTime = _Model._UtcEndTime;
                _Bar._UtcCurrentTime = _Model._UtcCurrentTime;
                _Bar._UtcLastViewTime = _Model._UtcLastViewTime;
                _Bar._BufferLevel = _Model._BufferLevel;
                _Bar._State = (CommonTimeShiftTrackBar.EState)(int)_Model._State;
            }
            double begin = OnBar(_Bar.TimeToInt(_Bar._UtcBeginTime, BarWidth));
            double end = OnBar(_Bar.TimeToInt(_Bar._UtcEndTime, BarWidth));
            double cursor = OnBar(_Bar.TimeToInt(_Bar._UtcCurrentTime, BarWidth));
            double cursorWidth = _Bar._State == CommonTimeShiftTrackBar.EState.Normal ? _Bar._CursorWidth : _Bar._CursorActiveWidth;
            AbsoluteLayout.SetLayoutBounds(_Recorded, new Rectangle(begin, 0, Math.Max(0, end - begin), BarHeight));
            AbsoluteLayout.SetLayoutBounds(_Cursor, new Rectangle(cursor - cursorWidth / 2, 0, cursorWidth, BarHeight));
            _Begin.Text = TimeText(_Bar._UtcBeginTime);
            _View.Text = TimeText(_Bar._UtcCurrentTime);
            _End.Text = TimeText(_Bar._UtcEndTime);
            _CursorPercent.Text = "cursor " + (int)Math.Round(cursor * 100 / BarWidth) + "%";
        }

        /// <summary>
        /// The bar does not clamp a time past its end.
        /// </summary>
        static double OnBar(double x)
        {
            return Math.Max(0, Math.Min(BarWidth, x));
        }

        static string TimeText(DateTime utc)
        {
            return utc == DateTime.MinValue ? "--:--:--" : utc.ToLocalTime().ToString("HH:mm:ss");
        }

        public override bool IsTimeShiftVisible()
        {
            return true;
        }

        public override bool IsPossibleForAutoHide()
        {
            return !_Model.IsTrakingMode;
        }

        public override void OnInitParamEvent(EAction action)
        {
            _Model.OnInitParamEvent(action);
        }

        /// <summary>
        /// Left and right step the cursor once when pressed, then repeat while held (also where
        /// the platform does not repeat a held key) until released.
        /// </summary>
        public override bool OsdOnKeypress(MyKeycode key, bool isDown, ref bool ProcessByGui)
        {
            MyKeycode k = MyKeycodes.Update(key);
            if (k == MyKeycode.DpadLeft || k == MyKeycode.DpadRight)
            {
                if (isDown)
                    _Repeats.RepeatKeyTimer_OnButtonDown(k == MyKeycode.DpadRight);
                else
                    _Repeats.RepeatKeyTimer_OnButtonUp(k == MyKeycode.DpadRight);
                return true;
            }
            return _Model.OsdOnKeypress(key, isDown);
        }

        public override void OnUpdate()
        {
            InvalidateFromModel();
        }

        /// <summary>
        /// Called on the OSD's timer thread: the model reads the engine's buffer there, the bar is
        /// drawn on the UI thread.
        /// </summary>
        public override void OnTimer()
        {
            _Model.UpdateTime();
            CPC.CpcApi.Owner.Threads_UIRun(() =>
            {
                if (_Model._Inited)
                    InvalidateFromModel();
            });
        }

        public override void OnDestroy()
        {
            _Repeats.OnDestroy();
            _Model.OnDestroy2();
        }
    }
}
