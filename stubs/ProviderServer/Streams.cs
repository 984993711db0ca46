// Part of the replacement of the provider services for local runs: the streams and logos that the
// services' answers point to. A stream is a short MPEG-TS of null packets (or an HLS playlist of
// it); links of the services with tokens need the token that their get-URL answer issued.

using System;
using System.IO;
using System.Text;

namespace ProviderServer
{
    static class Streams
    {
        // A 1x1 transparent PNG.
        static readonly byte[] g_Png = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        /// <summary>
        /// /stream/{service}/{item}.{ts|m3u8|mp4}?t=token[&amp;start=unix][&amp;utc=unix&amp;lutc=unix];
        /// ShuraTV: /stream/shura/{uid}/{srv}/{item}.{ts|m3u8}[?archive=unix]
        /// </summary>
        public static bool HandleStream(Ctx c)
        {
            string[] parts = c.Rest.Split('/');
            string uid = null;
            if (parts.Length == 4 && parts[0] == "shura")
            {
                uid = parts[1];
                parts = new string[] { parts[0], parts[3] };
            }
            if (parts.Length != 2)
                return false;
            string prov = parts[0];
            string file = parts[1];
            string ext = Path.GetExtension(file).TrimStart('.').ToLowerInvariant();
            string item = Path.GetFileNameWithoutExtension(file);

            switch (prov)
            {
                case "itv":
                case "pelraren":
                    // Plain lists: open links.
                    if (Data.FindChannel(item) == null)
                    {
                        c.Text(404, "text/plain", "unknown channel " + item);
                        return true;
                    }
                    break;
                case "shura":
                    // The feed links carry the subscriber id in their path.
                    if (Data.FindUser(uid) == null || Data.FindChannel(item) == null)
                    {
                        c.Text(403, "text/plain", "unknown subscriber or channel");
                        return true;
                    }
                    break;
                default:
                    Token t = Tokens.Find(Tokens.STREAM, prov, c["t"]);
                    if (t == null || t.Get("item") != item)
                    {
                        c.Text(403, "text/plain", "stream token missing, expired or for another item");
                        return true;
                    }
                    break;
            }

            if (ext == "m3u8")
            {
                StringBuilder sb = new StringBuilder();
                sb.Append("#EXTM3U\n#EXT-X-VERSION:3\n#EXT-X-TARGETDURATION:4\n#EXT-X-MEDIA-SEQUENCE:0\n");
                sb.Append("#EXTINF:4.0,\n");
                sb.Append(item + ".ts?" + QueryOf(c) + "\n");
                c.Text(200, "application/vnd.apple.mpegurl", sb.ToString());
                return true;
            }
            c.Bytes(200, "video/mp2t", NullPackets(64));
            return true;
        }

        /// <summary>/logos/{name}: a small PNG for any logo name.</summary>
        public static bool HandleLogo(Ctx c)
        {
            c.Bytes(200, "image/png", g_Png);
            return true;
        }

        public static void Png(Ctx c)
        {
            c.Bytes(200, "image/png", g_Png);
        }

        static string QueryOf(Ctx c)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string k in c.Values.AllKeys)
            {
                if (k == null)
                    continue;
                if (sb.Length > 0)
                    sb.Append('&');
                sb.Append(Uri.EscapeDataString(k)).Append('=').Append(Uri.EscapeDataString(c.Values[k]));
            }
            return sb.ToString();
        }

        /// <summary>MPEG-TS null packets (PID 0x1FFF).</summary>
        internal static byte[] NullPackets(int count)
        {
            byte[] b = new byte[188 * count];
            for (int i = 0; i < count; i++)
            {
                int o = i * 188;
                b[o] = 0x47;
                b[o + 1] = 0x1F;
                b[o + 2] = 0xFF;
                b[o + 3] = (byte)(0x10 | (i & 0x0F));
                for (int j = 4; j < 188; j++)
                    b[o + j] = 0xFF;
            }
            return b;
        }
    }
}
