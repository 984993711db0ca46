/*
 * Checkbox model for one template URL item's Enabled2 flag, using the item's caption as its label
 * and the item's comment as its tooltip.
 */
using Providers;
using Providers.TvSourcesTemplates;

namespace UIC.UIElemetModels.CheckBox
{
    class M3uTemplateUrl : BaseModel
    {
        public M3uTemplateUrl(LeftMenuPages.LeftMenuPageModelContext context , TvSourcesTemplate.UrlItem url):base(context)
        {
            _Item = url;
            UpdateValue();
            UpdateCaption();
            // Value, caption and tooltip are refreshed here because all three read _Item, which is
            // set only after the base constructor.
            UpdateTooltip();
        }

        TvSourcesTemplate.UrlItem _Item;
        public override void OnOK()
        {
            if (_Item != null)
            {
                _Item.Enabled2 = GetValueFromUI();
            }
        }
        protected override bool GetValue()
        {
            return _Item != null && _Item.Enabled2;
        }

        protected override string GetValueName()
        {
            // The item ID gives each URL checkbox a distinct value name, e.g. ID 7 gives
            // "Options_Url_7". A null item gives "Options_Url_".
            return "Options_Url_" + (_Item == null ? "" : _Item.ID.ToString());
        }
        protected override string GetCaption()
        {
            return _Item == null ? "" : _Item.Caption;
        }
        protected override string GetToolTip()
        {
            return _Item == null ? "" : _Item.Comment;
        }
    }
}
