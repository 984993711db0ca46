/*
 * Model for a numeric up/down row. Subclasses supply the range, step, initial value, state key and
 * caption through virtual methods, and this class does the stepping and clamping. Left and right
 * clicks, or D-pad keys routed through row_KeyPress, step the shown value and pass it to
 * OnChanged; SetValue clamps without calling OnChanged. A minimum border above the minimum makes
 * values between the two snap to the minimum, so the row jumps between the minimum and the border.
 */
using CPC.Actions;
using System;

using CPC;

using CPC.Engines;
using BaseEngine;
using Tools;
using UIC.UIElemetModels.NumberUpDownPanel;

namespace UIC.UIElemetModels.NumberUpDownPanel
{
    public class BaseModel : UIElemetBaseModel
    {
        private INumberUpDownPanelView _View;
        public BaseModel(LeftMenuPages.LeftMenuPageModelContext context, IGroup group)
            : base(context)
        {
            _View = context.Creater.CreateNumberUpDownPanelView(group, this);
            // GetValue and the other overrides run here, before a derived constructor body, so
            // derived fields assigned in that body are still unset; subclasses that need them set
            // the value again afterwards.
            int curr = context.State == null ? GetValue() : context.State.GetInt(GetValueName(), GetValue());
            _View.SetValue(curr);
            _View.SetToolTip(GetToolTip());
            UpdateCaption();
        }
        public override void OnChangeLocalization()
        {
            int t = _View.GetValue();
            _View.SetCaption(GetCaption(t));
            _View.SetToolTip(GetToolTip());
        }
        public void UpdateCaption()
        {
            int t = _View.GetValue();
            _View.SetCaption(GetCaption(t));
        }
        public void SetVisible(bool v)
        {
            _View.SetVisible(v);
        }
        public void Enable(bool en)
        {
            _View.SetEnabled(en);
        }
        public void RequestFocus()
        {
            if (_View != null)
                _View.RequestFocus();
        }
        public bool row_KeyPress(MyKeycode key, bool isDown)
        {
            bool handled = false;
            // Left and right are reported as handled on both key down and key up, but they play a
            // sound and step only on key down; other keys are left unhandled.
            switch (MyKeycodes.Update(key))
            {
                case MyKeycode.DpadLeft:
                    if (isDown)
                    {
                        UicApi.Owner.GetUiSoundApi().PlayLeft();
                        Left_Click(null, null);
                    }
                    handled = true;
                    break;
                case MyKeycode.DpadRight:
                    if (isDown)
                    {
                        UicApi.Owner.GetUiSoundApi().PlayRight();
                        Right_Click(null, null);
                    }
                    handled = true;
                    break;
            }
            return handled;
        }
        protected virtual bool OnLeftClick()
        {
            return false;
        }
        protected virtual bool OnRightClick()
        {
            return false;
        }
        public void Left_Click(object sender, EventArgs e)
        {
            // A subclass that returns true from OnLeftClick takes over the click, and the default
            // step is skipped.
            if (OnLeftClick())
                return;
            int curr = GetValueFromUI();
            curr -= GetStepValue();
            // Example with minimum 0, border 30 and step 20: from 40 the step gives 20, which is
            // below the border, so the value becomes 0.
            if (curr < GetMinBorderValue())
                curr = GetMinValue();
            SetValueAndOnChange(curr);
        }

        public void Right_Click(object sender, EventArgs e)
        {
            if (OnRightClick())
                return;
            int curr = GetValueFromUI();
            // From the minimum, the first right step goes to the border rounded up to a multiple
            // of the step: border 30, step 20 gives (30 + 19) / 20 = 2, times 20 = 40.
            if (curr == GetMinValue() && GetMinBorderValue() != GetMinValue())
            {
                int st = GetStepValue();
                curr = (GetMinBorderValue() + st - 1) / st;
                curr = curr * st;
                SetValueAndOnChange(curr);
            }
            else
            {
                // Going past the maximum is caught by the clamp in SetValueAndOnChange.
                SetValueAndOnChange(curr + GetStepValue());
            }
        }
        protected virtual void OnChanged(int v)
        {
        }
        protected virtual int GetStepValue()
        {
            return 1;
        }
        public override void OnSaveInstanceState(MyBundle state)
        {
            state.PutInt(GetValueName(), GetValueFromUI());
        }
        public int GetValueFromUI()
        {
            int v = _View.GetValue();
            // Shown values below the border count as the minimum, so 25 reads as 0 when the border
            // is 30; the result is then clamped to the range.
            if (v < GetMinBorderValue())
                v = GetMinValue();
            if (v < GetMinValue())
                v = GetMinValue();
            if (v > GetMaxValue())
                v = GetMaxValue();
            return v;
        }
        public void SetValue(int v)
        {
            if (v < GetMinValue())
                v = GetMinValue();
            if (v > GetMaxValue())
                v = GetMaxValue();
            _View.SetValue(v);
        }
        /// <summary>
        /// Same clamping as SetValue, but it also notifies the subclass through OnChanged with the
        /// clamped value.
        /// </summary>
        public void SetValueAndOnChange(int v)
        {
            if (v < GetMinValue())
                v = GetMinValue();
            if (v > GetMaxValue())
                v = GetMaxValue();
            _View.SetValue(v);
            OnChanged(v);
        }
        protected virtual int GetValue()
        {
            return 0;
        }
        protected virtual int GetMaxValue()
        {
            return 0;
        }
        protected virtual int GetMinValue()
        {
            return 0;
        }
        protected virtual int GetMinBorderValue()
        {
            return GetMinValue();
        }
        protected virtual string GetValueName()
        {
            return "";
        }
        protected virtual string GetCaption(int v)
        {
            return "";
        }
        protected virtual string GetToolTip()
        {
            return null;
        }
        public void SetMinWidthID(ESetMinWidthIDParam param)
        {
            _View.SetMinWidthID(param);
        }
    }
}
