/*
 * Checkbox model for the enabled half of the AGC pair that ProgDvbEngine.APSettings exposes
 * through GetAgcSettings and SetAgcSettings. Like Agc, it is disabled and writes nothing unless
 * UsedEngine is EEngine.ProgDVBEngine.
 */
using CPC;
using System;
using System.Text;
using UIC.Engines.ProgEngine;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class AgcFirstPeriud : BaseModel
    {
        public AgcFirstPeriud(LeftMenuPageModelContext context)
            :base(context)
        {
            if (CPC.Engines.EnginesSettings.UsedEngine != CPC.Engines.EnginesSettings.EEngine.ProgDVBEngine)
            {
                this.Enable(false);
            }
        }

        public override void OnOK()
        {
            if (CPC.Engines.EnginesSettings.UsedEngine == CPC.Engines.EnginesSettings.EEngine.ProgDVBEngine)
            {
                bool bEn;
                TimeSpan d;

                var settings = ProgDvbEngine.APSettings;
                if(settings != null)
                {
                    // SetAgcSettings takes the flag and the period together. The current period d
                    // is read first and passed back unchanged, so only the flag comes from the
                    // box.
                    settings.GetAgcSettings(out bEn, out d);
                    settings.SetAgcSettings(GetValueFromUI(), d);
                }
            }
        }

        protected override bool GetValue()
        {
            bool bEn = false;
            TimeSpan d;

            var settings = ProgDvbEngine.APSettings;
            if (settings != null)
            {
                // bEn starts false and is only filled here, so a null settings object reads as
                // unchecked.
                settings.GetAgcSettings(out bEn, out d);
            }

            return bEn && CPC.Engines.EnginesSettings.UsedEngine == CPC.Engines.EnginesSettings.EEngine.ProgDVBEngine;
        }

        protected override string GetValueName()
        {
            return "Options_FirstPeriud";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("AGC Only by first period");
        }
    }
}
