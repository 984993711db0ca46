namespace BaseTypes
{
    /// <summary>
    /// Kind of an elementary stream of a channel: audio by its MPEG stream_type, teletext and
    /// subtitles by their DVB descriptor tag.
    /// </summary>
    public enum EStreamTypes
    {
        MPEG1_LAYER3 = 0x03,
        AudioMPEG2 = 0x04,
        Teletext = 0x56,
        Subtitle = 0x59,
    }
}
