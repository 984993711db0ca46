// Part of the replacement of the provider services for local runs: the Torrent-TV pages that
// HtmlGrabber_Torrent_TV_ru scrapes. /torrent/channels.php lists the categories
// (<a href="/category.php?cat=..">genre</a>) and after each the channels of it, one per line
// (<a href="/torrent-online.php?translation=ID&">caption</a>; the grabber drops the character
// before the closing quote); /torrent/torrent-online.php?translation=ID is the channel page with
// loadPlayer("<40 hex content id>", ...).

using System;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace ProviderServer
{
    static class TorrentTV
    {
        public static bool Handle(Ctx c)
        {
            string page = Kartina.LastSegment(c.Rest);
            if (page == "channels" || page == "")
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("<!DOCTYPE html>\n<html>\n<head><meta charset=\"utf-8\"><title>Channels</title></head>\n<body>\n");
                foreach (Group g in Data.Root.Groups)
                {
                    var chs = Data.Root.Channels.Where(ch => ch.Group == g.Id && !ch.Radio).ToList();
                    if (chs.Count == 0)
                        continue;
                    sb.AppendFormat("  <div class=\"category\"><a href=\"/category.php?cat={0}\">{1}</a></div>\n", g.Id, WebUtility.HtmlEncode(g.Name));
                    foreach (Channel ch in chs)
                        sb.AppendFormat("  <div class=\"channel\"><a href=\"/torrent-online.php?translation={0}&\">{1}</a></div>\n", ch.Id, WebUtility.HtmlEncode(ch.Name));
                }
                sb.Append("</body>\n</html>\n");
                c.Text(200, "text/html", sb.ToString());
                return true;
            }
            if (page == "torrent-online")
            {
                Channel ch = Data.Root.Channels.FirstOrDefault(x => x.Id == c["translation"].TrimEnd('&'));
                if (ch == null)
                {
                    c.Text(404, "text/html", "<html><body>Translation not found</body></html>");
                    return true;
                }
                c.Text(200, "text/html", string.Format(
                    "<!DOCTYPE html>\n<html>\n<head><meta charset=\"utf-8\"><title>{0}</title></head>\n<body>\n<h1>{0}</h1>\n<script type=\"text/javascript\">\n  loadPlayer(\"{1}\", {{autoplay: true}});\n</script>\n</body>\n</html>\n",
                    WebUtility.HtmlEncode(ch.Name), ContentId(ch)));
                return true;
            }
            if (page == "category")
            {
                Group g = Data.Root.Groups.FirstOrDefault(x => x.Id == c["cat"]);
                if (g == null)
                {
                    c.Text(404, "text/html", "<html><body>Category not found</body></html>");
                    return true;
                }
                c.Text(200, "text/html", "<html><body><h1>" + WebUtility.HtmlEncode(g.Name) + "</h1>\n" + string.Join("\n",
                    Data.Root.Channels.Where(ch => ch.Group == g.Id && !ch.Radio).Select(ch => string.Format("<div><a href=\"/torrent-online.php?translation={0}&\">{1}</a></div>", ch.Id, WebUtility.HtmlEncode(ch.Name)))) + "\n</body></html>\n");
                return true;
            }
            return false;
        }

        /// <summary>The channel's content id: 40 hex digits (SHA-1 of its id).</summary>
        public static string ContentId(Channel ch)
        {
            return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes("torrent-tv/" + ch.Id))).ToLowerInvariant();
        }
    }
}
