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
            /// Number of the item inside the template (low byte) with the template's number (high
            /// byte); it is the dllID of the provider's device ID.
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
        /// Number of the template (from 1): the high byte of the DllID of its device IDs, whose
        /// family is NetProviders.SUB_TEMPLATES.
        /// </summary>
        public int Number;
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
            return new BaseTypes.DeviceIDWT((ushort)(Number << 8), Providers.Devices.NetProviders.SUB_TEMPLATES, BaseTypes.ETunerTypes.IPTV).m_ID;
        }
    }
}
