using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using BaseTypes;

namespace ChList
{
    /// <summary>
    /// Parental control state of the channel list (ChListOptions.g_ParentControl): the password and
    /// whether adult or blocked channels ask for it. Only a hash of the password is stored, in
    /// section "ParentControl" of the providers engine config. Entering the password unlocks the
    /// protected actions until the program ends.
    /// </summary>
    public class ParentControl
    {
        const string SECTION = "ParentControl";

        private string m_PasswordHash = "";
        private bool m_bUnlocked = false;

        static string Hash(string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] h = sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? ""));
                StringBuilder sb = new StringBuilder();
                foreach (byte b in h)
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// Rereads the parental control state after the channel list was loaded.
        /// </summary>
        public void Load()
        {
            Tools.NetIniFile ini = PEMain.st.peConfig;
            m_PasswordHash = ini == null ? "" : ini.ReadString(SECTION, "PasswordHash", "");
            m_bUnlocked = false;
        }

        void Save()
        {
            Tools.NetIniFile ini = PEMain.st.peConfig;
            if (ini == null || PEMain.st.g_bSkipAnyDataSaving)
                return;
            ini.WriteString(SECTION, "PasswordHash", m_PasswordHash);
            ini.Save();
        }

        /// <summary>
        /// True when no password is set, so nothing is protected.
        /// </summary>
        public bool IsDisabledProtection()
        {
            return string.IsNullOrEmpty(m_PasswordHash);
        }

        /// <summary>
        /// True when a protected action must ask for the password first: a password is set and it
        /// was not entered yet.
        /// </summary>
        public bool IsParentControlRequested()
        {
            return !IsDisabledProtection() && !m_bUnlocked;
        }

        /// <summary>
        /// Enters the password; true (and unlocked) when it is the right one or none is set.
        /// </summary>
        public bool SetPassword(string password)
        {
            if (IsDisabledProtection() || Hash(password) == m_PasswordHash)
            {
                m_bUnlocked = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets a new password (an empty one turns the protection off). The old password must be
        /// right unless none is set. With bSave the new state is written to the config.
        /// </summary>
        public bool SetAdminPassword(string oldPassword, string newPassword, bool bSave)
        {
            if (!IsDisabledProtection() && Hash(oldPassword) != m_PasswordHash)
                return false;
            m_PasswordHash = string.IsNullOrEmpty(newPassword) ? "" : Hash(newPassword);
            m_bUnlocked = false;
            if (bSave)
                Save();
            return true;
        }

        /// <summary>
        /// Whether the channel of the base with this ID is marked adult; false for an unknown ID.
        /// </summary>
        public bool IsAdultChannel(ChannelID id)
        {
            Channel ch = ChannelList._m == null ? null : ChannelList._m.FindChannel(id);
            return ch != null && ch.IsFlag(EChFlags.IsAdult);
        }

        public void SetChannelAdultChannelState(Channel ch, bool adult, bool bSave)
        {
            if (ch == null)
                return;
            ch.SetFlag(EChFlags.IsAdult, adult);
            if (bSave && ChannelList._m != null)
                ChannelList._m.TryQuickChannelSave(ch, ch.m_ID, false);
        }

        public void SetChannelAdultChannelsState(List<Channel> channels, bool adult, bool bSave)
        {
            if (channels == null)
                return;
            SaveParameters sp = new SaveParameters();
            sp.bIncludeTrees = false;
            foreach (Channel ch in channels)
            {
                ch.SetFlag(EChFlags.IsAdult, adult);
                if (sp.DevIDList.IndexOf(ch.m_ID.m_DevID.All) < 0)
                    sp.DevIDList.Add(ch.m_ID.m_DevID.All);
            }
            if (bSave && ChannelList._m != null && sp.DevIDList.Count > 0)
                ChannelList._m.Save(sp);
        }
    }
}
