namespace CPC.Engines
{
    /// <summary>
    /// One Chromecast device the host found on the network.
    /// </summary>
    public class ChromecastDeviceInfo
    {
        public string Name;
        public string Description;
        /// <summary>
        /// The host's own handle of the device.
        /// </summary>
        public object Tag;

        public ChromecastDeviceInfo(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
