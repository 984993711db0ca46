using System.Collections.Generic;
using BaseTypes;

namespace Providers
{
    /// <summary>
    /// An IPTV service whose playlist URL is made from a template with the user's login and
    /// password (@login@, @password@); the templates come from the edition (g_DefaultValues).
    /// </summary>
    public class GenUrlIptvProvider : IptvProvider
    {
        /// <summary>
        /// One service of the edition: caption, playlist and guide URL templates, and the login
        /// mode (0: login and password, 1: login only).
        /// </summary>
        public class DefaultValue
        {
            public string Caption;
            public string M3uUrlTemplate;
            public string GuideUrlTemplate;
            public int Mode;

            public DefaultValue(string caption, string m3uUrlTemplate, string guideUrlTemplate, int mode)
            {
                Caption = caption;
                M3uUrlTemplate = m3uUrlTemplate;
                GuideUrlTemplate = guideUrlTemplate;
                Mode = mode;
            }
        }

        public static List<DefaultValue> g_DefaultValues = new List<DefaultValue>();

        public string m_Login = "";
        public string m_Password = "";

        public GenUrlIptvProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        /// <summary>
        /// The service of this provider among g_DefaultValues (by the DllID of its device, 1 for
        /// the first as WelriLioCustom numbers them; the family's own ID 0 takes the first); null
        /// when there is none.
        /// </summary>
        public DefaultValue GetDefaultValue()
        {
            int i = System.Math.Max(GetDeviceID().DllID, (ushort)1) - 1;
            return (i >= 0 && i < g_DefaultValues.Count) ? g_DefaultValues[i] : null;
        }

        /// <summary>
        /// The service asks for a login only (no password).
        /// </summary>
        public bool IsOnlyLogin()
        {
            DefaultValue v = GetDefaultValue();
            return v != null && v.Mode == 1;
        }

        public override string GetCaption()
        {
            DefaultValue v = GetDefaultValue();
            return v != null ? v.Caption : base.GetCaption();
        }

        /// <summary>
        /// Makes the playlist and guide URLs from the templates with the login and password.
        /// </summary>
        public void MakeUrl()
        {
            DefaultValue v = GetDefaultValue();
            if (v == null)
                return;
            SetUrl(Fill(v.M3uUrlTemplate));
            if (!string.IsNullOrEmpty(v.GuideUrlTemplate))
                m_XmlTvLink1.Url = Fill(v.GuideUrlTemplate);
        }

        string Fill(string template)
        {
            if (string.IsNullOrEmpty(template))
                return "";
            return template.Replace("@login@", System.Uri.EscapeDataString(m_Login ?? "")).Replace("@password@", System.Uri.EscapeDataString(m_Password ?? ""));
        }
    }
}
