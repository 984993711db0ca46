/*
 * Describes an IPTV provider that finds channels by scanning ranges of multicast addresses and
 * ports rather than reading a playlist URL. Each provider starts with one Band filled from the
 * static defaults. Save and Load persist the bands under index-prefixed keys. The companion
 * provider type creates its single provider and can open the scan dialog when the type is first
 * added.
 */
using System;
using System.Collections.Generic;


using ProvidersEngine;
using ChList;
using BaseTypes;

namespace Providers
{
    public class BlindSearchIPTVProvider : IptvProvider
    {
        /// <summary>
        /// Static defaults that the constructor copies into the first band; changing them affects
        /// only providers constructed afterwards.
        /// </summary>
        public static string g_DefaultFromMulticast = "233.3.2.1";
        public static string g_DefaultToMulticast = "233.3.2.255";
        public static string g_DefaultFromPort = "5000";
        public static string g_DefaultToPort = "5000";
        public static string g_DefaultCaptionOrEmpty = "";
        /// <summary>
        /// Scan ranges; the constructor always adds one element, so Bands[0] exists by the time
        /// Load runs.
        /// </summary>
        public List<Band> Bands = new List<Band>();

        
        public class Band
        {
            public string FromMulticast;
            public string ToMulticast;
            public string FromPort;
            public string ToPort;
        }

        public BlindSearchIPTVProvider(DeviceIDWT dev, ProviderType pt)  : base(dev, pt)
        {
            // Clears the disable flag so the SDT parser stays enabled for this provider.
            ProviderParams.m_bDisableSdtParser = false;

            Bands.Add(new Band());
            _DEFAULT_NAME = g_DefaultCaptionOrEmpty;
            Bands[0].FromMulticast = g_DefaultFromMulticast;
            Bands[0].ToMulticast = g_DefaultToMulticast;
            Bands[0].FromPort = g_DefaultFromPort;
            Bands[0].ToPort = g_DefaultToPort;
        }
        public override bool IsProviderHaveUrl()
        {
            return false;
        }

        public override void ShowDialog(MyDialogOwner owner, DialogResultAction result_action)
        {
            PEMain.st.Dialogs.IptvBlindSearchOptionsDlg(owner, this, result_action);
        }
        public override void SetDefaultChannelTreeParams(BaseTypes.ChannelsTreeFormat.TreeParams p)
        {
            base.SetDefaultChannelTreeParams(p);
            p.m_GroupType = BaseTypes.ChannelsTreeFormat.EGroupType.Multicast;
        }
        /// <summary>
        /// Writes BandsCount, then four keys per band prefixed with the band index; band 1, for
        /// example, gives keys "1FromMulticast" to "1ToPort".
        /// </summary>
        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteInt(key, "BandsCount", Bands.Count);
            for (int i = 0; i < Bands.Count; i++)
            {
                ini.WriteString(key, i.ToString() + "FromMulticast", Bands[i].FromMulticast);
                ini.WriteString(key, i.ToString() + "ToMulticast", Bands[i].ToMulticast);
                ini.WriteString(key, i.ToString() + "FromPort", Bands[i].FromPort);
                ini.WriteString(key, i.ToString() + "ToPort", Bands[i].ToPort);
            }
        }
        /// <summary>
        /// Restores band 0 from keys prefixed with "0". Each read falls back to the value already
        /// in the band, so a missing key keeps the constructor default.
        /// </summary>
        internal override void Load(ProvidersConfigFile ini, string key)
        {
            base.Load(ini, key);
            int cnt = ini.ReadInt(key, "BandsCount", 1);
            int i = 0;
            Bands[i].FromMulticast = ini.ReadString(key, i.ToString() + "FromMulticast", Bands[i].FromMulticast);
            Bands[i].ToMulticast = ini.ReadString(key, i.ToString() + "ToMulticast", Bands[i].ToMulticast);
            Bands[i].FromPort = ini.ReadString(key, i.ToString() + "FromPort", Bands[i].FromPort);
            Bands[i].ToPort = ini.ReadString(key, i.ToString() + "ToPort", Bands[i].ToPort);
        }

    }
    
    
    public class BlindSearchIPTVProviderType : IptvProviderType
    {

        public BlindSearchIPTVProviderType(DeviceIDWT devID) : base( devID) 
        {
            // The type owns one provider, created here with the type itself passed as its
            // ProviderType.
            m_SignleProvider = new BlindSearchIPTVProvider(devID, this);
        }

        public override void  OnNewProviderTypeAdded(bool needScanIfNeed)
        {
            // The blind-search scan dialog opens on the owned provider only when the caller asks
            // for a scan.
            if (needScanIfNeed)
            {
                PEMain.st.Dialogs.IptvBlindSearchScanDlg(m_SignleProvider as BlindSearchIPTVProvider);
            }
        }
    }
}
