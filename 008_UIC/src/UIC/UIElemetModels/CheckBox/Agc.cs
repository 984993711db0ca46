/*
 * Checkbox model for the automatic gain control flag, stored in
 * ProgDvbEngine.APSettings.bAgcEnabled. It only takes effect when EnginesSettings.UsedEngine is
 * EEngine.ProgDVBEngine. With any other engine the constructor disables the box, OnOK stores
 * nothing and GetValue reports false.
 */
using CPC;
using System.Text;
using UIC.Engines.ProgEngine;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class Agc : BaseModel
    {
        public Agc(LeftMenuPageModelContext context)
            :base(context)
        {
            // The base constructor has already created the view and set its value by now, so
            // Enable can act on an existing view.
            if (CPC.Engines.EnginesSettings.UsedEngine != CPC.Engines.EnginesSettings.EEngine.ProgDVBEngine)
            {
                this.Enable(false);
            }
        }

        public override void OnOK()
        {
            if (CPC.Engines.EnginesSettings.UsedEngine == CPC.Engines.EnginesSettings.EEngine.ProgDVBEngine)
            {
                var settings = ProgDvbEngine.APSettings;
                // APSettings can be null, and then the choice is dropped rather than stored.
                if (settings != null)
                {
                    settings.bAgcEnabled = GetValueFromUI();
                }
            }
        }

        protected override bool GetValue()
        {
            var settings = ProgDvbEngine.APSettings;
            if (settings != null)
            {
                // Both conditions must hold, so a true bAgcEnabled still shows unchecked when
                // another engine is selected.
                return (CPC.Engines.EnginesSettings.UsedEngine == CPC.Engines.EnginesSettings.EEngine.ProgDVBEngine &&
                    settings.bAgcEnabled);
            }

            return false;
        }

        protected override string GetValueName()
        {
            return "Options_AGC";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Automatic gain control");
        }
    }
}
