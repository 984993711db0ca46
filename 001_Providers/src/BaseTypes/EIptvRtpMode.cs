namespace BaseTypes
{
    /// <summary>
    /// RTP handling of an IPTV source; the engine takes the number ("rtp").
    /// </summary>
    public enum EIptvRtpMode
    {
    }
}
