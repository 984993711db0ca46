using BaseTypes;

namespace Providers
{
    /// <summary>
    /// The channels of a Tricolor receiver on the local network (its host); the receiver is
    /// switched by HTTP commands (Tricolor/TricolorPutCommand) and plays from its live URL.
    /// </summary>
    public class TricolorTVProvider : BaseNetProvider
    {
        /// <summary>
        /// Log of the receiver commands; set by the host (a disabled log when none).
        /// </summary>
        public static Tools.Log g_Log = new Tools.Log(null, null, false);

        public string m_Host = "";

        public TricolorTVProvider(DeviceIDWT devID, ProviderType pt)
            : base(devID, pt)
        {
        }

        public override string GetCaption()
        {
            return string.IsNullOrEmpty(m_Host) ? base.GetCaption() : "Tricolor " + m_Host;
        }

        /// <summary>
        /// The address the receiver gives its live stream (what it plays now) at.
        /// </summary>
        public string GetLiveUrl()
        {
            // FILL: caller Tricolor/TricolorPutCommand.cs:76 opens it (OpenReadAsync) after the
            // channel switch PUT to m_Host:50000 succeeded, and reads the live link from the answer.
            // Return the receiver's live-link request URL on m_Host (port 50000, the port of the
            // receiver's HTTP API every other request of TricolorPutCommand uses).
            throw new System.NotImplementedException("FILL");
        }
    }
}
