/*
 * Adds no custom meta providers and makes the TV-sources action do nothing.
 */
using System.Collections.Generic;
using Providers.Devices;

namespace CPC.Customization
{
    class ValnoVanCustom : BaseCustom
    {

        public override void AddCustomMetaProviders(List<NetProviders.MetaProvider> list)
        {
        }

        public override void OnShowTvSources()
        {

        }
    }
}
