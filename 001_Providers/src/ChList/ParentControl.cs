namespace ChList
{
    /// <summary>
    /// Parental control state of the channel list (ChListOptions.g_ParentControl): the password and
    /// whether adult or blocked channels ask for it.
    /// </summary>
    public class ParentControl
    {
        /// <summary>
        /// Rereads the parental control state after the channel list was loaded.
        /// </summary>
        public void Load()
        {
            // FILL: read the parental-control settings (password hash, "protection disabled" flag,
            // request mode) from PEMain.st.peConfig, section "ParentControl", into fields of this
            // class. Called by ProvidersEngineInterface.Init and ReloadConfigs after
            // ChannelList._m.Load; 008 later asks IsParentControlRequested, IsAdultChannel(Channel),
            // IsDisabledProtection, SetPassword, SetAdminPassword(string,string,bool).
            throw new System.NotImplementedException("FILL");
        }
    }
}
