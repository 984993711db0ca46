/*
 * Checkbox model showing an HLS flag passed in by its creator. It keeps the flag in a private
 * field and declares no OnOK of its own to write it anywhere.
 */
using Providers;

namespace UIC.UIElemetModels.CheckBox
{
    class UseHLS2 : BaseModel
    {
        bool _HLS = false;
        public UseHLS2(LeftMenuPages.LeftMenuPageModelContext context , bool v) : base(context)
        {
            _HLS = v;
            UpdateValue();
        }
        protected override bool GetValue()
        {
            return _HLS;
        }

        protected override string GetValueName()
        {
            return "Options_UseHLS";
        }
        protected override string GetCaption()
        {
            return "HLS";
        }
    }
}
