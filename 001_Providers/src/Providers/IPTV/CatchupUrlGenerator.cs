using System;
using BaseTypes;

namespace Providers.IPTV
{
    /// <summary>
    /// Builds the archive (catch-up) URL of a channel for a start time, by the catch-up scheme of
    /// its provider.
    /// </summary>
    public class CatchupUrlGenerator
    {
        public static string Gen(string url, Channel ch, ECatchupType type, DateTime utcStart)
        {
            // FILL: return the archive URL for utcStart (and the event duration up to now) from the
            // live url by the scheme type: TypeUtcArchive ("utc=" + unix start + "&lutc=" + unix
            // now appended), TypeFlussonic / TypeFlussonicTs (".../index-<start>-<duration>.m3u8" /
            // "timeshift_abs-<start>.ts"), TypeXtreamCodes ("/timeshift/user/pass/<minutes>/
            // <yyyy-MM-dd:HH-mm>/<id>.ts"), TypePlanetaTC / TypeXCISDTransweb their query forms,
            // template placeholders of ch's catch-up source (${start}, ${timestamp}, ${duration},
            // {utc}, {lutc}) replaced; TypeNone returns url unchanged. Caller:
            // Providers.Stalker.API.GetUrlCommand:149.
            throw new NotImplementedException("FILL");
        }
    }
}
