// Part of the replacement of the provider services for local runs: the files that
// PelraRenImportParsers reads (the code names no addresses for them): /pelraren/groups.json (a
// script line holding [{"id":..,"name":..,"logo":..}]), /pelraren/channels/{group id}.json
// ([{"id":..,"name":..,"video\/x-mp2t-rtp":"x-igmp://.."}]; radio uses "audio\/x-mp2t-rtp-audio")
// and /pelraren/epg.xml (<table name=tvg-id><event x-mira-startstamp x-mira-endstamp><info
// iso639><name/><text/></info></event></table>).

using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ProviderServer
{
    static class PelraRen
    {
        public static bool Handle(Ctx c)
        {
            string rest = c.Rest.ToLowerInvariant();
            if (rest == "groups.json")
            {
                StringBuilder sb = new StringBuilder("var groups = [");
                sb.Append(string.Join(",", Data.Root.Groups.Select(g => string.Format("{{\"id\":{0},\"name\":{1},\"logo\":{2},\"target\":\"channels/{0}.json\"}}",
                    g.Id, Ctx.ToJson(g.Name), Ctx.ToJson(c.Base + "/logos/group" + g.Id + ".png")))));
                sb.Append("];\n");
                c.Text(200, "application/javascript", sb.ToString());
                return true;
            }
            Match m = Regex.Match(rest, @"^channels/([^/]+)\.json$");
            if (m.Success)
            {
                Group g = Data.Root.Groups.FirstOrDefault(x => x.Id == m.Groups[1].Value);
                if (g == null)
                {
                    c.Text(404, "text/plain", "unknown group " + m.Groups[1].Value);
                    return true;
                }
                // The parser matches the stream keys with their JSON escape ("video\/..."), so
                // they are written by hand.
                StringBuilder sb = new StringBuilder("var channels = [");
                sb.Append(string.Join(",", Data.Root.Channels.Where(ch => ch.Group == g.Id).Select(ch => string.Format(
                    "{{\"id\":{0},\"name\":{1},\"categoryName\":{2},\"logo\":{3},\"{4}\":\"x-igmp://239.255.0.{5}:1234\"}}",
                    ch.Id, Ctx.ToJson(ch.Name), Ctx.ToJson(g.Name), Ctx.ToJson(c.Base + "/logos/" + ch.Logo),
                    ch.Radio ? "audio\\/x-mp2t-rtp-audio" : "video\\/x-mp2t-rtp", ch.Number))));
                sb.Append("];\n");
                c.Text(200, "application/javascript", sb.ToString());
                return true;
            }
            if (rest == "epg.xml")
            {
                DateTime from = DateTime.UtcNow.AddHours(-24), to = DateTime.UtcNow.AddDays(3);
                if (c["from"] != "") from = Data.FromUnix(c["from"]);
                if (c["to"] != "") to = Data.FromUnix(c["to"]);
                c.Xml(new XElement("tables", Data.Root.Channels.Select(ch => new XElement("table", new XAttribute("name", ch.TvgId),
                    Data.Events(ch, from, to).Select(e => new XElement("event",
                        new XAttribute("x-mira-startstamp", Data.Unix(e.Start)),
                        new XAttribute("x-mira-endstamp", Data.Unix(e.Stop)),
                        new XElement("info", new XAttribute("iso639", "eng"),
                            new XElement("name", e.Title),
                            new XElement("text", e.Desc),
                            e.Genre == "" ? null : new XElement("component", e.Genre))))))));
                return true;
            }
            return false;
        }
    }
}
