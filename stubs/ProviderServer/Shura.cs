// Part of the replacement of the provider services for local runs: the ShuraTV feed list
// ({ApiServerUrl}/?uid=<login>&srv=<1..3>&type=xml, the option "ApiServer": here B/shura) and the guide files
// that ShuraTV's GuideCommand fetches from the host of a channel's stream link:
// /{channel id}/epg/week.xml and /{channel id}/epg/archive.xml.

using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ProviderServer
{
    static class Shura
    {
        static readonly Regex g_Guide = new Regex(@"^/([^/]+)/epg/(week|archive)\.xml$", RegexOptions.IgnoreCase);

        /// <summary>
        /// Feeds of the subscriber (uid = login) on server srv: id, name, url (MPEG-TS), url_hls
        /// and archive days.
        /// </summary>
        public static bool Handle(Ctx c)
        {
            User u = Data.FindUser(c["uid"]);
            if (u == null)
            {
                c.Xml(new XElement("error", "Unknown uid"), 403);
                return true;
            }
            string srv = c["srv"];
            if (srv != "1" && srv != "2" && srv != "3")
            {
                c.Xml(new XElement("error", "Unknown server " + srv), 400);
                return true;
            }
            // Plain links (the subscriber and server in the path): the client appends its own
            // "?archive=<unix>" for the archive.
            string path = c.Base + "/stream/shura/" + Uri.EscapeDataString(u.Login) + "/" + srv + "/";
            c.Xml(new XElement("list", Data.Root.Channels.Select(ch => new XElement("feed",
                new XAttribute("id", ch.Id),
                new XElement("name", ch.Name),
                new XElement("url", path + ch.Id + ".ts"),
                new XElement("url_hls", path + ch.Id + ".m3u8"),
                new XElement("archive", ch.ArchiveDays)))));
            return true;
        }

        /// <summary>
        /// week.xml: today and the next 7 days; archive.xml: the channel's archive days up to now.
        /// Events: name, text, start_time (Unix), duration (s), ch_id.
        /// </summary>
        public static bool HandleRootGuide(Ctx c)
        {
            Match m = g_Guide.Match(c.FullPath);
            if (!m.Success || Program.IsRouteName(m.Groups[1].Value))
                return false;
            Channel ch = Data.Root.Channels.FirstOrDefault(x => x.Id == m.Groups[1].Value);
            if (ch == null)
            {
                c.Text(404, "text/plain", "unknown channel " + m.Groups[1].Value);
                return true;
            }
            DateTime now = DateTime.UtcNow, from, to;
            if (m.Groups[2].Value.ToLowerInvariant() == "week")
            {
                from = now.Date;
                to = from.AddDays(8);
            }
            else
            {
                from = now.AddDays(-ch.ArchiveDays);
                to = ch.ArchiveDays > 0 ? now : from;
            }
            c.Xml(new XElement("epg", Data.Events(ch, from, to).Where(e => m.Groups[2].Value == "week" || e.Stop <= now).Select(e => new XElement("event",
                new XElement("name", e.Title),
                new XElement("text", e.Desc),
                new XElement("start_time", Data.Unix(e.Start)),
                new XElement("duration", (int)(e.Stop - e.Start).TotalSeconds),
                new XElement("ch_id", ch.Id)))));
            return true;
        }
    }
}
