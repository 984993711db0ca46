/*
 * Checkbox tied to the provider's m_bImportXmlTVFromM3u flag. It reads the flag when constructed
 * and writes the UI state back on OK.
 */
using System.Text;

using UIC.LeftMenuPages;

using Providers;
using CPC;

namespace UIC.UIElemetModels.CheckBox
{
    class ImportGuidUrlFromM3u : BaseModel
    {
        private CustomListProvider _Provider;

        /// <summary>
        /// The base is given no group.
        /// </summary>
        public ImportGuidUrlFromM3u(LeftMenuPageModelContext context, CustomListProvider prov) : base(context, null)
        {
            _Provider = prov;
            // Loads the current flag into the UI; a null provider shows unchecked.
            UpdateValue();
        }

        public override void OnOK()
        {
            _Provider.m_bImportXmlTVFromM3u = GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return _Provider == null ? false : _Provider.m_bImportXmlTVFromM3u;
        }

        protected override string GetValueName()
        {
            return "Options_GuidUrlFromM3u";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Import Guide links from M3U");
        }
    }
}
