// Part of the replacement of the provider services for local runs: the ObtaNix guide
// ({ApiServerUrl}/epg?token=..&channels=a,b&time=unix&period=days) in the XML form that its
// GuideCommand reads. The code has no ObtaNix login or channel list command, so the token comes
// from the Cydanor-form login of this route set (/obtanix/login?login=..&pass=.. answers with
// <token>), and channel_list/get_url/settings answer in the Cydanor form with token=.. as the session.

using System;
using System.Linq;
using System.Xml.Linq;

namespace ProviderServer
{
    static class ObtaNix
    {
        const string PROV = "obtanix";

        public static bool Handle(Ctx c)
        {
            if (Kartina.LastSegment(c.Rest) == "epg")
            {
                Epg(c, Tokens.Find(Tokens.SESSION, PROV, c["token"]));
                return true;
            }
            return Kartina.Handle(c, PROV, Kartina.EDialect.ObtaNix);
        }

        /// <summary>
        /// The events of the asked channels from time for period days:
        /// &lt;response&gt;&lt;item&gt;&lt;id/&gt;&lt;epg&gt;&lt;item&gt;start,end,text,description,recorded&lt;/item&gt;..&lt;/epg&gt;&lt;/item&gt;..
        /// Unknown channel ids are answered in a msg element; t is the session the request names
        /// (null: error 12 with status 403).
        /// </summary>
        public static void Epg(Ctx c, Token t)
        {
            if (t == null)
            {
                c.Xml(new XElement("response", new XElement("error", new XElement("message", "Token invalid or expired"), new XElement("code", Kartina.ERR_SESSION))), 403);
                return;
            }
            DateTime from = c["time"] == "" ? DateTime.UtcNow.AddHours(-8) : Data.FromUnix(c["time"]);
            int days;
            if (!int.TryParse(c["period"], out days) || days <= 0)
                days = 1;
            DateTime to = from.AddDays(days);
            XElement r = new XElement("response");
            foreach (string id in c["channels"].Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                Channel ch = Data.FindChannel(id.Trim());
                if (ch == null)
                {
                    r.Add(new XElement("msg", "Channel not found: " + id));
                    continue;
                }
                r.Add(new XElement("item", new XElement("id", id.Trim()), new XElement("name", ch.Name),
                    new XElement("epg", Data.Events(ch, from, to).Select(e => new XElement("item",
                        new XElement("start", Data.Unix(e.Start)), new XElement("end", Data.Unix(e.Stop)),
                        new XElement("text", e.Title), new XElement("description", e.Desc),
                        new XElement("recorded", e.IsArchive ? 1 : 0))))));
            }
            c.Xml(r);
        }
    }
}
