namespace Providers.OTTBase
{
    /// <summary>
    /// Logo addresses of provider channels.
    /// </summary>
    public class Logos
    {
        /// <summary>
        /// The full logo URL: an absolute iconUrl as it is, a relative one joined to rootUrl, ""
        /// when the provider gives no icon. name is the channel name, kept for providers that name
        /// logo files after the channel.
        /// </summary>
        public static string UpdateLogoUrl(string name, string iconUrl, string rootUrl)
        {
            if (string.IsNullOrEmpty(iconUrl))
                return "";
            if (iconUrl.IndexOf("://") >= 0 || string.IsNullOrEmpty(rootUrl))
                return iconUrl;
            return Tools.MyUrl.CombineUrl(rootUrl, iconUrl);
        }
    }
}
