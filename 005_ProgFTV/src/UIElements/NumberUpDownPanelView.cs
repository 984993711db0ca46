/*
 * Shows a number that the model controls. The view only displays the values the model sets, and it
 * turns button taps and left and right keys into calls on the model.
 */
using CPC.Actions;
using ProgFTV.MyViews;
using UIC.UIElemetModels;
using UIC.UIElemetModels.NumberUpDownPanel;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A number as one row: caption, "&lt;", the value and "&gt;"; the buttons and the left and
    /// right keys step the value through the model.
    /// </summary>
    class NumberUpDownPanelView : CaptionRowView, INumberUpDownPanelView, IPlatformInput
    {
        readonly UIC.UIElemetModels.NumberUpDownPanel.BaseModel _Model;
        readonly Label _Value = new Label() { VerticalOptions = LayoutOptions.Center };

        public NumberUpDownPanelView(UIC.UIElemetModels.NumberUpDownPanel.BaseModel model)
        {
            _Model = model;
            // The caption expands, which pushes the buttons and the value to the right end of the
            // row.
            _Caption.HorizontalOptions = LayoutOptions.FillAndExpand;
            Button left = new Button() { Text = "<" };
            // The model's click handlers are called with a null sender and null arguments.
            left.Clicked += (s, e) => _Model.Left_Click(null, null);
            Button right = new Button() { Text = ">" };
            right.Clicked += (s, e) => _Model.Right_Click(null, null);
            Children.Add(left);
            Children.Add(_Value);
            Children.Add(right);
        }

        public void SetToolTip(string s)
        {
            AutomationProperties.SetHelpText(this, s);
        }

        public void SetValue(int v)
        {
            _Value.Text = v.ToString();
        }

        public int GetValue()
        {
            int v;
            // Reads back the shown text; before the first SetValue, or when the text is not a
            // number, it gives 0.
            return int.TryParse(_Value.Text, out v) ? v : 0;
        }

        public void RequestFocus()
        {
            Focus();
        }

        /// <summary>
        /// Only the key and whether it is down reach the model; the repeat count and the long press
        /// flag are dropped, and the model's bool is returned.
        /// </summary>
        public bool OnKey(MyKeycode key, bool isDown, int repeatCount, bool longPress) => _Model.row_KeyPress(key, isDown);

        /// <summary>
        /// Long presses are not handled here.
        /// </summary>
        public bool OnLongPress() => false;
    }
}
