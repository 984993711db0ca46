using UIC.UIElemetModels.CheckBox;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A check option as one row: a switch and its caption. A tap on the row flips the switch, and
    /// the user's change goes to the model.
    /// </summary>
    class CheckPanelView : StackLayout, ICheckPanelView
    {
        readonly UIC.UIElemetModels.CheckBox.BaseModel _Model;
        readonly Switch _Switch = new Switch();
        readonly Label _Caption = new Label() { VerticalOptions = LayoutOptions.Center };

        public CheckPanelView(UIC.UIElemetModels.CheckBox.BaseModel model)
        {
            _Model = model;
            Orientation = StackOrientation.Horizontal;
            Children.Add(_Switch);
            Children.Add(_Caption);
            _Switch.Toggled += Switch_Toggled;
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => _Switch.IsToggled = !_Switch.IsToggled;
            GestureRecognizers.Add(tap);
        }

        void Switch_Toggled(object sender, ToggledEventArgs e)
        {
            _Model.OnChanged(e.Value);
        }

        public void ICheckPanelView_SetText(string caption)
        {
            _Caption.Text = caption;
        }

        /// <summary>
        /// A value set by the model is not reported back to it as a change.
        /// </summary>
        public void ICheckPanelView_SetValue(bool v)
        {
            _Switch.Toggled -= Switch_Toggled;
            _Switch.IsToggled = v;
            _Switch.Toggled += Switch_Toggled;
        }

        public void ICheckPanelView_Enable(bool v)
        {
            IsEnabled = v;
        }

        public bool ICheckPanelView_GetValue() => _Switch.IsToggled;

        public void ICheckPanelView_SetToolTip(string s)
        {
            AutomationProperties.SetHelpText(this, s);
        }

        public void ICheckPanelView_SetVisible(bool v)
        {
            IsVisible = v;
        }

        public void ICheckPanelView_RequestFocus()
        {
            Focus();
        }
    }
}
