/*
 * Checkbox model bound to EnginesSettings.bUseEngineForExternalPlayer. It is written on OK and is
 * also readable through GetUIValue.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class UseEngineForExternalPlayer : BaseModel
    {
        public UseEngineForExternalPlayer(LeftMenuPageModelContext context)
            : base(context)
        {
            // The box is enabled or disabled by Chromecast_IsPossible, not by an engine check.
            if (!UicApi.Owner.GetChromecastApi().Chromecast_IsPossible())
                this.Enable(false);
        }


        public override void OnOK()
        {
            CPC.Engines.EnginesSettings.bUseEngineForExternalPlayer = this.GetValueFromUI() ;
        }

        public bool GetUIValue()
        {
            return this.GetValueFromUI();
        }


        protected override bool GetValue()
        {
            return CPC.Engines.EnginesSettings.bUseEngineForExternalPlayer;
        }

        protected override string GetValueName()
        {
            return "Options_EngineForEP";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Use Engine for EP");
        }

        protected override string GetToolTip()
        {
            return Loc.GetString("Use Engine for EP.Hint");
        }
    }
}
