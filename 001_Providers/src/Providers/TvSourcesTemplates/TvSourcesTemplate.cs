using System.Collections.Generic;

namespace Providers.TvSourcesTemplates
{
    /// <summary>
    /// A ready-made source: a set of playlist URLs (each with its guide links) that becomes one
    /// TemplateM3uListProviderType with one provider per URL item.
    /// </summary>
    public class TvSourcesTemplate
    {
        public class UrlItem
        {
            /// <summary>
            /// Number of the item inside the template; it is the dllID of the provider's device ID.
            /// </summary>
            public ushort ID;
            public string Caption = "";
            public string Url = "";
            public string GuideUrl1 = "";
            public string GuideUrl2 = "";
            public string Comment = "";
            public bool IsRadioList = false;
            public bool DefaultEnabled = true;
            /// <summary>
            /// Current on/off state, saved by the tuner (TemplateM3uListProviderType).
            /// </summary>
            public bool Enabled2 = true;
        }

        public string Caption = "";
        public string Site = "";
        /// <summary>
        /// Family number of the template's device IDs (from NetProviders.SUB_TEMPLATES_FIRST).
        /// </summary>
        public int SubID;
        public bool DefaultEnabled = false;
        public List<UrlItem> Urls = new List<UrlItem>();
        /// <summary>
        /// Short name of the template file.
        /// </summary>
        public string FileName = "";

        /// <summary>
        /// Base device ID of the template's source family.
        /// </summary>
        public BaseTypes.DeviceID GetDeviceID()
        {
            return new BaseTypes.DeviceIDWT(0, SubID, BaseTypes.ETunerTypes.IPTV).m_ID;
        }
    }
}
