/*
 * Engine playback modes; an unset value counts up from the previous one.
 */
namespace BaseTypes
{
    public enum EEnginePlayBackMode {
        /// <summary>
        /// AMCodec is 6, so MediaPlayerPlus is 7 and ChromecastPlus 8.
        /// </summary>
        None, OpenMAX, FFmpegRadio, FFmpegTV, MediaCodec, AMCodec = 6,
        MediaPlayerPlus, ChromecastPlus, ExternalPlayerPlus = 10
    };
}
