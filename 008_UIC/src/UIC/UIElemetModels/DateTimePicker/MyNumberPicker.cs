/*
 * Model for one numeric spinner inside a date or time picker. It keeps an integer clamped to [min,
 * max] and shows it in an IMyNumberPicker view created under the owner's view. Typed text, up and
 * down clicks, and D-pad keys all change _Value and then redraw it through UpdateText. Enter or
 * Back calls the owner's OnFinish, which closes the picker. The owner reads the result through
 * Value when its UpdateValue runs.
 */
using System;
using System.Linq;
using Tools;

using UIC.LeftMenuPages;
using CPC.Actions;


namespace UIC.UIElemetModels.DateTimePicker
{
    public class MyNumberPicker
    {
        private int _Min;
        private int _Max;
        private int _Value;
        private bool _TwoDigital;

        private EventHandler _OnFinish = null;
        private object _Owner;

        private IMyNumberPicker _View;

        
        public int Value
        {
            get
            {
                return _Value;
            }
        }
        

        internal MyNumberPicker(LeftMenuPageModelContext context, EMyNumberPickerType type, int value, int min, int max, bool twoDigital, DateTimePickerModel own)
        {
            _Min = min;
            _Max = max;
            _Value = value;
            _TwoDigital = twoDigital;
            _OnFinish = own.OnFinish;
            _Owner = own;

            // The field width comes from the maximum. For example, max 23 or 31 gives 2
            // characters, and a year maximum of 2050 gives 4.
            _View = context.Creater.CreateMyNumberPickerView(own._View, this, type, max >= 100 ? 4 : 2);
            UpdateText();
        }

        public void _EditText_AfterTextChanged(string text)
        {
            int newV = MyStrings.SafeToInt(text);
            // Typed input is clamped. For example, with range 0 to 23, "30" becomes 23. Only a
            // clamped value is written back to the text, so valid typing is not reset under the
            // cursor.
            _Value = Math.Min(_Max, Math.Max(_Min, newV));
            if (_Value != newV) UpdateText();
        }

        public void Up_Click(object sender, EventArgs e)
        {
            // At the maximum the value does not wrap. It stays the same and the ImpossibleMove
            // sound plays instead.
            if (_Value < _Max)
            {
                _Value++;
                UicApi.Owner.GetUiSoundApi().PlayUp();
            }
            else
            {
                UicApi.Owner.GetUiSoundApi().ImpossibleMove();
            }
            // The text is redrawn in both branches, including when the value did not change.
            UpdateText();
        }

        public void Down_Click(object sender, EventArgs e)
        {
            if (_Value > _Min)
            {
                _Value--;
                UicApi.Owner.GetUiSoundApi().PlayDown();
            }
            else
            {
                UicApi.Owner.GetUiSoundApi().ImpossibleMove();
            }
            UpdateText();
        }

        public bool Text_KeyPress(MyKeycode key, bool isDown)
        {
            bool result = false;
            // The key is passed through MyKeycodes.Update before matching, so the cases compare
            // against its result.
            switch (MyKeycodes.Update(key))
            {
                case MyKeycode.Back:
                case MyKeycode.Enter:
                    if (isDown)
                    {
                        UicApi.Owner.GetUiSoundApi().PlayClick();
                        // _OnFinish is the owner's OnFinish, which calls Leave on the picker view.
                        if (_OnFinish != null) _OnFinish(_Owner, null);
                    }
                    // Handled keys are reported as consumed on key up as well, although they only
                    // act on key down.
                    result = true;
                    break;

                case MyKeycode.DpadUp:
                    if (isDown)
                    {
                        UicApi.Owner.GetUiSoundApi().PlayUp();
                        Up_Click(null, null);
                    }

                    result = true;
                    break;

                case MyKeycode.DpadDown:
                    if (isDown)
                    {
                        UicApi.Owner.GetUiSoundApi().PlayDown();
                        Down_Click(null, null);
                    }

                    result = true;
                    break;
            }
            return result;
        }

        private void UpdateText()
        {
            // With _TwoDigital the value is zero-padded, so 5 shows as "05". Otherwise it shows as
            // 5.
            _View.IMyNumberPicker_SetValue( _TwoDigital ? String.Format("{0:d2}", _Value) : _Value.ToString());
        }
    }
}
