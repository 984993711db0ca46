/*
 * Checkbox model that toggles one InternetTVProvider's Enabled flag. A null provider gives an
 * unchecked box with an empty caption, and OnOK then does nothing.
 */
using Providers;

namespace UIC.UIElemetModels.CheckBox
{
    class ItvProvider : BaseModel
    {
        public ItvProvider(LeftMenuPages.LeftMenuPageModelContext context,InternetTVProvider prov) : base(context)
        {
            _Provider = prov;
            // Value and caption are refreshed here because both read _Provider, which is set only
            // after the base constructor has returned.
            UpdateValue();
            UpdateCaption();
        }
        InternetTVProvider _Provider;
        public override void OnOK()
        {
            if (_Provider != null)
                _Provider.Enabled = GetValueFromUI();
        }
        protected override bool GetValue()
        {
            return _Provider != null && _Provider.Enabled;
        }

        protected override string GetValueName()
        {
            return _Provider == null ? "Options_Itv" : "ItvProv" + _Provider.GetDeviceID().DllID.ToString();
        }
        protected override string GetCaption()
        {
            return _Provider == null ? "" : _Provider.GetCaption();
        }
    }
}
