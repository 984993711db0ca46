using Providers.Devices;

namespace Providers.TorrentTV
{
    /// <summary>
    /// Tuner of the torrent TV site: its channel pages are grabbed from g_SiteUrl (option
    /// "Site").
    /// </summary>
    public class TorrentTVProviderType : BaseNetProviderType
    {
        /// <summary>
        /// Root address of the site, ending with '/'.
        /// </summary>
        public static string g_SiteUrl = "http://torrent-tv.ru/";

        public TorrentTVProviderType()
            : base(NetProviders.g_TorrentTV.m_BaseDeviceID)
        {
            m_SignleProvider = new TorrentTVProvider_torrent_tv(this);
        }

        public override bool IsPossibleMoreOneProviders()
        {
            return false;
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteString(key, "Site", g_SiteUrl);
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            g_SiteUrl = ini.ReadString(key, "Site", g_SiteUrl);
            base.Load(ini, key);
        }
    }
}
