// Part of the replacement of the provider services for local runs: the CydanorTV XML/JSON API
// ({ApiServerUrl}/xml/login, /xml/channel_list, /xml/get_url, /json/epg3, /xml/settings,
// /xml/settings_set, /xml/vod_*, /xml/logout). SovokTV shares its channel list, guide and logout
// paths, and the file-teleport family (NascheTV, RodnoeTV: {ApiServerUrl} ends with
// /iptv/api/v1/xml; its manager is the SovokTV one, so its settings are in the SovokTV form) and
// ObtaNix speak the same form, so routes match on the last path segment.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ProviderServer
{
    static class Kartina
    {
        public enum EDialect { Cydanor, Sovok, Teleport, ObtaNix }

        /// <summary>Name of the session parameter that the login answer gives (sid_name).</summary>
        public static string SidName(EDialect d)
        {
            return d == EDialect.ObtaNix ? "token" : "MW_SSID";
        }

        // Error codes of the answers; the get-URL parser asks for a new login on 12.
        public const int ERR_UNKNOWN = 1, ERR_LOGIN = 4, ERR_VALUE = 8, ERR_SESSION = 12, ERR_PROTECT = 13, ERR_NOT_FOUND = 17, ERR_ARCHIVE = 18;

        public static bool Handle(Ctx c, string prov, EDialect d)
        {
            string op = LastSegment(c.Rest);
            switch (op)
            {
                case "login": Login(c, prov, d); return true;
                case "logout": Logout(c, prov, d); return true;
                case "channel_list": ChannelList(c, prov, d); return true;
                case "get_url": GetUrl(c, prov, d, c["gmt"]); return true;
                case "archive_next2": GetUrl(c, prov, d, c["time"]); return true;
                case "vod_geturl": VodUrl(c, prov, d); return true;
                case "settings":
                    if (d == EDialect.Sovok || d == EDialect.Teleport) Sovok.Settings(c, prov, d); else Settings(c, prov, d);
                    return true;
                case "settings_set":
                    if (d == EDialect.Sovok || d == EDialect.Teleport) Sovok.SettingsSet(c, prov, d); else SettingsSet(c, prov, d);
                    return true;
                case "streamers":
                    if (d != EDialect.Sovok && d != EDialect.Teleport) return false;
                    Sovok.Streamers(c, prov, d);
                    return true;
                case "epg3": Epg3(c, prov, d); return true;
                case "epg": EpgXml(c, prov, d); return true;
                case "vod_genres": VodGenres(c, prov, d); return true;
                case "vod_list": VodList(c, prov, d); return true;
                case "vod_info": VodInfo(c, prov, d); return true;
            }
            if (IsImage(c.Rest))
            {
                Streams.Png(c);
                return true;
            }
            return false;
        }

        /// <summary>"xml/channel_list" gives "channel_list"; an extension is dropped.</summary>
        public static string LastSegment(string rest)
        {
            string s = rest.TrimEnd('/');
            int i = s.LastIndexOf('/');
            if (i >= 0)
                s = s.Substring(i + 1);
            int e = s.LastIndexOf('.');
            if (e > 0)
                s = s.Substring(0, e);
            return s.ToLowerInvariant();
        }

        public static bool IsImage(string path)
        {
            string p = path.ToLowerInvariant();
            return p.EndsWith(".png") || p.EndsWith(".gif") || p.EndsWith(".jpg");
        }

        public static void Error(Ctx c, int code, string message)
        {
            c.Xml(new XElement("response", new XElement("error", new XElement("message", message), new XElement("code", code))));
        }

        static XElement Response(params object[] content)
        {
            return new XElement("response", content, new XElement("servertime", Data.Unix(DateTime.UtcNow)));
        }

        /// <summary>The session of the request (sid_name parameter), or null after answering error 12.</summary>
        public static Token Session(Ctx c, string prov, EDialect d)
        {
            string v = c[SidName(d)];
            if (v == "")
                v = c["sid"];
            Token t = Tokens.Find(Tokens.SESSION, prov, v);
            if (t == null)
                Error(c, ERR_SESSION, "Session invalid or expired");
            return t;
        }

        static void Login(Ctx c, string prov, EDialect d)
        {
            User u = Data.CheckUser(c["login"], c["pass"]);
            if (u == null)
            {
                Error(c, ERR_LOGIN, "Incorrect login or password");
                return;
            }
            Token t = Tokens.Issue(Tokens.SESSION, prov, u.Login, TimeSpan.FromHours(24));
            t.Data["cli_serial"] = c["cli_serial"];
            XElement r = Response(
                new XElement("sid", t.Value),
                new XElement("sid_name", SidName(d)),
                new XElement("account", new XElement("login", u.Login), new XElement("packet_expire", Data.Unix(t.Expires))));
            if (d == EDialect.ObtaNix)
                r.Add(new XElement("token", t.Value));
            // Sovok reads its settings with its own requests.
            if (d != EDialect.Sovok)
                r.Add(SettingsXml(prov, u.Login, "all"));
            c.Xml(r);
        }

        static void Logout(Ctx c, string prov, EDialect d)
        {
            Token t = Session(c, prov, d);
            if (t == null)
                return;
            Tokens.Revoke(t.Value);
            c.Xml(Response(new XElement("logout", "ok")));
        }

        /// <summary>
        /// Groups with their channels; protected channels only with show=all and the right
        /// protect code (the account's parental code or password).
        /// </summary>
        static void ChannelList(Ctx c, string prov, EDialect d)
        {
            Token t = Session(c, prov, d);
            if (t == null)
                return;
            User u = Data.FindUser(t.Login);
            string code = c["protect_code"];
            bool showProtected = c["show"] == "all" && code != "" && (code == u.ParentCode || code == u.Password);
            XElement groups = new XElement("groups");
            foreach (Group g in Data.Root.Groups)
            {
                XElement chs = new XElement("channels");
                foreach (Channel ch in Data.Root.Channels.Where(x => x.Group == g.Id && (!x.Protected || showProtected)))
                {
                    GuideEvent cur = Data.Current(ch);
                    chs.Add(new XElement("item",
                        new XElement("id", ch.Id),
                        new XElement("name", ch.Name),
                        new XElement("number", ch.Number),
                        new XElement("is_video", ch.Radio ? 0 : 1),
                        ch.Radio ? null : new XElement("need_bandwidth", ch.Hd ? 6 : 3),
                        new XElement("have_archive", ch.ArchiveDays > 0 ? 1 : 0),
                        new XElement("protected", ch.Protected ? 1 : 0),
                        new XElement("icon", "/logos/" + ch.Logo),
                        new XElement("epg_progname", cur == null ? "" : cur.Title),
                        new XElement("epg_start", cur == null ? 0 : Data.Unix(cur.Start)),
                        new XElement("epg_end", cur == null ? 0 : Data.Unix(cur.Stop))));
                }
                if (chs.HasElements)
                    groups.Add(new XElement("item", new XElement("id", g.Id), new XElement("name", g.Name), new XElement("color", g.Color), chs));
            }
            c.Xml(Response(groups));
        }

        /// <summary>
        /// The channel cid of a request in a session, or null when an error has answered it.
        /// </summary>
        static Channel SessionChannel(Ctx c, string prov, EDialect d, out Token t)
        {
            t = Session(c, prov, d);
            if (t == null)
                return null;
            Channel ch = Data.FindChannel(c["cid"]);
            if (ch == null)
                Error(c, ERR_NOT_FOUND, "Channel not found");
            return ch;
        }

        /// <summary>
        /// Stream URL of a channel (cid: id or number); a start time (gmt or time, Unix seconds)
        /// asks for the archive. Protected channels need protect_code = the parental code.
        /// </summary>
        static void GetUrl(Ctx c, string prov, EDialect d, string startText)
        {
            Token t;
            Channel ch = SessionChannel(c, prov, d, out t);
            if (ch == null)
                return;
            User u = Data.FindUser(t.Login);
            if (ch.Protected && c["protect_code"] != u.ParentCode)
            {
                Error(c, ERR_PROTECT, "Wrong protect code");
                return;
            }
            DateTime start = DateTime.MinValue;
            if (startText != "")
            {
                start = Data.FromUnix(startText);
                if (!Data.InArchive(ch, start))
                {
                    Error(c, ERR_ARCHIVE, "No archive for this time");
                    return;
                }
            }
            c.Xml(Response(new XElement("url", StreamUrlWithOptions(c, prov, d, t.Login, ch.Id, start))));
        }

        /// <summary>A stream link reflecting the account's stream settings, with player options after a space.</summary>
        static string StreamUrlWithOptions(Ctx c, string prov, EDialect d, string login, string item, DateTime start)
        {
            // SovokTV and the file-teleport family keep the SovokTV settings (streamer, buffer)
            bool sovok = d == EDialect.Sovok || d == EDialect.Teleport;
            bool hls = Data.Setting(prov, login, "stream_standard").StartsWith("hls");
            string extra = string.Format("&bitrate={0}&srv={1}", Data.Setting(prov, login, "bitrate"), Uri.EscapeDataString(Data.Setting(prov, login, sovok ? "streamer" : "stream_server")));
            string url = Tokens.StreamUrl(c.Base, prov, login, item, hls ? "m3u8" : "ts", start, extra);
            string caching = Data.Setting(prov, login, sovok ? "buffer" : "http_caching");
            return url + " :http-caching=" + caching + " :no-http-reconnect";
        }

        static void VodUrl(Ctx c, string prov, EDialect d)
        {
            Token t = Session(c, prov, d);
            if (t == null)
                return;
            FilmFile ff;
            Film f = Data.FindFilmByFile(c["fileid"], out ff);
            if (f == null)
            {
                Error(c, ERR_NOT_FOUND, "Film file not found");
                return;
            }
            if (f.Protected && c["protect_code"] != Data.FindUser(t.Login).ParentCode)
            {
                Error(c, ERR_PROTECT, "Wrong protect code");
                return;
            }
            c.Xml(Response(new XElement("url", Tokens.StreamUrl(c.Base, prov, t.Login, ff.Id, ff.Format, DateTime.MinValue))));
        }

        /// <summary>The account settings with the offered values (the form the login answer and settings?var=all give).</summary>
        public static XElement SettingsXml(string prov, string login, string var)
        {
            Options o = Data.Root.Settings;
            XElement s = new XElement("settings");
            bool all = var == "all" || var == "";
            if (all || var == "timeshift")
                s.Add(new XElement("timeshift", new XElement("value", Data.Setting(prov, login, "timeshift")),
                    new XElement("list", Enumerable.Range(0, 13).Select(h => new XElement("item", h)))));
            if (all || var == "stream_server")
                s.Add(new XElement("stream_server", new XElement("value", Data.Setting(prov, login, "stream_server")),
                    new XElement("list", o.Servers.Select(x => new XElement("item", new XElement("ip", x.Id), new XElement("descr", x.Title))))));
            if (all || var == "bitrate")
                s.Add(new XElement("bitrate", new XElement("value", Data.Setting(prov, login, "bitrate")),
                    new XElement("list", o.Bitrates.Select(x => new XElement("item", new XElement("val", x.Value), new XElement("title", x.Title))))));
            if (all || var == "http_caching")
                s.Add(new XElement("http_caching", new XElement("value", Data.Setting(prov, login, "http_caching")),
                    new XElement("list", o.HttpCaching.Select(x => new XElement("item", x)))));
            if (all || var == "stream_standard")
                s.Add(new XElement("stream_standard", new XElement("value", Data.Setting(prov, login, "stream_standard")),
                    new XElement("list", o.StreamStandards.Select(x => new XElement("item", new XElement("value", x.Id), new XElement("title", x.Title))))));
            return s;
        }

        static void Settings(Ctx c, string prov, EDialect d)
        {
            Token t = Session(c, prov, d);
            if (t == null)
                return;
            string var = c["var"];
            if (var != "" && var != "all" && !new[] { "timeshift", "stream_server", "bitrate", "http_caching", "stream_standard" }.Contains(var))
            {
                Error(c, ERR_VALUE, "Unknown setting " + var);
                return;
            }
            c.Xml(Response(SettingsXml(prov, t.Login, var)));
        }

        /// <summary>settings_set?var=name&amp;val=value: stores a value that the server offers.</summary>
        static void SettingsSet(Ctx c, string prov, EDialect d)
        {
            Token t = Session(c, prov, d);
            if (t == null)
                return;
            Options o = Data.Root.Settings;
            string var = c["var"], val = c["val"];
            int n;
            bool ok;
            switch (var)
            {
                case "bitrate": ok = o.Bitrates.Any(x => x.Value.ToString() == val); break;
                case "http_caching": ok = o.HttpCaching.Any(x => x.ToString() == val); break;
                case "stream_server": ok = o.Servers.Any(x => x.Id.Equals(val, StringComparison.OrdinalIgnoreCase)); break;
                case "stream_standard": ok = o.StreamStandards.Any(x => x.Id == val); break;
                case "timeshift": ok = int.TryParse(val, out n) && n >= 0 && n <= 12; break;
                default:
                    Error(c, ERR_VALUE, "Unknown setting " + var);
                    return;
            }
            if (!ok)
            {
                Error(c, ERR_VALUE, "Wrong value " + val + " for " + var);
                return;
            }
            if (var == "stream_server")
                val = o.Servers.First(x => x.Id.Equals(val, StringComparison.OrdinalIgnoreCase)).Id;
            Data.SetSetting(prov, t.Login, var, val);
            c.Xml(Response(SettingsXml(prov, t.Login, var)));
        }

        /// <summary>
        /// json/epg3?dtime=unix&amp;period=hours: the guide of every channel for the period, in the
        /// form {"epg3":[{"id":..,"epg":[{"ut_start":..,"progname":"title\ndescription"}]}]}.
        /// </summary>
        static void Epg3(Ctx c, string prov, EDialect d)
        {
            Token t = Session(c, prov, d);
            if (t == null)
                return;
            DateTime from = c["dtime"] == "" ? DateTime.UtcNow.Date : Data.FromUnix(c["dtime"]);
            int hours;
            if (!int.TryParse(c["period"], out hours) || hours <= 0)
                hours = 24;
            DateTime to = from.AddHours(hours);
            IEnumerable<Channel> chs = Data.Root.Channels;
            if (c["cid"] != "")
            {
                Channel one = Data.FindChannel(c["cid"]);
                if (one == null)
                {
                    c.Json(new { error = new { message = "Channel not found", code = ERR_NOT_FOUND } });
                    return;
                }
                chs = new[] { one };
            }
            var list = chs.Select(ch => new
            {
                id = ch.Id,
                name = ch.Name,
                epg = Data.Events(ch, from, to).Select(e => new { ut_start = Data.Unix(e.Start), ut_stop = Data.Unix(e.Stop), progname = e.Desc == "" ? e.Title : e.Title + "\n" + e.Desc }).ToList(),
            }).ToList();
            c.Json(new { epg3 = list, servertime = Data.Unix(DateTime.UtcNow) });
        }

        /// <summary>
        /// epg?cid=..&amp;day=ddMMyy (or dtime/period): the guide of one channel as XML items with
        /// ut_start, progname and pdescr.
        /// </summary>
        static void EpgXml(Ctx c, string prov, EDialect d)
        {
            Token t;
            Channel ch = SessionChannel(c, prov, d, out t);
            if (ch == null)
                return;
            DateTime from, to;
            DateTime day;
            if (c["day"] != "" && DateTime.TryParseExact(c["day"], "ddMMyy", CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out day))
            {
                from = day.Date;
                to = from.AddDays(1);
            }
            else
            {
                from = c["dtime"] == "" ? DateTime.UtcNow.Date : Data.FromUnix(c["dtime"]);
                int hours;
                if (!int.TryParse(c["period"], out hours) || hours <= 0)
                    hours = 24;
                to = from.AddHours(hours);
            }
            c.Xml(Response(new XElement("epg", Data.Events(ch, from, to).Select(e => new XElement("item",
                new XElement("ut_start", Data.Unix(e.Start)), new XElement("ut_stop", Data.Unix(e.Stop)),
                new XElement("progname", e.Title), new XElement("pdescr", e.Desc))))));
        }

        static void VodGenres(Ctx c, string prov, EDialect d)
        {
            if (Session(c, prov, d) == null)
                return;
            c.Xml(Response(new XElement("genres", Data.Root.VodGenres.Select(g => new XElement("item", new XElement("id", g.Id), new XElement("name", g.Name))))));
        }

        /// <summary>
        /// vod_list?type=last|best|text&amp;page=1&amp;nums=20&amp;genre=id&amp;query=text: a page of films.
        /// </summary>
        static void VodList(Ctx c, string prov, EDialect d)
        {
            if (Session(c, prov, d) == null)
                return;
            IEnumerable<Film> films = Data.Root.Films;
            string genre = c["genre"];
            if (genre != "" && genre != "0" && genre != "*")
                films = films.Where(f => f.Genres.Contains(genre));
            string query = c["query"];
            if (query != "")
                films = films.Where(f => f.Name.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0 || f.OrigName.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0);
            switch (c["type"])
            {
                case "best": films = films.OrderByDescending(f => f.Imdb); break;
                default: films = films.OrderByDescending(f => f.Added); break;
            }
            List<Film> all = films.ToList();
            int page, nums;
            if (!int.TryParse(c["page"], out page) || page < 1) page = 1;
            if (!int.TryParse(c["nums"], out nums) || nums < 1) nums = 20;
            c.Xml(Response(new XElement("type", c["type"] == "" ? "last" : c["type"]), new XElement("total", all.Count), new XElement("page", page),
                new XElement("rows", all.Skip((page - 1) * nums).Take(nums).Select(f => new XElement("item",
                    new XElement("id", f.Id), new XElement("name", f.Name), FilmFields(f), new XElement("genre_str", Data.GenreNames(f)))))));
        }

        /// <summary>The common film fields (name_orig, description, poster, year, rates, ...).</summary>
        static IEnumerable<XElement> FilmFields(Film f)
        {
            yield return new XElement("name_orig", f.OrigName);
            yield return new XElement("description", f.Description);
            yield return new XElement("poster", "/logos/" + f.Poster);
            yield return new XElement("year", f.Year);
            yield return new XElement("rate_imdb", f.Imdb);
            yield return new XElement("rate_kinopoisk", f.Kinopoisk);
            yield return new XElement("rate_mpaa", f.Mpaa);
            yield return new XElement("country", f.Country);
            yield return new XElement("director", f.Director);
            yield return new XElement("actors", f.Actors);
            yield return new XElement("password_protect", f.Protected ? 1 : 0);
        }

        /// <summary>
        /// vod_info?id=film: the film with its genres, files (num = season, 0 for a single film)
        /// and images.
        /// </summary>
        static void VodInfo(Ctx c, string prov, EDialect d)
        {
            if (Session(c, prov, d) == null)
                return;
            Film f = Data.FindFilm(c["id"]);
            if (f == null)
            {
                Error(c, ERR_NOT_FOUND, "Film not found");
                return;
            }
            c.Xml(Response(new XElement("film",
                new XElement("id", f.Id), new XElement("name", f.Name), FilmFields(f),
                new XElement("genres", f.Genres.Select(id => Data.AllGenres().FirstOrDefault(g => g.Id == id)).Where(g => g != null)
                    .Select(g => new XElement("item", new XElement("id", g.Id), new XElement("name", g.Name)))),
                new XElement("videos", f.Files.Select(ff => new XElement("item", new XElement("id", ff.Id), new XElement("title", ff.Title),
                    new XElement("format", ff.Format), new XElement("num", ff.Season)))),
                new XElement("images", new XElement("item", new XElement("type", "cover"), new XElement("url", "/logos/" + f.Poster))))));
        }
    }
}
