using CPC.Actions;
using ProgFTV.MyViews;
using UIC.UIElemetModels.DateTimePicker;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// One part of a date or time: "+", the number (typed or stepped) and "-"; the up and down
    /// keys step it and Enter or Back finish, through the model.
    /// </summary>
    class MyNumberPickerView : StackLayout, IMyNumberPicker, IPlatformInput
    {
        readonly MyNumberPicker _Model;
        readonly Button _Up = new Button() { Text = "+" };
        readonly Entry _Entry = new Entry() { Keyboard = Keyboard.Numeric };

        public MyNumberPickerView(MyNumberPicker model, int maxChars)
        {
            _Model = model;
            _Entry.MaxLength = maxChars;
            Button down = new Button() { Text = "-" };
            _Up.Clicked += (s, e) => _Model.Up_Click(null, null);
            down.Clicked += (s, e) => _Model.Down_Click(null, null);
            _Entry.TextChanged += (s, e) => _Model._EditText_AfterTextChanged(e.NewTextValue);
            Children.Add(_Up);
            Children.Add(_Entry);
            Children.Add(down);
        }

        public void IMyNumberPicker_SetValue(string s)
        {
            _Entry.Text = s;
        }

        /// <summary>
        /// The focus goes from the number to its "+" button, which closes the keyboard.
        /// </summary>
        public void IMyNumberPicker_HideKeyboardRequestFocus()
        {
            _Entry.Unfocus();
            _Up.Focus();
        }

        public bool OnKey(MyKeycode key, bool isDown, int repeatCount, bool longPress) => _Model.Text_KeyPress(key, isDown);

        public bool OnLongPress() => false;
    }
}
