// Part of the replacement of the provider services for local runs: the data the answers are made
// from (data.json), the guide events made from each channel's daily schedule, and the account
// settings that clients set (kept in memory).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace ProviderServer
{
    class User
    {
        public string Login = "", Password = "", ParentCode = "", Mac = "";
    }

    class Group
    {
        public string Id = "", Name = "", Color = "";
    }

    /// <summary>
    /// One programme of a channel's day: start "HH:mm" (UTC) and length in minutes.
    /// </summary>
    class Slot
    {
        public string At = "00:00", Title = "", Desc = "", Genre = "";
        public int Min = 60;
    }

    class Channel
    {
        public string Id = "", Name = "", Group = "", Logo = "", TvgId = "";
        public int Number, ArchiveDays;
        public bool Radio, Hd, Protected;
        public List<Slot> Schedule = new List<Slot>();
    }

    class GuideEvent
    {
        public Channel Channel;
        public DateTime Start, Stop;
        public string Title = "", Desc = "", Genre = "";
        public bool IsArchive;
        public string Id => Channel.Id + "-" + Data.Unix(Start);
    }

    class VodGenre
    {
        public string Id = "", Name = "", Alias = "";
        public List<VodGenre> Sub = new List<VodGenre>();
    }

    class FilmFile
    {
        public string Id = "", Title = "", Format = "mp4", Quality = "SD";
        public int Season, Episode;
    }

    class Film
    {
        public string Id = "", Name = "", OrigName = "", Country = "", Director = "", Actors = "", Description = "";
        public string Imdb = "", Kinopoisk = "", Mpaa = "", Poster = "", Added = "2020-01-01";
        public int Year, Minutes = 90;
        public bool Series, Protected;
        public List<string> Genres = new List<string>();
        public List<FilmFile> Files = new List<FilmFile>();
    }

    class Bitrate
    {
        public string Id = "", Title = "";
        public int Value;
    }

    class Option
    {
        public string Id = "", Title = "";
    }

    class Options
    {
        public List<Bitrate> Bitrates = new List<Bitrate>();
        public List<int> HttpCaching = new List<int>();
        public List<Option> Servers = new List<Option>();
        public List<Option> StreamStandards = new List<Option>();
        public Dictionary<string, string> Defaults = new Dictionary<string, string>();
    }

    class ReceiverChannel
    {
        public string Channel = "", List = "";
        public int Number, S, N, T;
    }

    class Receiver
    {
        public List<Option> Lists = new List<Option>();
        public List<ReceiverChannel> Channels = new List<ReceiverChannel>();
    }

    class DataRoot
    {
        public List<User> Users = new List<User>();
        public string PartnerKey = "";
        public List<Group> Groups = new List<Group>();
        public List<Channel> Channels = new List<Channel>();
        public List<VodGenre> VodGenres = new List<VodGenre>();
        public List<Film> Films = new List<Film>();
        public Options Settings = new Options();
        public Receiver Receiver = new Receiver();
    }

    static class Data
    {
        public static DataRoot Root = new DataRoot();
        static readonly Dictionary<string, Dictionary<string, string>> g_Settings = new Dictionary<string, Dictionary<string, string>>();

        public static void Load(string file)
        {
            JsonSerializerOptions o = new JsonSerializerOptions { PropertyNameCaseInsensitive = true, IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip };
            Root = JsonSerializer.Deserialize<DataRoot>(File.ReadAllText(file), o);
        }

        public static User FindUser(string login)
        {
            return Root.Users.FirstOrDefault(u => u.Login == login);
        }

        /// <summary>The user when login and password match, else null.</summary>
        public static User CheckUser(string login, string password)
        {
            User u = FindUser(login);
            return u != null && u.Password == password ? u : null;
        }

        /// <summary>Channel by its id, or by its number when no id matches.</summary>
        public static Channel FindChannel(string idOrNumber)
        {
            if (string.IsNullOrEmpty(idOrNumber))
                return null;
            Channel ch = Root.Channels.FirstOrDefault(c => c.Id == idOrNumber);
            if (ch == null)
                ch = Root.Channels.FirstOrDefault(c => c.Number.ToString() == idOrNumber);
            return ch;
        }

        public static Group FindGroup(string id)
        {
            return Root.Groups.FirstOrDefault(x => x.Id == id) ?? new Group { Id = id, Name = id };
        }

        public static Film FindFilm(string id)
        {
            return Root.Films.FirstOrDefault(f => f.Id == id);
        }

        /// <summary>The film of a file id, with the file.</summary>
        public static Film FindFilmByFile(string fileId, out FilmFile file)
        {
            foreach (Film f in Root.Films)
            {
                foreach (FilmFile ff in f.Files)
                {
                    if (ff.Id == fileId)
                    {
                        file = ff;
                        return f;
                    }
                }
            }
            file = null;
            return null;
        }

        public static string GenreNames(Film f)
        {
            return string.Join(", ", f.Genres.Select(id => AllGenres().FirstOrDefault(x => x.Id == id)).Where(x => x != null).Select(x => x.Name));
        }

        public static IEnumerable<VodGenre> AllGenres()
        {
            foreach (VodGenre v in Root.VodGenres)
            {
                yield return v;
                foreach (VodGenre s in v.Sub)
                    yield return s;
            }
        }

        /// <summary>
        /// The events of a channel that overlap [fromUtc, toUtc), made from its daily schedule;
        /// events that ended within the channel's archive days are archive events.
        /// </summary>
        public static List<GuideEvent> Events(Channel ch, DateTime fromUtc, DateTime toUtc)
        {
            List<GuideEvent> res = new List<GuideEvent>();
            DateTime now = DateTime.UtcNow;
            for (DateTime day = fromUtc.Date.AddDays(-1); day <= toUtc.Date; day = day.AddDays(1))
            {
                foreach (Slot s in ch.Schedule)
                {
                    DateTime start = day + TimeSpan.ParseExact(s.At, "hh\\:mm", CultureInfo.InvariantCulture);
                    DateTime stop = start.AddMinutes(s.Min);
                    if (stop <= fromUtc || start >= toUtc)
                        continue;
                    res.Add(new GuideEvent
                    {
                        Channel = ch, Start = start, Stop = stop, Title = s.Title, Desc = s.Desc, Genre = s.Genre,
                        IsArchive = ch.ArchiveDays > 0 && stop <= now && start >= now.AddDays(-ch.ArchiveDays),
                    });
                }
            }
            res.Sort((a, b) => a.Start.CompareTo(b.Start));
            return res;
        }

        /// <summary>The event running now, or null.</summary>
        public static GuideEvent Current(Channel ch)
        {
            DateTime now = DateTime.UtcNow;
            return Events(ch, now, now.AddSeconds(1)).FirstOrDefault();
        }

        /// <summary>True when a catch-up start time lies within the channel's archive.</summary>
        public static bool InArchive(Channel ch, DateTime startUtc)
        {
            DateTime now = DateTime.UtcNow;
            return ch.ArchiveDays > 0 && startUtc <= now && startUtc >= now.AddDays(-ch.ArchiveDays);
        }

        public static long Unix(DateTime utc)
        {
            return (long)(utc - DateTime.UnixEpoch).TotalSeconds;
        }

        public static DateTime FromUnix(string s)
        {
            long l;
            return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? DateTime.UnixEpoch.AddSeconds(l) : DateTime.MinValue;
        }

        /// <summary>
        /// The settings of one account of one service (set values kept in memory), starting from
        /// the defaults of data.json.
        /// </summary>
        public static Dictionary<string, string> Settings(string provider, string login)
        {
            lock (g_Settings)
            {
                Dictionary<string, string> d;
                string key = provider + "/" + login;
                if (!g_Settings.TryGetValue(key, out d))
                {
                    d = new Dictionary<string, string>(Root.Settings.Defaults);
                    g_Settings[key] = d;
                }
                return d;
            }
        }

        public static string Setting(string provider, string login, string name)
        {
            Dictionary<string, string> d = Settings(provider, login);
            lock (g_Settings)
            {
                string v;
                return d.TryGetValue(name, out v) ? v : "";
            }
        }

        public static void SetSetting(string provider, string login, string name, string value)
        {
            Dictionary<string, string> d = Settings(provider, login);
            lock (g_Settings)
                d[name] = value;
        }
    }
}
