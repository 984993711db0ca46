// Part of the replacement of the provider services for local runs: the RodinaTV API.
// {ApiServerUrl}/auth.xml gives a sid and a random challenge; auth.xml?sid=&login=&passwd= with
// passwd = md5(rand + md5(password)) gives the portal address, a token and its ttl; the portal
// (?token=..&query=get_channels|get_settings|set_settings|get_url|get_epg|get_cinema_desc|logout,
// parameters as key=a|b&value=x|y) answers in &lt;item name=".."&gt; / &lt;array name=".."&gt;&lt;row&gt; XML,
// errors as &lt;item name="message"&gt;.

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ProviderServer
{
    static class Rodina
    {
        const string PROV = "rodina";

        public static bool Handle(Ctx c)
        {
            string op = Kartina.LastSegment(c.Rest);
            if (op == "auth")
            {
                if (c.Has("login"))
                    Login(c);
                else
                    PreLogin(c);
                return true;
            }
            if (c.Has("query"))
            {
                Portal(c);
                return true;
            }
            return false;
        }

        static XElement Item(string name, object value)
        {
            return new XElement("item", new XAttribute("name", name), value);
        }

        static XElement Array(string name, IEnumerable<XElement> rows)
        {
            // No empty (self-closing) arrays: the parsers change level on the start tag and
            // expect the end tag to change it back.
            List<XElement> l = rows.ToList();
            if (l.Count == 0)
                return null;
            return new XElement("array", new XAttribute("name", name), new XAttribute("count", l.Count), l);
        }

        static void Message(Ctx c, string text, int code)
        {
            c.Xml(new XElement("response", Item("message", text), Item("code", code)));
        }

        static void PreLogin(Ctx c)
        {
            Token ch = Tokens.Issue(Tokens.CHALLENGE, PROV, "", TimeSpan.FromMinutes(5));
            ch.Data["rand"] = Tokens.NewId().Substring(0, 16);
            c.Xml(new XElement("response", Item("sid", ch.Value), Item("rand", ch.Get("rand"))));
        }

        static void Login(Ctx c)
        {
            Token ch = Tokens.Find(Tokens.CHALLENGE, PROV, c["sid"]);
            if (ch == null)
            {
                Message(c, "Unknown or expired sid", 1);
                return;
            }
            // A challenge is good for one try.
            Tokens.Revoke(ch.Value);
            User u = Data.FindUser(c["login"]);
            if (u == null || !Tokens.SameHex(c["passwd"], Tokens.Md5(ch.Get("rand") + Tokens.Md5(u.Password))))
            {
                Message(c, "Wrong login or password", 2);
                return;
            }
            Token t = Tokens.Issue(Tokens.SESSION, PROV, u.Login, TimeSpan.FromHours(1));
            t.Data["sid"] = ch.Value;
            c.Xml(new XElement("response", Item("portal", c.Base + "/" + PROV + "/portal"), Item("token", t.Value), Item("ttl", 3600)));
        }

        static Dictionary<string, string> KeyValues(Ctx c)
        {
            string[] k = c["key"].Split('|');
            string[] v = c["value"].Split('|');
            Dictionary<string, string> d = new Dictionary<string, string>();
            for (int i = 0; i < k.Length && i < v.Length; i++)
                if (k[i] != "")
                    d[k[i]] = v[i];
            return d;
        }

        static void Portal(Ctx c)
        {
            Token t = Tokens.Find(Tokens.SESSION, PROV, c["token"]);
            if (t == null)
            {
                Message(c, "Invalid or expired token", 3);
                return;
            }
            Dictionary<string, string> kv = KeyValues(c);
            switch (c["query"])
            {
                case "get_channels": Channels(c); break;
                case "get_settings": GetSettings(c, t); break;
                case "set_settings": SetSettings(c, t, kv); break;
                case "get_url": GetUrl(c, t, kv); break;
                case "get_epg": Epg(c, kv); break;
                case "get_cinema_desc": CinemaDesc(c, kv); break;
                case "logout":
                    Tokens.Revoke(t.Value);
                    c.Xml(new XElement("response", Item("result", "ok")));
                    break;
                default: Message(c, "Unknown query " + c["query"], 4); break;
            }
        }

        static void Channels(Ctx c)
        {
            c.Xml(new XElement("response",
                Array("channels", Data.Root.Channels.Select(ch => new XElement("row",
                    Item("number", ch.Number),
                    Item("title", ch.Name),
                    Item("has_passwd", ch.Protected ? 1 : 0),
                    Item("is_hd", ch.Hd ? 1 : 0),
                    Item("has_record", ch.ArchiveDays > 0 ? 1 : 0),
                    Item("delta_record", ch.ArchiveDays * 86400),
                    Array("icons", new[] { new XElement("row", Item("icon_45_45", c.Base + "/logos/" + ch.Logo)) }),
                    Array("bitrates", (ch.Hd ? new[] { 148, 141 } : new[] { 148 }).Select(b => new XElement("item", b))),
                    Array("categories", new[] { new XElement("item", ch.Group) }),
                    Array("languages", new[] { new XElement("item", "en") })))),
                Array("categories", Data.Root.Groups.Select(g => new XElement("row", Item("number", g.Id), Item("title", g.Name))))));
        }

        static void GetSettings(Ctx c, Token t)
        {
            string br = Data.Setting(PROV, t.Login, "bitrate_id"), dc = Data.Setting(PROV, t.Login, "dc");
            c.Xml(new XElement("response",
                Array("bitrates", Data.Root.Settings.Bitrates.Select(b => new XElement("row",
                    Item("number", b.Id), Item("title", b.Title), Item("bitrate", b.Value), Item("active", b.Id == br ? 1 : 0)))),
                Array("datacenters", Data.Root.Settings.Servers.Select(s => new XElement("row",
                    Item("number", s.Id), Item("title", s.Title), Item("active", s.Id == dc ? 1 : 0))))));
        }

        /// <summary>key=dc|bitrate&amp;value=server number|bitrate number (either or both).</summary>
        static void SetSettings(Ctx c, Token t, Dictionary<string, string> kv)
        {
            string v;
            if (kv.Count == 0)
            {
                Message(c, "Nothing to set", 5);
                return;
            }
            foreach (string k in kv.Keys)
            {
                if (k != "dc" && k != "bitrate")
                {
                    Message(c, "Unknown setting " + k, 5);
                    return;
                }
            }
            if (kv.TryGetValue("dc", out v) && !Data.Root.Settings.Servers.Any(s => s.Id == v))
            {
                Message(c, "Unknown data center " + v, 5);
                return;
            }
            if (kv.TryGetValue("bitrate", out v) && !Data.Root.Settings.Bitrates.Any(b => b.Id == v))
            {
                Message(c, "Unknown bitrate " + v, 5);
                return;
            }
            if (kv.TryGetValue("dc", out v)) Data.SetSetting(PROV, t.Login, "dc", v);
            if (kv.TryGetValue("bitrate", out v)) Data.SetSetting(PROV, t.Login, "bitrate_id", v);
            c.Xml(new XElement("response", Item("result", "ok")));
        }

        /// <summary>
        /// key=number|passwd[|start] (or fid|passwd, lid|passwd); passwd =
        /// md5(token + md5(parental code)) is checked for protected channels and films.
        /// </summary>
        static void GetUrl(Ctx c, Token t, Dictionary<string, string> kv)
        {
            User u = Data.FindUser(t.Login);
            string pass, v;
            kv.TryGetValue("passwd", out pass);
            bool passOk = Tokens.SameHex(pass, Tokens.Md5(t.Value + Tokens.Md5(u.ParentCode)));
            string extra = "&bitrate=" + Data.Setting(PROV, t.Login, "bitrate_id") + "&dc=" + Data.Setting(PROV, t.Login, "dc");
            if (kv.TryGetValue("number", out v))
            {
                Channel ch = Data.FindChannel(v);
                if (ch == null)
                {
                    Message(c, "Channel not found", 6);
                    return;
                }
                if (ch.Protected && !passOk)
                {
                    Message(c, "Wrong parental password", 7);
                    return;
                }
                DateTime start = DateTime.MinValue;
                string s;
                if (kv.TryGetValue("start", out s))
                {
                    start = Data.FromUnix(s);
                    if (!Data.InArchive(ch, start))
                    {
                        Message(c, "No archive for this time", 8);
                        return;
                    }
                }
                c.Xml(new XElement("response", Item("url", Tokens.StreamUrl(c.Base, PROV, t.Login, ch.Id, "ts", start, extra))));
                return;
            }
            FilmFile ff = null;
            Film f = null;
            if (kv.TryGetValue("lid", out v))
                f = Data.FindFilmByFile(v, out ff);
            else if (kv.TryGetValue("fid", out v))
            {
                f = Data.FindFilm(v);
                ff = f == null ? null : f.Files.FirstOrDefault();
            }
            if (f == null || ff == null)
            {
                Message(c, "Film not found", 6);
                return;
            }
            if (f.Protected && !passOk)
            {
                Message(c, "Wrong parental password", 7);
                return;
            }
            c.Xml(new XElement("response", Item("url", Tokens.StreamUrl(c.Base, PROV, t.Login, ff.Id, ff.Format, DateTime.MinValue, extra))));
        }

        /// <summary>key=period|number|start&amp;value=seconds|1,2,3|unix: programmes per channel.</summary>
        static void Epg(Ctx c, Dictionary<string, string> kv)
        {
            string v;
            DateTime from = kv.TryGetValue("start", out v) ? Data.FromUnix(v) : DateTime.UtcNow.Date;
            int period;
            if (!kv.TryGetValue("period", out v) || !int.TryParse(v, out period) || period <= 0)
                period = 86400;
            DateTime to = from.AddSeconds(period);
            List<XElement> rows = new List<XElement>();
            XElement r = new XElement("response");
            string numbers;
            kv.TryGetValue("number", out numbers);
            foreach (string n in (numbers ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                Channel ch = Data.FindChannel(n.Trim());
                List<GuideEvent> evs = ch == null ? null : Data.Events(ch, from, to);
                if (ch == null || evs.Count == 0)
                {
                    r.Add(Item("message", "Channel not found or no programmes: " + n));
                    continue;
                }
                rows.Add(new XElement("row", Item("number", n.Trim()),
                    Array("epg", evs.Select(e => new XElement("row",
                        Item("ut_start", Data.Unix(e.Start)),
                        Item("ut_stop", Data.Unix(e.Stop)),
                        Item("title", e.Title),
                        Item("desc", e.Desc),
                        Item("has_record", e.IsArchive ? 1 : 0),
                        Array("genres", e.Genre == "" ? new XElement[0] : new[] { new XElement("item", e.Genre) }))))));
            }
            r.AddFirst(Array("programmes", rows));
            c.Xml(r);
        }

        /// <summary>key=fid&amp;value=film: the film; each file row is a film or an episode with its qualities.</summary>
        static void CinemaDesc(Ctx c, Dictionary<string, string> kv)
        {
            string v;
            Film f = kv.TryGetValue("fid", out v) ? Data.FindFilm(v) : null;
            if (f == null)
            {
                Message(c, "Film not found", 6);
                return;
            }
            DateTime added;
            DateTime.TryParse(f.Added, out added);
            c.Xml(new XElement("response",
                Item("title", f.Name),
                Item("orig_title", f.OrigName),
                Item("full_desc", f.Description),
                Item("big_cover", c.Base + "/logos/" + f.Poster),
                Item("country", f.Country),
                Item("pub_date", added.ToString("yyyy-MM-dd")),
                Array("genres", f.Genres.Select(id => Data.AllGenres().FirstOrDefault(g => g.Id == id)).Where(g => g != null)
                    .Select(g => new XElement("row", Item("number", g.Id), Item("title", g.Name)))),
                Array("actors", f.Actors.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(a => new XElement("row", Item("title", a.Trim())))),
                Array("producers", f.Director.Split(',', StringSplitOptions.RemoveEmptyEntries).Select(a => new XElement("row", Item("title", a.Trim())))),
                Array("files", f.Files.Select(ff => new XElement("row",
                    Item("title", ff.Title),
                    Array("qualities", new[] { new XElement("row", Item("lid", ff.Id), Item("quality_number", ff.Quality)) }))))));
        }
    }
}
