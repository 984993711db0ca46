/*
 * Up/down row that shows OSD transparency as a percent, from 0 to 100 in steps of 5, while the
 * stored option and the owner's current value use 0 to 255. Every step applies the new value at
 * once through OnChanged, and OnOK applies the shown value again.
 */
using System;
using System.Text;

using CPC;

using CPC.Engines;
using Tools;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using UIC.UIElemetModels.NumberUpDownPanel;

namespace UIC.UIElemetModels.NumberUpDownPanel
{
    class OsdTransparency : BaseModel
    {
        int _Current = 0;

        public OsdTransparency(LeftMenuPageModelContext context, IGroup group)
            : base(context, group)
        {
            // Overwrites whatever the base constructor showed, including a value from saved state,
            // with the owner's current transparency.
            UpdateTransparencyValue();
        }
        public override void OnOK()
        {
            ConverAndSetValue(GetValueFromUI());
        }
        protected override void OnChanged(int v)
        {
            ConverAndSetValue(v);
        }

        private void ConverAndSetValue(int v)
        {
            // Compared in percent with the last applied value; _Current is updated here, so
            // only a real change is reapplied.
            if (_Current != v)
            {
                _Current = v;
                // Percent to 0–255: 50 gives Math.Round(127.5), which rounds to even and yields
                // 128; 100 maps to 255.
                if (v == 100)
                    v = 255;
                else
                    v = (int)Math.Round(v * 255.0 / 100);
                UIOptions.OsdTransparency = v;
                UicApi.Owner.ApplyTheme();
            }
        }
        public void UpdateTransparencyValue()
        {
            _Current = UicApi.Owner.GetCurrentOsdTransparency();
            // From 0–255 to percent: 128 gives 128 / 255 * 100 = 50.2, rounded to 50.
            _Current = (int)Math.Round(_Current / 255.0 * 100);
            SetValue(_Current);
        }
        protected override int GetStepValue()
        {
            return 5;
        }
        protected override int GetValue()
        {
            return _Current;
        }
        protected override int GetMaxValue()
        {
            return 100;
        }
        protected override int GetMinValue()
        {
            return 0;
        }
        protected override string GetValueName()
        {
            return "Options_Transparency";
        }
        protected override string GetCaption(int p)
        {
            return string.Format(Loc.GetString("OSD Transparency"), p);
        }
    }
}
