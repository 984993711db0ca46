// Part of the replacement of the provider services for local runs.
//
// ProviderServer stands in for the web services that the provider commands of 001_Providers
// talk to, so that logins, channel lists, guides, stream URLs, settings and films can be fetched
// without the outside services:
//   /cydanor   CydanorTV XML/JSON API (Cydanor.cs)           /sovok    SovokTV API (Sovok.cs)
//   /rodina    RodinaTV auth.xml and portal (Rodina.cs)      /shura    ShuraTV feed list and
//   /lanvitix  LanviTix JSON lists (LanviTix.cs)                       /{id}/epg/*.xml (Shura.cs)
//   /megogo    Megogo partner API (Megogo.cs)                /obtanix  ObtaNix guide (ObtaNix.cs)
//   /stalker   Stalker portal server/load.php (Stalker.cs)   /torrent  Torrent-TV pages (TorrentTV.cs)
//   /nasche, /rodnoe, /teleport  file-teleport family /iptv/api/v1/xml (Cydanor.cs)
//   /pelraren  PelraRen group, channel and guide files (PelraRen.cs)
//   /itv       M3U lists and an XMLTV guide for InternetTV and the M3U templates (M3u.cs)
//   /xtream    Xtream Codes panel player_api.php, get.php, xmltv.php, streams (XtreamCodes.cs)
//   /stream, /logos  the streams and logos that the answers point to (Streams.cs)
// and, on a second port, the Tricolor receiver's HTTP JSON API and its socket commands
// (Tricolor.cs). All answers are made from data.json (users, channels, daily guide schedule,
// films, receiver channels); tokens and settings live in memory while the server runs.
//
// Command line: ProviderServer <port> [<receiver port>] [--data <data.json>] [--log]
// It listens on 127.0.0.1 only and runs until it is stopped; --log prints each request.

using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Linq;

namespace ProviderServer
{
    static class Program
    {
        /// <summary>
        /// Route sets by the first path segment.
        /// </summary>
        static readonly Dictionary<string, Func<Ctx, bool>> g_Routes = new Dictionary<string, Func<Ctx, bool>>(StringComparer.OrdinalIgnoreCase)
        {
            { "cydanor", c => Kartina.Handle(c, "cydanor", Kartina.EDialect.Cydanor) },
            { "sovok", c => Kartina.Handle(c, "sovok", Kartina.EDialect.Sovok) },
            { "nasche", c => Kartina.Handle(c, "nasche", Kartina.EDialect.Teleport) },
            { "rodnoe", c => Kartina.Handle(c, "rodnoe", Kartina.EDialect.Teleport) },
            { "teleport", c => Kartina.Handle(c, "teleport", Kartina.EDialect.Teleport) },
            { "obtanix", ObtaNix.Handle },
            { "rodina", Rodina.Handle },
            { "shura", Shura.Handle },
            { "lanvitix", LanviTix.Handle },
            { "megogo", Megogo.Handle },
            { "stalker", Stalker.Handle },
            { "torrent", TorrentTV.Handle },
            { "pelraren", PelraRen.Handle },
            { "itv", M3u.Handle },
            { "xtream", XtreamCodes.Handle },
            { "stream", Streams.HandleStream },
            { "logos", Streams.HandleLogo },
        };

        public static int g_Port;
        public static bool g_Log;

        public static bool IsRouteName(string segment)
        {
            return g_Routes.ContainsKey(segment);
        }

        static int Main(string[] args)
        {
            int port = 0, receiverPort = 0;
            string dataFile = Path.Combine(AppContext.BaseDirectory, "data.json");
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length)
                    dataFile = args[++i];
                else if (args[i] == "--log")
                    g_Log = true;
                else if (port == 0)
                    int.TryParse(args[i], out port);
                else if (receiverPort == 0)
                    int.TryParse(args[i], out receiverPort);
            }
            if (port <= 0)
            {
                Console.Error.WriteLine("usage: ProviderServer <port> [<receiver port>] [--data <data.json>] [--log]");
                return 2;
            }
            g_Port = port;
            Data.Load(dataFile);

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            Console.WriteLine("ProviderServer: http://127.0.0.1:{0}/ data {1}", port, dataFile);
            if (receiverPort > 0)
            {
                Tricolor.StartReceiver(receiverPort);
                Console.WriteLine("ProviderServer: Tricolor receiver on 127.0.0.1:{0}", receiverPort);
            }

            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext hc;
                    try { hc = await listener.GetContextAsync(); }
                    catch { break; }
                    _ = Task.Run(() => Serve(hc));
                }
            });

            // Runs until the process is stopped.
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        static void Serve(HttpListenerContext hc)
        {
            Ctx c = null;
            try
            {
                c = new Ctx(hc);
                bool done = false;
                if (Shura.HandleRootGuide(c))
                    done = true;
                else
                {
                    Func<Ctx, bool> h;
                    if (g_Routes.TryGetValue(c.FirstSegment, out h))
                        done = h(c);
                }
                if (!done && !c.Sent)
                    c.Text(404, "text/plain", "no route for " + c.FullPath);
            }
            catch (Exception ex)
            {
                Console.WriteLine("ProviderServer: crash on {0}: {1}", hc.Request.RawUrl, ex);
                try { if (c == null || !c.Sent) { hc.Response.StatusCode = 500; hc.Response.Close(); } } catch { }
            }
            finally
            {
                if (g_Log)
                    Console.WriteLine("{0} {1} -> {2}", hc.Request.HttpMethod, hc.Request.RawUrl, c == null ? 500 : c.Status);
                try { hc.Response.Close(); } catch { }
            }
        }
    }

    /// <summary>
    /// One request: path (slashes collapsed), query and form values merged, and the ways to answer.
    /// </summary>
    sealed class Ctx
    {
        readonly HttpListenerContext m_Context;
        public readonly string Method;
        /// <summary>Full path, slashes collapsed, e.g. "/cydanor/xml/login".</summary>
        public readonly string FullPath;
        /// <summary>First path segment (the route set).</summary>
        public readonly string FirstSegment;
        /// <summary>The path after the first segment, without leading slash, e.g. "xml/login".</summary>
        public readonly string Rest;
        public readonly NameValueCollection Values = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
        public readonly string Body = "";
        /// <summary>Scheme and authority the client used, e.g. "http://127.0.0.1:8080".</summary>
        public readonly string Base;
        public bool Sent;
        public int Status;

        static readonly JsonSerializerOptions g_Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public Ctx(HttpListenerContext h)
        {
            m_Context = h;
            Method = h.Request.HttpMethod.ToUpperInvariant();
            string raw = h.Request.RawUrl ?? "/";
            int qi = raw.IndexOf('?');
            string path = qi >= 0 ? raw.Substring(0, qi) : raw;
            string query = qi >= 0 ? raw.Substring(qi + 1) : "";
            while (path.Contains("//"))
                path = path.Replace("//", "/");
            FullPath = Uri.UnescapeDataString(path);
            string p = FullPath.TrimStart('/');
            int si = p.IndexOf('/');
            FirstSegment = si < 0 ? p : p.Substring(0, si);
            Rest = si < 0 ? "" : p.Substring(si + 1);
            Base = h.Request.Url.GetLeftPart(UriPartial.Authority);
            Values.Add(HttpUtility.ParseQueryString(query));
            if (h.Request.HasEntityBody)
            {
                using (StreamReader sr = new StreamReader(h.Request.InputStream, Encoding.UTF8))
                    Body = sr.ReadToEnd();
                string ct = h.Request.ContentType ?? "";
                if (ct.IndexOf("x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase) >= 0)
                    Values.Add(HttpUtility.ParseQueryString(Body));
            }
        }

        /// <summary>Query or form value, "" when missing.</summary>
        public string this[string key] => Values[key] ?? "";

        public bool Has(string key) => Values[key] != null;

        public string Header(string name) => m_Context.Request.Headers[name] ?? "";

        /// <summary>Value of a cookie of the Cookie header, "" when missing.</summary>
        public string Cookie(string name)
        {
            foreach (string part in Header("Cookie").Split(';'))
            {
                int e = part.IndexOf('=');
                if (e > 0 && part.Substring(0, e).Trim().Equals(name, StringComparison.OrdinalIgnoreCase))
                    return Uri.UnescapeDataString(part.Substring(e + 1).Trim());
            }
            return "";
        }

        public void Bytes(int status, string contentType, byte[] body)
        {
            Bytes(status, contentType, body, false);
        }

        void Bytes(int status, string contentType, byte[] body, bool compressible)
        {
            HttpListenerResponse r = m_Context.Response;
            r.StatusCode = status;
            r.ContentType = contentType;
            // Text is compressed when the client accepts it (the RodinaTV guide asks with gzip=on).
            if (compressible && body.Length > 1024 && Header("Accept-Encoding").IndexOf("gzip", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                MemoryStream ms = new MemoryStream();
                using (GZipStream gz = new GZipStream(ms, CompressionLevel.Fastest, true))
                    gz.Write(body, 0, body.Length);
                body = ms.ToArray();
                r.AddHeader("Content-Encoding", "gzip");
            }
            r.ContentLength64 = body.Length;
            r.OutputStream.Write(body, 0, body.Length);
            Sent = true;
            Status = status;
        }

        public void Text(int status, string contentType, string text)
        {
            Bytes(status, contentType + "; charset=utf-8", Encoding.UTF8.GetBytes(text), true);
        }

        public void Xml(XElement root, int status = 200)
        {
            Text(status, "text/xml", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + root.ToString(SaveOptions.DisableFormatting));
        }

        public void Json(object o, int status = 200)
        {
            Text(status, "application/json", JsonSerializer.Serialize(o, g_Json));
        }

        public static string ToJson(object o)
        {
            return JsonSerializer.Serialize(o, g_Json);
        }
    }
}
