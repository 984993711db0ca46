/*
 * Checkbox model whose box is the inverse of UIOptions.bStopEngineInBackground, so checked means
 * the engine keeps running. The box is disabled and OnOK stores nothing unless UsedEngine is
 * EEngine.ProgDVBEngine.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class StopEngineInBackground : BaseModel
    {
        public StopEngineInBackground(LeftMenuPageModelContext context)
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
                // The value is negated to match GetValue: checking the box stores false. With
                // another engine the option stays untouched, although GetValue still shows its
                // inverse.
                UIOptions.bStopEngineInBackground = !this.GetValueFromUI();
            }
        }

        protected override bool GetValue()
        {
            return !UIOptions.bStopEngineInBackground;
        }

        protected override string GetValueName()
        {
            return "Options_StopEngineoInBackground";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("No stop Engine when application in backgroud");
        }

        protected override string GetToolTip()
        {
            return Loc.GetString("No stop Engine tooltip");
        }
    }
}
