using System;
using System.Globalization;
using System.Text;

namespace BaseTypes
{
    /// <summary>
    /// Identity of a channel: device, transponder and service ID. These three are what the engine
    /// ("dev", "tri", "sid") and the guide store carry.
    ///
    /// For a satellite channel bits 48..63 of m_TransponderID hold the orbital position x10 and
    /// bits 40..47 the LNB switch port. An IPTV channel (SetIptvID) has SID 0xABCD and a hash as
    /// transponder. A channel built from a provider's ID (OttID) keeps the ID in m_TransponderID
    /// and its kind in m_SID (0xA000 + form * 0x100 + type): form 0 is a number stored as is,
    /// form 1 up to 8 ASCII characters packed, form 2 a hash of a longer text, whose text is kept
    /// in this value only.
    /// </summary>
    public struct ChannelID
    {
        public DeviceID m_DevID;
        public ulong m_TransponderID;
        public ushort m_SID;

        string m_OttText;

        const ushort OttSidBase = 0xA000;
        const int OttFormNumber = 0;
        const int OttFormPacked = 1;
        const int OttFormHash = 2;

        public ChannelID(OttID id, DeviceID devID)
        {
            m_DevID = devID;
            m_OttText = null;
            string s = id.AsString();
            ulong n;
            int form;
            if (OttID.IsCanonicalNumber(s, out n))
            {
                form = OttFormNumber;
                m_TransponderID = n;
            }
            else if (s.Length <= 8 && IsPackable(s))
            {
                form = OttFormPacked;
                m_TransponderID = 0;
                for (int i = 0; i < s.Length; i++)
                    m_TransponderID |= (ulong)s[i] << (8 * (7 - i));
            }
            else
            {
                form = OttFormHash;
                m_TransponderID = Hash(s);
                m_OttText = s;
            }
            m_SID = (ushort)(OttSidBase + form * 0x100 + ((int)id.Type & 0xFF));
        }

        static bool IsPackable(string s)
        {
            foreach (char c in s)
                if (c < 0x20 || c > 0x7E)
                    return false;
            return true;
        }

        /// <summary>
        /// FNV-1a over the UTF-16 code units; stable between runs, unlike string.GetHashCode.
        /// </summary>
        static ulong Hash(string s)
        {
            ulong h = 14695981039346656037UL;
            foreach (char c in s)
            {
                h ^= (byte)c;
                h *= 1099511628211UL;
                h ^= (byte)(c >> 8);
                h *= 1099511628211UL;
            }
            return h;
        }

        /// <summary>
        /// The provider ID this channel was built from; Empty when it was not built from one.
        /// </summary>
        public OttID OttID
        {
            get
            {
                int form = (m_SID - OttSidBase) >> 8;
                if (m_SID < OttSidBase || form > OttFormHash)
                    return OttID.Empty();
                EOttIdType type = (EOttIdType)(m_SID & 0xFF);
                switch (form)
                {
                    case OttFormNumber:
                        return new OttID(type, m_TransponderID);
                    case OttFormPacked:
                        {
                            StringBuilder sb = new StringBuilder(8);
                            for (int i = 0; i < 8; i++)
                            {
                                char c = (char)((m_TransponderID >> (8 * (7 - i))) & 0xFF);
                                if (c == 0)
                                    break;
                                sb.Append(c);
                            }
                            return new OttID(type, sb.ToString());
                        }
                    default:
                        return new OttID(type, m_OttText ?? m_TransponderID.ToString("X16"));
                }
            }
        }

        /// <summary>
        /// Orbital position x10 of a satellite channel, as ProviderParams.m_AngularPositionX10.
        /// </summary>
        public ushort Position => (ushort)(m_TransponderID >> 48);

        /// <summary>
        /// LNB switch port of a satellite channel.
        /// </summary>
        public byte LnbPort => (byte)(m_TransponderID >> 40);

        /// <summary>
        /// ID of an IPTV entry: a hash of device, name, URL and group, so the same entry in another
        /// list or group gets another ID.
        /// </summary>
        public void SetIptvID(uint devID, string name, string url, string group, int sid)
        {
            m_DevID.All = devID;
            m_TransponderID = Hash(devID.ToString("X8") + "\n" + name + "\n" + url + "\n" + group);
            m_SID = (ushort)sid;
            m_OttText = null;
        }

        /// <summary>
        /// Compares device, transponder and SID. Network devices compare by their kind, so a
        /// provider type and its list agree on their channels.
        /// </summary>
        public int CompareIDes(ChannelID id)
        {
            int r = m_DevID.GetNetBaseDeviceID().Compare(id.m_DevID.GetNetBaseDeviceID());
            if (r != 0)
                return r;
            r = m_TransponderID.CompareTo(id.m_TransponderID);
            if (r != 0)
                return r;
            return m_SID.CompareTo(id.m_SID);
        }

        /// <summary>
        /// As CompareIDes, but the devices must be the same device.
        /// </summary>
        public int CompareIDstrict(ChannelID id)
        {
            int r = m_DevID.Compare(id.m_DevID);
            if (r != 0)
                return r;
            r = m_TransponderID.CompareTo(id.m_TransponderID);
            if (r != 0)
                return r;
            return m_SID.CompareTo(id.m_SID);
        }

        /// <summary>
        /// Text form "DDDDDDDD-TTTTTTTTTTTTTTTT-SSSS" (device, transponder, SID in hex), read back
        /// by PutFromString.
        /// </summary>
        public string GetAsString()
        {
            return string.Format("{0:X8}-{1:X16}-{2:X4}", m_DevID.All, m_TransponderID, m_SID);
        }

        public static bool IsChannelID(string s)
        {
            if (s == null || s.Length != 30 || s[8] != '-' || s[25] != '-')
                return false;
            for (int i = 0; i < s.Length; i++)
            {
                if (i == 8 || i == 25)
                    continue;
                if (!Uri.IsHexDigit(s[i]))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Text that is not a channel ID leaves the value unchanged.
        /// </summary>
        public void PutFromString(string s)
        {
            if (s != null)
                s = s.Trim();
            if (!IsChannelID(s))
                return;
            m_DevID.All = uint.Parse(s.Substring(0, 8), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            m_TransponderID = ulong.Parse(s.Substring(9, 16), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            m_SID = ushort.Parse(s.Substring(26, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            m_OttText = null;
        }

        public override string ToString()
        {
            return GetAsString();
        }
    }
}
