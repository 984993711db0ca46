// Part of the replacement of the provider services for local runs: plain M3U lists over HTTP
// (InternetTV's TV and radio list URLs, the URL items of the M3U templates) and the XMLTV guide
// they name in url-tvg: /itv/tv.m3u, /itv/radio.m3u, /itv/all.m3u, /itv/xmltv.xml[.gz]
// (?channel=tvg-id&from=unix&to=unix narrow it).

using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace ProviderServer
{
    static class M3u
    {
        public static bool Handle(Ctx c)
        {
            string rest = c.Rest.ToLowerInvariant();
            switch (rest)
            {
                case "tv.m3u":
                case "radio.m3u":
                case "all.m3u":
                    List(c, rest.Substring(0, rest.Length - 4));
                    return true;
                case "xmltv.xml":
                case "xmltv.xml.gz":
                    Guide(c, rest.EndsWith(".gz"));
                    return true;
            }
            return false;
        }

        static void List(Ctx c, string which)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("#EXTM3U url-tvg=\"{0}/itv/xmltv.xml\"\n", c.Base);
            foreach (Channel ch in Data.Root.Channels.Where(x => which == "all" || (which == "radio") == x.Radio))
            {
                sb.AppendFormat("#EXTINF:-1 tvg-id=\"{0}\" tvg-name=\"{1}\" tvg-logo=\"{2}/logos/{3}\" group-title=\"{4}\"{5},{1}\n",
                    ch.TvgId, ch.Name, c.Base, ch.Logo, Data.FindGroup(ch.Group).Name,
                    ch.ArchiveDays > 0 ? string.Format(" catchup-days=\"{0}\"", ch.ArchiveDays) : "");
                sb.AppendFormat("{0}/stream/itv/{1}.ts\n", c.Base, ch.Id);
            }
            c.Text(200, "audio/x-mpegurl", sb.ToString());
        }

        static string XmlTvTime(DateTime utc)
        {
            return utc.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture) + " +0000";
        }

        static void Guide(Ctx c, bool gz)
        {
            DateTime from = c["from"] != "" ? Data.FromUnix(c["from"]) : DateTime.UtcNow.Date.AddDays(-1);
            DateTime to = c["to"] != "" ? Data.FromUnix(c["to"]) : DateTime.UtcNow.Date.AddDays(7);
            string only = c["channel"];
            var chs = Data.Root.Channels.Where(ch => only == "" || ch.TvgId == only || ch.Id == only).ToList();
            if (chs.Count == 0)
            {
                c.Text(404, "text/plain", "unknown channel " + only);
                return;
            }
            XElement tv = new XElement("tv", new XAttribute("generator-info-name", "ProviderServer"),
                chs.Select(ch => new XElement("channel", new XAttribute("id", ch.TvgId),
                    new XElement("display-name", ch.Name), new XElement("icon", new XAttribute("src", c.Base + "/logos/" + ch.Logo)))),
                chs.SelectMany(ch => Data.Events(ch, from, to).Select(e => new XElement("programme",
                    new XAttribute("start", XmlTvTime(e.Start)), new XAttribute("stop", XmlTvTime(e.Stop)), new XAttribute("channel", ch.TvgId),
                    new XElement("title", e.Title), new XElement("desc", e.Desc),
                    e.Genre == "" ? null : new XElement("category", e.Genre)))));
            string text = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + tv.ToString();
            if (!gz)
            {
                c.Text(200, "text/xml", text);
                return;
            }
            MemoryStream ms = new MemoryStream();
            using (GZipStream z = new GZipStream(ms, CompressionLevel.Fastest, true))
            {
                byte[] b = Encoding.UTF8.GetBytes(text);
                z.Write(b, 0, b.Length);
            }
            c.Bytes(200, "application/gzip", ms.ToArray());
        }
    }
}
