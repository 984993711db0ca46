/*
 * Sets only the default root host used for Xtream Codes providers.
 */
using Providers;

namespace CPC.Customization
{
    class ObdeToCustom : BaseCustom
    {
        
        public ObdeToCustom()
        {
            XtreamCodesProviderType.g_DefaultRootHost = "http://iptv-f.example:8000";
        }


    }
}
