// Part of the replacement of the provider services for local runs: the SovokTV routes that differ
// from CydanorTV's ({ApiServerUrl}/login, /settings, /streamers, /settings_set, /get_url,
// /archive_next2, /vod_geturl); the rest of the SovokTV API is the Cydanor form (Cydanor.cs).
// The settings routes serve the file-teleport family too (prov names the route set).

using System;
using System.Linq;
using System.Xml.Linq;

namespace ProviderServer
{
    static class Sovok
    {
        /// <summary>settings: the current streamer (server id), time zone (hours) and buffer (ms).</summary>
        public static void Settings(Ctx c, string prov, Kartina.EDialect d)
        {
            Token t = Kartina.Session(c, prov, d);
            if (t == null)
                return;
            c.Xml(new XElement("response", SettingsXml(prov, t.Login)));
        }

        static XElement SettingsXml(string prov, string login)
        {
            return new XElement("settings",
                new XElement("streamer", Data.Setting(prov, login, "streamer")),
                new XElement("timezone", Data.Setting(prov, login, "timezone")),
                new XElement("buffer", Data.Setting(prov, login, "buffer")));
        }

        /// <summary>streamers: the servers offered, as items with id and name.</summary>
        public static void Streamers(Ctx c, string prov, Kartina.EDialect d)
        {
            if (Kartina.Session(c, prov, d) == null)
                return;
            c.Xml(new XElement("response", new XElement("streamers",
                Data.Root.Settings.Servers.Select(s => new XElement("item", new XElement("id", s.Id), new XElement("name", s.Title))))));
        }

        /// <summary>
        /// settings_set?streamer=id&amp;buffer=ms&amp;timezone=+03:00 (any of them): checks and stores
        /// the values, answers with the settings now in force.
        /// </summary>
        public static void SettingsSet(Ctx c, string prov, Kartina.EDialect d)
        {
            Token t = Kartina.Session(c, prov, d);
            if (t == null)
                return;
            string streamer = null, buffer = null, tz = null;
            if (c.Has("streamer"))
            {
                streamer = c["streamer"];
                if (!Data.Root.Settings.Servers.Any(s => s.Id == streamer))
                {
                    Kartina.Error(c, Kartina.ERR_VALUE, "Unknown streamer " + streamer);
                    return;
                }
            }
            if (c.Has("buffer"))
            {
                int b;
                buffer = c["buffer"];
                if (!int.TryParse(buffer, out b) || b < 1000 || b > 20000 || b % 1000 != 0)
                {
                    Kartina.Error(c, Kartina.ERR_VALUE, "Wrong buffer " + buffer);
                    return;
                }
            }
            if (c.Has("timezone"))
            {
                int h;
                if (!ParseZone(c["timezone"], out h))
                {
                    Kartina.Error(c, Kartina.ERR_VALUE, "Wrong timezone " + c["timezone"]);
                    return;
                }
                tz = h.ToString();
            }
            if (streamer == null && buffer == null && tz == null)
            {
                Kartina.Error(c, Kartina.ERR_VALUE, "Nothing to set");
                return;
            }
            if (streamer != null) Data.SetSetting(prov, t.Login, "streamer", streamer);
            if (buffer != null) Data.SetSetting(prov, t.Login, "buffer", buffer);
            if (tz != null) Data.SetSetting(prov, t.Login, "timezone", tz);
            c.Xml(new XElement("response", SettingsXml(prov, t.Login)));
        }

        /// <summary>"+03:00", "-05:00", "00:00" or plain hours; -12..14.</summary>
        static bool ParseZone(string s, out int hours)
        {
            hours = 0;
            s = s.Trim();
            int colon = s.IndexOf(':');
            if (colon >= 0)
                s = s.Substring(0, colon);
            return int.TryParse(s, out hours) && hours >= -12 && hours <= 14;
        }
    }
}
