/*
 * Turns the application into a blind-search-only edition. The constructor enables the blind-search
 * IPTV provider by default and seeds its address, port and caption defaults. The overrides hide
 * update, new-version and import features, turn off start-after-boot and add " Blind Search" to
 * the edition name. They also hide every device except the blind-search one, list only that device
 * and force a 16:9 ratio.
 */
using System.Collections.Generic;
using Providers.Devices;
using BaseTypes;
using Providers;

namespace CPC.Customization
{
    class BlindScannerOnly : BaseCustom
    {
        public BlindScannerOnly()
        {
            NetProviders.g_BlindSearchIPTV.m_bDefaultEnabled = true;
            BlindSearchIPTVProvider.g_DefaultFromMulticast = "237.2.2.2";
            BlindSearchIPTVProvider.g_DefaultToMulticast = "237.2.2.250";
            BlindSearchIPTVProvider.g_DefaultFromPort = "1234";
            BlindSearchIPTVProvider.g_DefaultToPort = "1234";
            BlindSearchIPTVProvider.g_DefaultCaptionOrEmpty = "TV";
        }

        public override bool IsHide(EHideFlags f)
        {
            switch (f)
            {
                case EHideFlags.Update: return true;
                case EHideFlags.NewVersionNotificator: return true;
                case EHideFlags.TvSources_Import: return true;
            }
            return false;
        }
        public override bool GetDefault_BoolValue(EBool v)
        {
            switch (v)
            {
                case EBool.StartApplicationAfterBoot: return false;
            }
            // Every boolean setting other than start-after-boot defaults to true.
            return true;
        }
        public override string GetAppEdition()
        {
            return " Blind Search";
        }
        public override bool IsHideThisDevice(DeviceID devID)
        {
            // A device is hidden whenever its ID compares unequal to the blind-search provider's
            // base device ID, so that one device stays visible.
            return NetProviders.g_BlindSearchIPTV.m_BaseDeviceID.m_ID.Compare(devID) != 0;
        }
                
        public override List<DeviceIDWT> GetCustomDeviceListOrNull()
        {
            var ret = new List<DeviceIDWT>();
            ret.Add(NetProviders.g_BlindSearchIPTV.m_BaseDeviceID);
            return ret;
        }
        public override Ratio GetForceRatio()
        {
            return new Ratio(16, 9);
        }
    }
}
