namespace BaseTypes
{
    /// <summary>
    /// Playback way stored per channel (Channel.m_PlaybackTag, a byte) or forced for one playback.
    /// The channel menu and the options pages list the same ways under different names; a name
    /// is an alias where both lists offer it in the same place, or where the engine maps the tag
    /// to the mode the other list means (MediaPlayer plays in the OpenMAX mode, AndroidMediaPlayer
    /// in MediaCodec, AMLCodec is the entry offered when the AM codec is possible).
    /// </summary>
    public enum EChannelPlaybackModeTag
    {
        Auto = 0, Unknown = Auto, ProgEngine = Auto, ProgDVB = Auto,
        NetworkProgEngine = 1, XtvDvr = NetworkProgEngine,
        ExoplayerEngine = 2, ExoStream_XTV = ExoplayerEngine,
        MediaPlayer = 3, OpenMAX = MediaPlayer, OpenMAXEngine = MediaPlayer,
        FFmpegTV = 4, FFMpeg = FFmpegTV, FFMpegEngine = FFmpegTV,
        AutoMediaCodecEngine = 5, BasicXtvGraph2 = AutoMediaCodecEngine,
        MPlusHlsDvrWithVarPlay = 6,
        AndroidMediaPlayer = 7, MediaCodec = AndroidMediaPlayer, AdcMedia = AndroidMediaPlayer,
        AMLCodec = 8, DirectShow = AMLCodec, DshowTsGraph = AMLCodec,
        External = 9, ExternalPlayer = External, ExternalLauncher = External,
        MediaPlayerPlus = 10,
        MediaPlayerPlus2 = 11,
        ExternalPlayerPlus = 12,
        Chromecast = 13,
        ChromecastPlus = 14,
        MxPlayerFree = 15,
        MxPlayerPro = 16,
        ExoPlayer = 17, Exo = ExoPlayer,
        ToMinimal = 18,
    }
}
