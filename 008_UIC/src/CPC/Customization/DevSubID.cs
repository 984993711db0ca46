namespace CPC.Customization
{
    /// <summary>
    /// Network device families (DeviceID.SubID) that editions treat specially; the others are
    /// the SUB_* numbers of Providers.Devices.NetProviders.
    /// </summary>
    public enum DevSubID
    {
        /// <summary>
        /// The media player list of the Astra edition: an IPTV list whose settings page has no
        /// code page, caption or proxy.
        /// </summary>
        E_ASTRA_IXVANEX_MEDIA_PLAYER = 20,
    }
}
