using Providers.Devices;

namespace Providers
{
    /// <summary>
    /// Tuner of a satellite receiver on the local network, with one provider.
    /// </summary>
    public class TricolorTVProviderType : BaseNetProviderType
    {
        public TricolorTVProviderType()
            : base(NetProviders.g_Tricolor.m_BaseDeviceID)
        {
            m_SignleProvider = new TricolorTVProvider(this);
        }

        public override bool IsPossibleMoreOneProviders()
        {
            return false;
        }
    }
}
