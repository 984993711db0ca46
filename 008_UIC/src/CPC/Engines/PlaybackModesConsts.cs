/*
 * Turns playback mode tags and playback ways into the captions that menus and options show. Most
 * cases return a fixed name. A few go through Loc.GetString so they follow the UI language. The
 * MediaCodec tag (AndroidMediaPlayer) asks PlaybackWays._m for the way configured for a codec
 * class so it can add that codec's name. A value with no case falls back to its enum name, so
 * every tag and way still gets some caption.
 */
using BaseTypes;
using CPC.Engines.ProgEngine;

namespace CPC.Engines
{
    /// <summary>
    /// Captions of the playback tags and ways, as the menus and options show them.
    /// </summary>
    public static class PlaybackModesConsts
    {
        public const string ProgDVBEngineName = "MeldaTra Engine";

        /// <summary>
        /// Passes EChannelCodecClass.None as the codec class, so for AndroidMediaPlayer the caption
        /// depends on what PlaybackWays._m.Find returns for None.
        /// </summary>
        public static string GetPlaybackModeCaption(EChannelPlaybackModeTag tag)
        {
            return GetPlaybackModeCaption(tag, EChannelCodecClass.None);
        }

        /// <summary>
        /// codecClass names the video class for the media codec entry (its codec name is shown
        /// then).
        /// </summary>
        public static string GetPlaybackModeCaption(EChannelPlaybackModeTag tag, EChannelCodecClass codecClass)
        {
            switch (tag)
            {
                // Auto shows the same engine name that GetPlaybackWayCaption gives for
                // EWay.MeldaTraEngine.
                case EChannelPlaybackModeTag.Auto:
                    return ProgDVBEngineName;
                case EChannelPlaybackModeTag.NetworkProgEngine:
                    return Loc.GetString("Network engine");
                // Both ExoPlayer tags share one caption, so a list cannot tell them apart by text.
                case EChannelPlaybackModeTag.ExoplayerEngine:
                case EChannelPlaybackModeTag.ExoPlayer:
                    return "ExoPlayer";
                case EChannelPlaybackModeTag.MediaPlayer:
                    return "OpenMAX";
                case EChannelPlaybackModeTag.FFmpegTV:
                    return "FFmpeg";
                case EChannelPlaybackModeTag.AutoMediaCodecEngine:
                    return "MediaCodec (auto)";
                case EChannelPlaybackModeTag.AndroidMediaPlayer:
                    {
                        // The codec name is added only when a way is found, its Way is MediaCodec
                        // and its CodecName is not empty. For example, a found MediaCodec way with
                        // CodecName "X" gives "MediaCodec: X". A missing way, another Way, or an
                        // empty name gives plain "MediaCodec".
                        PlaybackWay w = PlaybackWays._m.Find(codecClass);
                        if (w != null && w.Way == PlaybackWay.EWay.MediaCodec && !string.IsNullOrEmpty(w.CodecName))
                            return "MediaCodec: " + w.CodecName;
                        return "MediaCodec";
                    }
                case EChannelPlaybackModeTag.AMLCodec:
                    return "AMCodec";
                case EChannelPlaybackModeTag.External:
                    return Loc.GetString("External player");
                case EChannelPlaybackModeTag.MediaPlayerPlus:
                    return "MediaPlayer";
                case EChannelPlaybackModeTag.MediaPlayerPlus2:
                    return "MediaPlayer 2";
                case EChannelPlaybackModeTag.ExternalPlayerPlus:
                    return Loc.GetString("External player") + "+";
                case EChannelPlaybackModeTag.Chromecast:
                case EChannelPlaybackModeTag.ChromecastPlus:
                    return "Chromecast";
                case EChannelPlaybackModeTag.MxPlayerFree:
                    return "MX Player";
                case EChannelPlaybackModeTag.MxPlayerPro:
                    return "MX Player Pro";
                case EChannelPlaybackModeTag.MPlusHlsDvrWithVarPlay:
                    return "HLS";
            }
            // Tags without a case, such as new enum members, show their enum name.
            return tag.ToString();
        }

        public static string GetPlaybackWayCaption(PlaybackWay.EWay way)
        {
            switch (way)
            {
                case PlaybackWay.EWay.MeldaTraEngine:
                    return ProgDVBEngineName;
                case PlaybackWay.EWay.OpenMAX:
                    return "OpenMAX";
                case PlaybackWay.EWay.MediaCodec:
                    return "MediaCodec";
                // Only the two decoding ways are localized; the engine and decoder names stay as
                // written.
                case PlaybackWay.EWay.UiSw:
                    return Loc.GetString("Software decoding");
                case PlaybackWay.EWay.UiAccelerated:
                    return Loc.GetString("Hardware decoding");
            }
            // Ways without a case show their enum name.
            return way.ToString();
        }
    }
}
