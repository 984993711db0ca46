// Part of the replacement of the provider services for local runs: the LanviTix JSON lists
// ({ApiServerUrl}/api/json/channel_list.json, /api/json/epg/{id}/{ddMMyy}.json and the logos
// /img/channel_{id}.png). The service has no login; stream links are built by the client from the
// channel's "url" number (udp://@225.0.3.{url}:4001).

using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace ProviderServer
{
    static class LanviTix
    {
        static readonly Regex g_Epg = new Regex(@"^api/json/epg/([^/]+)/(\d{6})\.json$", RegexOptions.IgnoreCase);

        public static bool Handle(Ctx c)
        {
            string rest = c.Rest.ToLowerInvariant();
            if (rest == "api/json/channel_list.json")
            {
                c.Json(Data.Root.Channels.Select(ch => new
                {
                    id = ch.Id,
                    name = ch.Name,
                    url = ch.Number.ToString(),
                    is_video = ch.Radio ? "0" : "1",
                    have_archive = ch.ArchiveDays > 0 ? "1" : "0",
                }).ToList());
                return true;
            }
            Match m = g_Epg.Match(c.Rest);
            if (m.Success)
            {
                Channel ch = Data.Root.Channels.FirstOrDefault(x => x.Id == m.Groups[1].Value);
                DateTime day;
                if (ch == null)
                {
                    c.Text(404, "text/plain", "unknown channel " + m.Groups[1].Value);
                    return true;
                }
                if (!DateTime.TryParseExact(m.Groups[2].Value, "ddMMyy", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out day))
                {
                    c.Text(400, "text/plain", "bad date " + m.Groups[2].Value);
                    return true;
                }
                // The guide reads ut_start and progname as strings.
                c.Json(new
                {
                    id = ch.Id,
                    epg = Data.Events(ch, day.Date, day.Date.AddDays(1)).Select(e => new { ut_start = Data.Unix(e.Start).ToString(), progname = e.Title }).ToList(),
                });
                return true;
            }
            if (rest.StartsWith("img/") && Kartina.IsImage(rest))
            {
                Streams.Png(c);
                return true;
            }
            return false;
        }
    }
}
