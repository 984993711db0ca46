// Part of the replacement of the provider services for local runs: an Xtream Codes panel
// ({host}/player_api.php?username&password[&action=get_live_categories|get_live_streams|
// get_short_epg&stream_id&limit], /xmltv.php and /get.php with the account, the streams
// /live/{user}/{pass}/{id}.ts and the archive /timeshift/{user}/{pass}/{minutes}/{yyyy-MM-dd:HH-mm}/{id}.ts).
// Every request carries the account; a wrong one gets {"user_info":{"auth":0}} (401 for the
// files and streams). The editions' panel host and the PelroFen playlist are pointed here.

using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ProviderServer
{
    static class XtreamCodes
    {
        static readonly Regex g_Live = new Regex(@"^live/([^/]+)/([^/]+)/(\w+)\.(ts|m3u8)$", RegexOptions.IgnoreCase);
        static readonly Regex g_Shift = new Regex(@"^timeshift/([^/]+)/([^/]+)/(\d+)/(\d{4}-\d\d-\d\d:\d\d-\d\d)/(\w+)\.ts$", RegexOptions.IgnoreCase);

        public static bool Handle(Ctx c)
        {
            string rest = c.Rest.ToLowerInvariant();
            Match m = g_Live.Match(c.Rest);
            if (m.Success)
            {
                Stream(c, Uri.UnescapeDataString(m.Groups[1].Value), Uri.UnescapeDataString(m.Groups[2].Value), m.Groups[3].Value, DateTime.MinValue);
                return true;
            }
            m = g_Shift.Match(c.Rest);
            if (m.Success)
            {
                DateTime start;
                if (!DateTime.TryParseExact(m.Groups[4].Value, "yyyy-MM-dd:HH-mm", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out start))
                {
                    c.Text(400, "text/plain", "bad start " + m.Groups[4].Value);
                    return true;
                }
                Stream(c, Uri.UnescapeDataString(m.Groups[1].Value), Uri.UnescapeDataString(m.Groups[2].Value), m.Groups[5].Value, start);
                return true;
            }
            if (rest != "player_api.php" && rest != "xmltv.php" && rest != "get.php")
                return false;

            User u = Data.CheckUser(c["username"], c["password"]);
            if (u == null)
            {
                if (rest == "player_api.php")
                    c.Json(new { user_info = new { auth = 0 } });
                else
                    c.Text(401, "text/plain", "Invalid account");
                return true;
            }
            if (rest == "get.php")
            {
                Playlist(c, u);
                return true;
            }
            if (rest == "xmltv.php")
            {
                Guide(c);
                return true;
            }
            switch (c["action"])
            {
                case "":
                    // The expiry is always thirty days from today and the connection counts are
                    // fixed strings in this stub, while a real Xtream Codes panel reports the
                    // account's own expiry and connection figures.
                    c.Json(new
                    {
                        user_info = new { username = u.Login, password = u.Password, message = "", auth = 1, status = "Active", exp_date = Data.Unix(DateTime.UtcNow.Date.AddDays(30)).ToString(), is_trial = "0", active_cons = "0", max_connections = "1", allowed_output_formats = new[] { "m3u8", "ts" } },
                        server_info = new { url = "127.0.0.1", port = Program.g_Port.ToString(), server_protocol = "http", timezone = "UTC", timestamp_now = Data.Unix(DateTime.UtcNow), time_now = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") },
                    });
                    return true;
                case "get_live_categories":
                    c.Json(Data.Root.Groups.Where(g => Data.Root.Channels.Any(ch => ch.Group == g.Id)).Select(g => new { category_id = g.Id, category_name = g.Name, parent_id = 0 }).ToList());
                    return true;
                case "get_live_streams":
                    {
                        string cat = c["category_id"];
                        c.Json(Data.Root.Channels.Where(ch => cat == "" || ch.Group == cat).Select(ch => new
                        {
                            num = ch.Number, name = ch.Name, stream_type = ch.Radio ? "radio_streams" : "live", stream_id = int.Parse(ch.Id),
                            stream_icon = c.Base + "/logos/" + ch.Logo, epg_channel_id = ch.TvgId, added = "1600000000", category_id = ch.Group,
                            custom_sid = "", tv_archive = ch.ArchiveDays > 0 ? 1 : 0, direct_source = "", tv_archive_duration = ch.ArchiveDays,
                        }).ToList());
                        return true;
                    }
                case "get_short_epg":
                    {
                        Channel ch = Data.Root.Channels.FirstOrDefault(x => x.Id == c["stream_id"]);
                        if (ch == null)
                        {
                            c.Json(new { epg_listings = new object[0] });
                            return true;
                        }
                        int limit;
                        if (!int.TryParse(c["limit"], out limit) || limit <= 0)
                            limit = 4;
                        DateTime now = DateTime.UtcNow;
                        c.Json(new
                        {
                            epg_listings = Data.Events(ch, now.AddHours(-1), now.AddDays(2)).Where(e => e.Stop > now).Take(limit).Select(e => new
                            {
                                id = e.Id, epg_id = ch.Id, title = B64(e.Title), lang = "en",
                                start = e.Start.ToString("yyyy-MM-dd HH:mm:ss"), end = e.Stop.ToString("yyyy-MM-dd HH:mm:ss"),
                                description = B64(e.Desc), channel_id = ch.TvgId,
                                start_timestamp = Data.Unix(e.Start).ToString(), stop_timestamp = Data.Unix(e.Stop).ToString(),
                            }).ToList(),
                        });
                        return true;
                    }
            }
            c.Json(new { error = "unknown action " + c["action"] });
            return true;
        }

        static string B64(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s ?? ""));
        }

        static string Root(Ctx c)
        {
            return c.Base + "/" + c.FirstSegment;
        }

        static void Playlist(Ctx c, User u)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("#EXTM3U url-tvg=\"{0}/xmltv.php?username={1}&password={2}\"\n", Root(c), Uri.EscapeDataString(u.Login), Uri.EscapeDataString(u.Password));
            foreach (Channel ch in Data.Root.Channels)
            {
                sb.AppendFormat("#EXTINF:-1 tvg-id=\"{0}\" tvg-name=\"{1}\" tvg-logo=\"{2}/logos/{3}\" group-title=\"{4}\",{1}\n", ch.TvgId, ch.Name, c.Base, ch.Logo, Data.FindGroup(ch.Group).Name);
                sb.AppendFormat("{0}/live/{1}/{2}/{3}.ts\n", Root(c), Uri.EscapeDataString(u.Login), Uri.EscapeDataString(u.Password), ch.Id);
            }
            c.Text(200, "audio/x-mpegurl", sb.ToString());
        }

        static void Guide(Ctx c)
        {
            DateTime from = DateTime.UtcNow.Date.AddDays(-1), to = DateTime.UtcNow.Date.AddDays(3);
            XElement tv = new XElement("tv", new XAttribute("generator-info-name", "ProviderServer"),
                Data.Root.Channels.Select(ch => new XElement("channel", new XAttribute("id", ch.TvgId), new XElement("display-name", ch.Name))),
                Data.Root.Channels.SelectMany(ch => Data.Events(ch, from, to).Select(e => new XElement("programme",
                    new XAttribute("start", e.Start.ToString("yyyyMMddHHmmss") + " +0000"), new XAttribute("stop", e.Stop.ToString("yyyyMMddHHmmss") + " +0000"),
                    new XAttribute("channel", ch.TvgId), new XElement("title", e.Title), new XElement("desc", e.Desc)))));
            c.Text(200, "text/xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + tv.ToString());
        }

        static void Stream(Ctx c, string login, string password, string id, DateTime start)
        {
            if (Data.CheckUser(login, password) == null)
            {
                c.Text(401, "text/plain", "Invalid account");
                return;
            }
            Channel ch = Data.Root.Channels.FirstOrDefault(x => x.Id == id);
            if (ch == null)
            {
                c.Text(404, "text/plain", "unknown stream " + id);
                return;
            }
            if (start != DateTime.MinValue && !Data.InArchive(ch, start))
            {
                c.Text(404, "text/plain", "not in the archive");
                return;
            }
            // Every live or archive request that passes the checks gets the same fixed body
            // whatever the channel or start time, whereas a real Xtream Codes panel streams the
            // channel's video or its recorded programme.
            c.Bytes(200, "video/mp2t", Streams.NullPackets(64));
        }
    }
}
