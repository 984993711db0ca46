// Part of the replacement of the provider services for local runs: the Stalker middleware portal
// ({ApiServerUrl}/server/load.php?type=..&action=..&JsHttpRequest=1-xml, JSON answers {"js":..}).
// type=stb: handshake (gives the token, bound to the mac cookie), do_auth (login/password) or
// get_profile (a registered mac) make the token good for the other calls, which send it as
// "Authorization: Bearer <token>" (401 otherwise); logout.
// type=itv: get_genres, get_all_channels, get_ordered_list, create_link, get_short_epg,
// get_epg_info (an archive plays the created link with utc=<start>&lutc=<now> added, which the
// stream answers); type=epg: get_simple_data_table; type=vod and type=series: get_categories,
// get_genres_by_category_alias, get_ordered_list (films; movie_id gives seasons or files,
// season_id episodes, episode_id files), create_link.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace ProviderServer
{
    /// <summary>
    /// Serves the Stalker portal calls from stored users, channels, guide events and films. Handle
    /// answers the /c page and image paths without a session, issues a token on handshake, and then
    /// requires that token as a Bearer header. Login and authorization live on the token, so
    /// do_auth, or get_profile with a registered mac cookie, must follow the handshake before any
    /// other call passes the Authorized check. Lists go out through Page, fourteen items a page,
    /// and VodList and VodLink turn film, season, episode and file ids into /media commands that
    /// create_link resolves to stream links.
    /// </summary>
    static class Stalker
    {
        const string PROV = "stalker";
        const int PAGE = 14;

        public static bool Handle(Ctx c)
        {
            string rest = c.Rest.ToLowerInvariant();
            if (rest == "c" || rest == "c/")
            {
                // The portal page here is a fixed placeholder HTML, not the portal's set-top-box
                // web client.
                c.Text(200, "text/html", "<html><head><title>portal</title></head><body>portal</body></html>");
                return true;
            }
            if (Kartina.IsImage(rest))
            {
                // Any image path gets the same 1x1 transparent PNG, whatever picture was
                // requested.
                Streams.Png(c);
                return true;
            }
            if (!rest.EndsWith("load.php"))
                return false;

            string type = c["type"], action = c["action"];
            if (type == "stb" && action == "handshake")
            {
                Token h = Tokens.Issue(Tokens.SESSION, PROV, "", TimeSpan.FromHours(24));
                h.Data["mac"] = c.Cookie("mac");
                Js(c, new { token = h.Value, random = Tokens.NewId() });
                return true;
            }

            string auth = c.Header("Authorization");
            Token t = Tokens.Find(Tokens.SESSION, PROV, auth.StartsWith("Bearer ") ? auth.Substring(7).Trim() : "");
            if (t == null)
            {
                c.Text(401, "text/plain", "Authorization failed.");
                return true;
            }
            if (type == "stb" && action == "do_auth")
            {
                User u = Data.CheckUser(c["login"], c["password"]);
                if (u == null)
                {
                    Js(c, new { error = "Login or password incorrect" });
                    return true;
                }
                t.Login = u.Login;
                t.Authorized = true;
                c.Json(new { js = true, text = "authorized" });
                return true;
            }
            if (type == "stb" && action == "get_profile")
            {
                if (!t.Authorized)
                {
                    string mac = c.Cookie("mac");
                    User byMac = Data.Root.Users.FirstOrDefault(x => x.Mac != "" && x.Mac.Equals(mac, StringComparison.OrdinalIgnoreCase));
                    if (byMac != null)
                    {
                        t.Login = byMac.Login;
                        t.Authorized = true;
                    }
                }
                if (!t.Authorized)
                {
                    Js(c, new { status = 1, msg = "MAC address not registered", block_msg = "Your STB is not registered" });
                    return true;
                }
                User p = Data.FindUser(t.Login);
                Js(c, new { id = (Data.Root.Users.IndexOf(p) + 1).ToString(), name = p.Login, login = p.Login, mac = p.Mac, status = 0, parent_password = p.ParentCode, stb_lang = c.Cookie("stb_lang"), timezone = c.Cookie("timezone") });
                return true;
            }
            if (!t.Authorized)
            {
                c.Text(401, "text/plain", "Authorization failed.");
                return true;
            }

            switch (type + "/" + action)
            {
                case "stb/logout":
                    Tokens.Revoke(t.Value);
                    c.Json(new { js = true });
                    return true;
                case "itv/get_genres":
                    Js(c, new[] { new { id = "*", title = "All", alias = "*", censored = 0 } }.Concat(Data.Root.Groups.Select(g => new
                    {
                        id = g.Id, title = g.Name, alias = g.Name.ToLowerInvariant(),
                        censored = Data.Root.Channels.Any(ch => ch.Group == g.Id) && Data.Root.Channels.Where(ch => ch.Group == g.Id).All(ch => ch.Protected) ? 1 : 0,
                    })).ToList());
                    return true;
                case "itv/get_all_channels":
                    {
                        var list = Data.Root.Channels.Where(ch => !ch.Radio).Select(ch => ChannelJson(c, ch)).ToList();
                        Js(c, new { total_items = list.Count, max_page_items = list.Count, selected_item = 0, cur_page = 0, data = list });
                        return true;
                    }
                case "itv/get_ordered_list":
                    {
                        string genre = c["genre"];
                        var all = Data.Root.Channels.Where(ch => !ch.Radio && (genre == "" || genre == "*" || ch.Group == genre)).Select(ch => ChannelJson(c, ch)).ToList();
                        Page(c, all);
                        return true;
                    }
                case "itv/create_link":
                    {
                        Match m = Regex.Match(c["cmd"], @"/ch/(\w+)");
                        Channel ch = m.Success ? Data.Root.Channels.FirstOrDefault(x => x.Id == m.Groups[1].Value) : null;
                        if (ch == null)
                        {
                            Js(c, new { id = "", cmd = "", error = "nothing_to_play" });
                            return true;
                        }
                        Js(c, new { id = ch.Id, cmd = "ffmpeg " + Tokens.StreamUrl(c.Base, PROV, t.Login, ch.Id, "ts", DateTime.MinValue), streamer_id = 0, load = 0, error = "" });
                        return true;
                    }
                case "itv/get_short_epg":
                    {
                        Channel ch = Data.FindChannel(c["ch_id"]);
                        if (ch == null)
                        {
                            Js(c, new { error = "Channel not found" });
                            return true;
                        }
                        int size;
                        if (!int.TryParse(c["size"], out size) || size <= 0)
                            size = 10;
                        DateTime now = DateTime.UtcNow;
                        Js(c, Data.Events(ch, now, now.AddDays(2)).Take(size).Select(EventJson).ToList());
                        return true;
                    }
                case "itv/get_epg_info":
                    {
                        int hours;
                        if (!int.TryParse(c["period"], out hours) || hours <= 0)
                            hours = 3;
                        DateTime now = DateTime.UtcNow;
                        Dictionary<string, object> data = new Dictionary<string, object>();
                        foreach (Channel ch in Data.Root.Channels)
                            data[ch.Id] = Data.Events(ch, now, now.AddHours(hours)).Select(EventJson).ToList();
                        Js(c, new { data = data });
                        return true;
                    }
                case "epg/get_simple_data_table":
                    {
                        Channel ch = Data.FindChannel(c["ch_id"]);
                        DateTime day;
                        if (ch == null)
                        {
                            Js(c, new { error = "Channel not found" });
                            return true;
                        }
                        if (!DateTime.TryParseExact(c["date"], "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out day))
                            day = DateTime.UtcNow.Date;
                        Page(c, Data.Events(ch, day.Date, day.Date.AddDays(1)).Select(EventJson).Cast<object>().ToList());
                        return true;
                    }
                case "vod/get_categories":
                case "series/get_categories":
                    Js(c, new[] { new { id = "*", title = "All", alias = "*", censored = 0 } }.Concat(Data.Root.VodGenres
                        .Where(g => Films(type, g.Id, "").Any())
                        .Select(g => new { id = g.Id, title = g.Name, alias = g.Alias, censored = 0 })).ToList());
                    return true;
                case "vod/get_genres_by_category_alias":
                case "series/get_genres_by_category_alias":
                    {
                        VodGenre g = Data.Root.VodGenres.FirstOrDefault(x => x.Alias == c["cat_alias"]);
                        if (g == null)
                        {
                            Js(c, new object[0]);
                            return true;
                        }
                        Js(c, new[] { new { id = "*", title = "*" } }.Concat(g.Sub.Select(s => new { id = s.Id, title = s.Name })).ToList());
                        return true;
                    }
                case "vod/get_ordered_list":
                case "series/get_ordered_list":
                    VodList(c, type);
                    return true;
                case "vod/create_link":
                case "series/create_link":
                    VodLink(c, t);
                    return true;
            }
            Js(c, new { error = "Unknown action " + type + "/" + action });
            return true;
        }

        static void Js(Ctx c, object js)
        {
            c.Json(new { js = js });
        }

        /// <summary>One page (p, from 1) of a list: total_items, max_page_items, cur_page, data.</summary>
        static void Page<T>(Ctx c, List<T> all)
        {
            int p;
            if (!int.TryParse(c["p"], out p) || p < 1)
                p = 1;
            Js(c, new { total_items = all.Count, max_page_items = PAGE, selected_item = 0, cur_page = p, data = all.Skip((p - 1) * PAGE).Take(PAGE).ToList() });
        }

        static object ChannelJson(Ctx c, Channel ch)
        {
            return new
            {
                id = ch.Id,
                name = ch.Name,
                number = ch.Number.ToString(),
                cmd = "ffrt http://localhost/ch/" + ch.Id,
                tv_genre_id = ch.Group,
                logo = c.Base + "/logos/" + ch.Logo,
                censored = ch.Protected ? 1 : 0,
                hd = ch.Hd ? 1 : 0,
                tv_archive = ch.ArchiveDays > 0 ? 1 : 0,
                tv_archive_duration = ch.ArchiveDays * 24,
                xmltv_id = ch.TvgId,
                use_http_tmp_link = 1,
            };
        }

        static object EventJson(GuideEvent e)
        {
            return new
            {
                id = e.Id,
                ch_id = e.Channel.Id,
                time = e.Start.ToString("yyyy-MM-dd HH:mm:ss"),
                time_to = e.Stop.ToString("yyyy-MM-dd HH:mm:ss"),
                duration = (int)(e.Stop - e.Start).TotalSeconds,
                name = e.Title,
                descr = e.Desc,
                category = e.Genre,
                start_timestamp = Data.Unix(e.Start),
                stop_timestamp = Data.Unix(e.Stop),
                t_time = e.Start.ToString("HH:mm"),
                t_time_to = e.Stop.ToString("HH:mm"),
                mark_archive = e.IsArchive ? 1 : 0,
            };
        }

        /// <summary>Films of a category (genre id, "*" for all) and sub-genre; series only for type=series.</summary>
        static IEnumerable<Film> Films(string type, string category, string sub)
        {
            return Data.Root.Films.Where(f => (type != "series" || f.Series)
                && (category == "" || category == "*" || f.Genres.Contains(category))
                && (sub == "" || sub == "*" || f.Genres.Contains(sub)));
        }

        static object FilmJson(Ctx c, Film f)
        {
            return new
            {
                id = f.Id,
                name = f.Name,
                o_name = f.OrigName,
                description = f.Description,
                year = f.Year.ToString(),
                country = f.Country,
                director = f.Director,
                actors = f.Actors,
                genres_str = Data.GenreNames(f),
                rating_imdb = f.Imdb,
                rating_kinopoisk = f.Kinopoisk,
                age = f.Mpaa,
                time = f.Minutes,
                screenshot_uri = c.Base + "/logos/" + f.Poster,
                cmd = "/media/" + f.Id + ".mpg",
                is_series = f.Series ? 1 : 0,
                series = f.Series ? f.Files.Where(x => x.Season == 1).Select(x => x.Episode).ToList() : new List<int>(),
                censored = f.Protected ? 1 : 0,
                added = f.Added + " 00:00:00",
                has_files = 1,
            };
        }

        static object FileJson(Film f, FilmFile ff)
        {
            return new { id = ff.Id, name = ff.Title, video_id = f.Id, file_type = "video", quality = ff.Quality, cmd = "/media/file_" + ff.Id + ".mpg" };
        }

        static string LastPart(string id)
        {
            int i = id.LastIndexOf(':');
            return i >= 0 ? id.Substring(i + 1) : id;
        }

        static void VodList(Ctx c, string type)
        {
            string movie = c["movie_id"];
            if (movie != "" && movie != "0")
            {
                Film f = Data.FindFilm(movie);
                if (f == null)
                {
                    Js(c, new { error = "Movie not found" });
                    return;
                }
                string season = LastPart(c["season_id"]), episode = LastPart(c["episode_id"]);
                List<object> items;
                if (!f.Series)
                    items = f.Files.Select(ff => FileJson(f, ff)).ToList();
                else if (season == "" || season == "0")
                    items = f.Files.Select(ff => ff.Season).Distinct().OrderBy(s => s).Select(s => (object)new
                    {
                        id = f.Id + ":" + s, movie_id = f.Id, season_id = s.ToString(), name = "Season " + s, is_season = true, cmd = "/media/" + f.Id + "_s" + s + ".mpg",
                        series = f.Files.Where(ff => ff.Season == s).OrderBy(ff => ff.Episode).Select(ff => ff.Episode).ToList(),
                    }).ToList();
                else if (episode == "" || episode == "0")
                    items = f.Files.Where(ff => ff.Season.ToString() == season).OrderBy(ff => ff.Episode).Select(ff => (object)new
                    {
                        id = f.Id + ":" + season + ":" + ff.Episode, name = ff.Title, series_number = ff.Episode, is_episode = true, cmd = "/media/file_" + ff.Id + ".mpg",
                    }).ToList();
                else
                    items = f.Files.Where(ff => ff.Season.ToString() == season && ff.Episode.ToString() == episode).Select(ff => FileJson(f, ff)).ToList();
                Page(c, items);
                return;
            }
            IEnumerable<Film> films = Films(type, c["category"], c["genre"]);
            string search = c["search"];
            if (search != "")
                films = films.Where(f => f.Name.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0);
            switch (c["sortby"])
            {
                case "name": films = films.OrderBy(f => f.Name); break;
                case "rating": films = films.OrderByDescending(f => f.Imdb); break;
                case "year": films = films.OrderByDescending(f => f.Year); break;
                default: films = films.OrderByDescending(f => f.Added); break;
            }
            Page(c, films.Select(f => FilmJson(c, f)).ToList());
        }

        /// <summary>cmd=/media/{film}.mpg, /media/{film}_s{season}.mpg (a season's command, with
        /// series=episode) or /media/file_{file}.mpg.</summary>
        static void VodLink(Ctx c, Token t)
        {
            string cmd = c["cmd"];
            FilmFile ff = null;
            Match m = Regex.Match(cmd, @"/media/file_(\w+)\.mpg");
            if (m.Success)
                Data.FindFilmByFile(m.Groups[1].Value, out ff);
            else
            {
                m = Regex.Match(cmd, @"/media/([0-9A-Za-z]+)(?:_s(\d+))?\.mpg");
                Film f = m.Success ? Data.FindFilm(m.Groups[1].Value) : null;
                if (f != null)
                {
                    int ep, season = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 1;
                    ff = int.TryParse(c["series"], out ep) && ep > 0
                        ? f.Files.FirstOrDefault(x => x.Episode == ep && Math.Max(x.Season, 1) == season)
                        : f.Files.FirstOrDefault();
                }
            }
            if (ff == null)
            {
                Js(c, new { id = "", cmd = "", error = "nothing_to_play" });
                return;
            }
            Js(c, new { id = ff.Id, cmd = "ffmpeg " + Tokens.StreamUrl(c.Base, PROV, t.Login, ff.Id, ff.Format, DateTime.MinValue), load = 0, error = "" });
        }
    }
}
