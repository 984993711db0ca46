/*
 * Checkbox model that starts from Chromecast_IsEnabled on the object returned by GetChromecastApi.
 * It is disabled when Chromecast_IsPossible is false. OnOK stores nothing: the page reads the box
 * through GetUIValue or listens to the ValueChanged event.
 */
using CPC;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class UseChromecast : BaseModel
    {
        public UseChromecast(LeftMenuPageModelContext context)
            : base(context)
        {
            if (!UicApi.Owner.GetChromecastApi().Chromecast_IsPossible())
                this.Enable(false);
        }

        public override void OnOK()
        {
        }

        public bool GetUIValue()
        {
            return this.GetValueFromUI();
        }


        protected override bool GetValue()
        {
            return UicApi.Owner.GetChromecastApi().Chromecast_IsEnabled();
        }

        protected override string GetValueName()
        {
            return "Options_Chromecast";
        }

        protected override string GetCaption()
        {
            // The caption is a fixed literal and is not passed through Loc.
            return "Chromecast";
        }

        public delegate void OnValueChangedHandler(bool check);
        public event OnValueChangedHandler ValueChanged = null;
        /// <summary>
        /// Raises ValueChanged with the new state when a handler is attached, and otherwise does
        /// nothing.
        /// </summary>
        public override void OnChanged(bool v)
        {
            if (ValueChanged != null)
            {
                ValueChanged(v);
            }
        }
    }
}
