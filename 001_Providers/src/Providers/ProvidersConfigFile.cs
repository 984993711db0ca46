using System;
using System.Globalization;
using BaseTypes;
using NoPCL;
using Tools;

namespace Providers
{
    /// <summary>
    /// The INI file of the signal-source tree (DiseqTree.ini). Device IDs are stored as
    /// "XXXXXXXX:T" (DeviceID.All in hex, tuner type number).
    /// </summary>
    public class ProvidersConfigFile
    {
        private NetIniFile m_Ini;

        public ProvidersConfigFile(PclFile file)
        {
            m_Ini = new NetIniFile(file, false);
        }

        public bool ReadBool(string section, string key, bool def)
        {
            return m_Ini.ReadBool(section, key, def);
        }

        public int ReadInt(string section, string key, int def)
        {
            return m_Ini.ReadInt(section, key, def);
        }

        public string ReadString(string section, string key, string def)
        {
            return m_Ini.ReadString(section, key, def);
        }

        public void WriteBool(string section, string key, bool value)
        {
            m_Ini.WriteBool(section, key, value);
        }

        public void WriteInt(string section, string key, int value)
        {
            m_Ini.WriteInt(section, key, value);
        }

        public void WriteString(string section, string key, string value)
        {
            m_Ini.WriteString(section, key, value ?? "");
        }

        public void WriteDeviceID(string section, string key, DeviceIDWT id)
        {
            m_Ini.WriteString(section, key, string.Format("{0:X8}:{1}", id.m_ID.All, (int)id.m_TunerType));
        }

        /// <summary>
        /// Reads a device ID. A value written by an old version (a plain decimal DeviceID.All
        /// without tuner type) is still read and switches importMode on; an unreadable value gives
        /// an empty ID and an error text in err (null otherwise).
        /// </summary>
        public DeviceIDWT ReadDeviceID(string section, string key, ref bool importMode, out string err)
        {
            err = null;
            string s = m_Ini.ReadString(section, key, "");
            if (string.IsNullOrEmpty(s))
            {
                err = string.Format("No device ID in [{0}] {1}", section, key);
                return DeviceIDWT.Empty();
            }
            int p = s.IndexOf(':');
            uint all;
            if (p > 0)
            {
                int type;
                if (uint.TryParse(s.Substring(0, p), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out all)
                    && int.TryParse(s.Substring(p + 1), NumberStyles.Integer, CultureInfo.InvariantCulture, out type))
                {
                    return new DeviceIDWT { m_ID = new DeviceID(all), m_TunerType = (ETunerTypes)type };
                }
            }
            else if (uint.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out all))
            {
                importMode = true;
                return new DeviceIDWT { m_ID = new DeviceID(all), m_TunerType = ETunerTypes.UNKNOW };
            }
            err = string.Format("Bad device ID in [{0}] {1}: {2}", section, key, s);
            return DeviceIDWT.Empty();
        }

        public bool Save()
        {
            return m_Ini.Save();
        }
    }
}
