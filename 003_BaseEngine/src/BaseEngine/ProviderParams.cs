/*
 * Holds tuning and connection settings for one provider: LNB and DiSEqC setup, device and tuner
 * type, and network options such as credentials, buffering, RTP mode and parser flags. The
 * constructor marks both DiSEqC slots as DT_NONE, Clone copies every field into a new object, and
 * GetDiseqPort picks a port from the slots. m_NetInterface stores an IPv4 address as one
 * big-endian uint, written by SetNetworkIDFromNetInterfaceIP and compared by
 * IsSameNetworkIDFromNetInterfaceIP.
 */
namespace BaseEngine
{
	public class ProviderParams
	{
		public struct DiseqDevice
		{
			public BaseTypes.EDiseqTypes m_Type;
			public int m_PortOrPosition;
		}

		public BaseTypes.ELnbTypes m_LnbType;
		public int m_LOF1;
		public int m_LOF2;
		public int m_Switch;
		public bool m_Power;
		public ushort m_AngularPositionX10;
		/// <summary>
		/// Always two slots; the constructor, Clone and GetDiseqPort all rely on exactly indices 0
		/// and 1.
		/// </summary>
		public DiseqDevice[] m_DiseqDevices = new DiseqDevice[2];


		public BaseTypes.DeviceID m_DeviceID;
		public BaseTypes.ETunerTypes  m_TunerType = BaseTypes.ETunerTypes.UNKNOW;
		public string m_Login    = string.Empty;
		public string m_Password = string.Empty;
		public string m_UserAgent= string.Empty;
		public int m_BufferingInMs;
		public bool m_bDynamicUrl;
		public bool m_bOpenNextClipAfterFinish;
		public BaseTypes.EBandwidthAlias m_DefaultBandwith;
		public BaseTypes.EIptvRtpMode    m_IptvRtpMode;
		/// <summary>
		/// Starts true, while the other flags start false.
		/// </summary>
		public bool m_bForceTVnoDuration = true;
		public bool m_bNotRawTS;
		public bool m_bDisableSdtParser;
		public BaseTypes.EDvbEpgParseMode m_DvbEpgParseMode;
		public bool m_bDisableUseUrlForEmptyName;
		public bool m_bEnableModules;
		public bool m_bSlowScanMode;
		public bool m_bCloseSocketBeforeOpenNew;
		public bool m_bDynamicUrlForRefreshSignal;
		public uint m_NetInterface;




		public ProviderParams()
		{
			// Both slots are set to DT_NONE, so GetDiseqPort skips them until they are configured.
			for (int q = 0; q < 2; q++)  m_DiseqDevices[q].m_Type = BaseTypes.EDiseqTypes.DT_NONE;
		}


		public bool SetNetworkIDFromNetInterfaceIP(System.Net.IPAddress ip)
		{
			byte[] ips = ip.GetAddressBytes();
			// Only 4-byte IPv4 addresses are accepted; an IPv6 address returns false and leaves
			// m_NetInterface unchanged, and a null ip throws before this check.
			if (ips == null || ips.Length != 4)
				return false;

			uint i = ips[0];
			i = i << 8 | ips[1];
			i = i << 8 | ips[2];
			i = i << 8 | ips[3];

			m_NetInterface = i;
			return true;
		}

		//        Returns bool, indicating whether an IP Adress matches the m_NetInterface
		public bool IsSameNetworkIDFromNetInterfaceIP(System.Net.IPAddress ip)
		{
			// Uses the same packing as SetNetworkIDFromNetInterfaceIP, so only the same four bytes
			// match and non-IPv4 addresses never match.
			byte[] ips = ip.GetAddressBytes();
			if (ips == null || ips.Length != 4)
				return false;

			uint i = ips[0];
			i = i << 8 | ips[1];
			i = i << 8 | ips[2];
			i = i << 8 | ips[3];

			return m_NetInterface == i;
		}



		public ProviderParams Clone()
		{
			ProviderParams p = new ProviderParams();
			p.m_LnbType          = this.m_LnbType;
			p.m_LOF1             = this.m_LOF1;
			p.m_LOF2             = this.m_LOF2;
			p.m_Switch           = this.m_Switch;
			p.m_Power            = this.m_Power;
			p.m_AngularPositionX10 = this.m_AngularPositionX10;
			// The slots are copied element by element into the clone's own array, so changing one
			// object's slots leaves the other's alone.
			p.m_DiseqDevices[0].m_Type           = this.m_DiseqDevices[0].m_Type;
			p.m_DiseqDevices[0].m_PortOrPosition = this.m_DiseqDevices[0].m_PortOrPosition;
			p.m_DiseqDevices[1].m_Type           = this.m_DiseqDevices[1].m_Type;
			p.m_DiseqDevices[1].m_PortOrPosition = this.m_DiseqDevices[1].m_PortOrPosition;
			p.m_DeviceID.All    = this.m_DeviceID.All;
			p.m_TunerType       = this.m_TunerType;
			p.m_Login           = this.m_Login;
			p.m_Password        = this.m_Password;
			p.m_UserAgent       = this.m_UserAgent;
			p.m_BufferingInMs            = this.m_BufferingInMs;
			p.m_bDynamicUrl              = this.m_bDynamicUrl;
			p.m_bDynamicUrlForRefreshSignal= this.m_bDynamicUrlForRefreshSignal;
			p.m_bOpenNextClipAfterFinish = this.m_bOpenNextClipAfterFinish;
			p.m_DefaultBandwith          = this.m_DefaultBandwith;
			p.m_IptvRtpMode              = this.m_IptvRtpMode;
			p.m_bForceTVnoDuration       = this.m_bForceTVnoDuration;
			p.m_bNotRawTS                = this.m_bNotRawTS;
			p.m_bDisableSdtParser        = this.m_bDisableSdtParser;
			p.m_DvbEpgParseMode          = this.m_DvbEpgParseMode;
			p.m_bDisableUseUrlForEmptyName = this.m_bDisableUseUrlForEmptyName;
			p.m_bEnableModules           = this.m_bEnableModules;
			p.m_bSlowScanMode            = this.m_bSlowScanMode;
			p.m_bCloseSocketBeforeOpenNew = this.m_bCloseSocketBeforeOpenNew;
			p.m_NetInterface             = this.m_NetInterface;
			return p;
		}

		public byte GetDiseqPort()
		{
			for (int i = 0; i < 2; i++)
			{
				// The first slot holding one of these four types wins, slot 0 before slot 1; its
				// value is cast to byte unchecked, so 257 would give 1.
				if (m_DiseqDevices[i].m_Type == BaseTypes.EDiseqTypes.DT_10 ||
					m_DiseqDevices[i].m_Type == BaseTypes.EDiseqTypes.DT_11 ||
					m_DiseqDevices[i].m_Type == BaseTypes.EDiseqTypes.DT_22KHZ ||
					m_DiseqDevices[i].m_Type == BaseTypes.EDiseqTypes.DT_MutltiSwitch)
					return (byte)m_DiseqDevices[i].m_PortOrPosition;;
			}
			return 0; //no found
		}
	}
}
