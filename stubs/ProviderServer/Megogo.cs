// Part of the replacement of the provider services for local runs: the Megogo partner API
// ({ApiServerUrl}/auth/by_partners, /tv/channels, /stream and /epg).
// Signature: sign = md5(isdn + partner_key + token) in hex, where isdn is the subscriber login,
// partner_key the partner key of data.json and token the subscriber's password. A login with a
// right signature opens a session; later requests name it by the same sign.

using System;
using System.Linq;
using System.Xml.Linq;

namespace ProviderServer
{
    static class Megogo
    {
        const string PROV = "megogo";

        public static bool Handle(Ctx c)
        {
            switch (c.Rest.Trim('/').ToLowerInvariant())
            {
                case "auth/by_partners": Login(c); return true;
                case "tv/channels": Channels(c); return true;
                case "stream": Stream(c); return true;
                case "epg":
                    Token t = Tokens.Find(Tokens.SESSION, PROV, c["token"]) ?? BySign(c["sign"]);
                    ObtaNix.Epg(c, t);
                    return true;
            }
            return false;
        }

        public static string Sign(string isdn, string partnerKey, string token)
        {
            return Tokens.Md5(isdn + partnerKey + token);
        }

        static Token BySign(string sign)
        {
            if (sign == "")
                return null;
            return Tokens.Sessions(PROV).FirstOrDefault(t => Tokens.SameHex(t.Get("sign"), sign));
        }

        /// <summary>auth/by_partners?isdn=&amp;partner_key=&amp;token=&amp;sign=: JSON, "message" on failure.</summary>
        static void Login(Ctx c)
        {
            string isdn = c["isdn"], key = c["partner_key"], token = c["token"], sign = c["sign"];
            if (key != Data.Root.PartnerKey)
            {
                c.Json(new { result = "error", message = "Unknown partner" });
                return;
            }
            User u = Data.CheckUser(isdn, token);
            if (u == null)
            {
                c.Json(new { result = "error", message = "Wrong subscriber or token" });
                return;
            }
            if (!Tokens.SameHex(sign, Sign(isdn, key, token)))
            {
                c.Json(new { result = "error", message = "Wrong sign" });
                return;
            }
            Token t = Tokens.Issue(Tokens.SESSION, PROV, u.Login, TimeSpan.FromHours(24));
            t.Data["sign"] = sign;
            c.Json(new { result = "ok", data = new { user_id = u.Login, token = t.Value, expires = Data.Unix(t.Expires) } });
        }

        static Token Auth(Ctx c)
        {
            Token t = BySign(c["sign"]);
            if (t == null)
                c.Xml(new XElement("response", new XElement("message", "Invalid sign or no session")), 403);
            return t;
        }

        /// <summary>tv/channels?sign=: one object element per channel (title, id, genres, qualities, story).</summary>
        static void Channels(Ctx c)
        {
            if (Auth(c) == null)
                return;
            c.Xml(new XElement("response", Data.Root.Channels.Where(ch => !ch.Radio).Select(ch =>
            {
                GuideEvent cur = Data.Current(ch);
                return new XElement("object",
                    new XAttribute("id", ch.Id), new XAttribute("title", ch.Name), new XAttribute("vod", 0),
                    new XAttribute("page", "/tv/" + ch.Id), new XAttribute("serial", "false"),
                    new XAttribute("genres", Data.FindGroup(ch.Group).Name),
                    new XElement("qualities", new XElement("quality", new XAttribute("value", "SD")),
                        ch.Hd ? new XElement("quality", new XAttribute("value", "HD")) : null),
                    new XElement("story", cur == null ? "" : cur.Title));
            })));
        }

        /// <summary>stream?video_id=&amp;sign=: the stream of a channel or film file.</summary>
        static void Stream(Ctx c)
        {
            Token t = Auth(c);
            if (t == null)
                return;
            string id = c["video_id"];
            Channel ch = Data.FindChannel(id);
            FilmFile ff;
            Film f = ch == null ? Data.FindFilmByFile(id, out ff) : null;
            if (ch == null && f == null)
            {
                c.Xml(new XElement("response", new XElement("message", "Video not found")));
                return;
            }
            string url = Tokens.StreamUrl(c.Base, PROV, t.Login, ch != null ? ch.Id : id, ch != null ? "m3u8" : "mp4", DateTime.MinValue);
            c.Xml(new XElement("response", new XElement("url", url)));
        }
    }
}
