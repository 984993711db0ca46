// Part of the replacement of the provider services for local runs: the Tricolor satellite
// receiver's HTTP JSON API, on its own port (the receiver listens on 50000). It reads requests
// itself (plain TCP, keep-alive, LF or CRLF line ends) so that both the web client path and the
// socket commands of TricolorPutCommand are served:
//   GET /v1.3/channels                  the receiver's channel list, one JSON line:
//                                       [{"channelId":{"s":..,"n":..,"t":..},"channelListId":..,
//                                         "channelListName":..,"channelName":..,"channelNumber":0-based}]
//   PUT /v1.3/channels/current          {"channelListId":"..","channelNumber":n} switches channel
//   GET /v1.3/channels/current          the channel switched to
//   GET /v1.3/streaming/sessions/live   {"stream":{"href":"<live link of the current channel>"}}
// Unknown channel or nothing switched: 404 with {"error":{..}}.

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace ProviderServer
{
    static class Tricolor
    {
        static readonly object g_Lock = new object();
        static ReceiverChannel g_Current = null;

        public static void StartReceiver(int port)
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, port);
            l.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient cl;
                    try { cl = await l.AcceptTcpClientAsync(); }
                    catch { break; }
                    _ = Task.Run(() => Serve(cl));
                }
            });
        }

        static void Serve(TcpClient cl)
        {
            try
            {
                using (cl)
                using (NetworkStream ns = cl.GetStream())
                {
                    ns.ReadTimeout = 30000;
                    List<byte> buf = new List<byte>();
                    byte[] rd = new byte[4096];
                    while (true)
                    {
                        // Header: up to an empty line (CRLF CRLF or LF LF).
                        int headerEnd, sepLen;
                        while (!FindHeaderEnd(buf, out headerEnd, out sepLen))
                        {
                            int n = ns.Read(rd, 0, rd.Length);
                            if (n <= 0)
                                return;
                            buf.AddRange(rd.Take(n));
                        }
                        string header = Encoding.ASCII.GetString(buf.GetRange(0, headerEnd).ToArray());
                        buf.RemoveRange(0, headerEnd + sepLen);
                        string[] lines = header.Replace("\r", "").Split('\n');
                        string[] first = lines[0].Split(' ');
                        if (first.Length < 2)
                            return;
                        string method = first[0].ToUpperInvariant(), path = first[1];
                        Dictionary<string, string> h = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        foreach (string line in lines.Skip(1))
                        {
                            int c = line.IndexOf(':');
                            if (c > 0)
                                h[line.Substring(0, c).Replace(" ", "")] = line.Substring(c + 1).Trim();
                        }
                        string v;
                        if (h.TryGetValue("Expect", out v) && v.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                            Write(ns, "HTTP/1.1 100 Continue\r\n\r\n");
                        int len = 0;
                        if (h.TryGetValue("Content-Length", out v))
                            int.TryParse(v, out len);
                        while (buf.Count < len)
                        {
                            int n = ns.Read(rd, 0, rd.Length);
                            if (n <= 0)
                                return;
                            buf.AddRange(rd.Take(n));
                        }
                        string body = Encoding.UTF8.GetString(buf.GetRange(0, len).ToArray());
                        buf.RemoveRange(0, len);

                        int status;
                        string answer = Handle(method, path, body, out status);
                        if (Program.g_Log)
                            Console.WriteLine("receiver {0} {1} -> {2}", method, path, status);
                        byte[] ab = Encoding.UTF8.GetBytes(answer);
                        Write(ns, string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: {2}\r\nConnection: keep-alive\r\n\r\n",
                            status, status == 200 ? "OK" : status == 404 ? "Not Found" : "Bad Request", ab.Length));
                        ns.Write(ab, 0, ab.Length);
                        if (h.TryGetValue("Connection", out v) && v.Equals("close", StringComparison.OrdinalIgnoreCase))
                            return;
                    }
                }
            }
            catch (IOException) { }
            catch (Exception ex)
            {
                Console.WriteLine("receiver crash: " + ex);
            }
        }

        static bool FindHeaderEnd(List<byte> b, out int end, out int sepLen)
        {
            for (int i = 0; i + 1 < b.Count; i++)
            {
                if (b[i] == '\n' && b[i + 1] == '\n')
                {
                    end = i;
                    sepLen = 2;
                    return true;
                }
                if (i + 3 < b.Count && b[i] == '\r' && b[i + 1] == '\n' && b[i + 2] == '\r' && b[i + 3] == '\n')
                {
                    end = i;
                    sepLen = 4;
                    return true;
                }
            }
            end = sepLen = 0;
            return false;
        }

        static void Write(Stream s, string text)
        {
            byte[] b = Encoding.ASCII.GetBytes(text);
            s.Write(b, 0, b.Length);
        }

        static object ChannelJson(ReceiverChannel rc)
        {
            Channel ch = Data.FindChannel(rc.Channel);
            Option list = Data.Root.Receiver.Lists.FirstOrDefault(x => x.Id == rc.List) ?? new Option { Id = rc.List, Title = rc.List };
            return new
            {
                channelId = new { s = rc.S, n = rc.N, t = rc.T },
                channelListId = list.Id,
                channelListName = list.Title,
                channelName = ch == null ? rc.Channel : ch.Name,
                channelNumber = rc.Number,
            };
        }

        static string Error(int code, string message, out int status)
        {
            status = code;
            return Ctx.ToJson(new { error = new { code = code, message = message } });
        }

        static string Handle(string method, string path, string body, out int status)
        {
            int q = path.IndexOf('?');
            if (q >= 0)
                path = path.Substring(0, q);
            path = path.TrimEnd('/');
            status = 200;
            switch (method + " " + path)
            {
                case "GET /v1.3/channels":
                    return Ctx.ToJson(Data.Root.Receiver.Channels.Select(ChannelJson).ToList());
                case "PUT /v1.3/channels/current":
                    {
                        string listId = null;
                        int number = -1;
                        try
                        {
                            using (JsonDocument d = JsonDocument.Parse(body.Trim()))
                            {
                                JsonElement e;
                                if (d.RootElement.TryGetProperty("channelListId", out e))
                                    listId = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
                                if (d.RootElement.TryGetProperty("channelNumber", out e))
                                    number = e.ValueKind == JsonValueKind.Number ? e.GetInt32() : int.Parse(e.GetString());
                            }
                        }
                        catch
                        {
                            return Error(400, "Bad request body", out status);
                        }
                        ReceiverChannel rc = Data.Root.Receiver.Channels.FirstOrDefault(x => x.List == listId && x.Number == number);
                        if (rc == null)
                            return Error(404, "Channel not found", out status);
                        lock (g_Lock)
                            g_Current = rc;
                        return Ctx.ToJson(new { result = "ok", channel = ChannelJson(rc) });
                    }
                case "GET /v1.3/channels/current":
                    {
                        ReceiverChannel rc;
                        lock (g_Lock)
                            rc = g_Current;
                        if (rc == null)
                            return Error(404, "No channel switched", out status);
                        return Ctx.ToJson(ChannelJson(rc));
                    }
                case "GET /v1.3/streaming/sessions/live":
                    {
                        ReceiverChannel rc;
                        lock (g_Lock)
                            rc = g_Current;
                        if (rc == null)
                            return Error(404, "No channel switched", out status);
                        string href = Tokens.StreamUrl("http://127.0.0.1:" + Program.g_Port, "tricolor", "", rc.Channel, "ts", DateTime.MinValue);
                        return Ctx.ToJson(new { stream = new { href = href, type = "live", channel = ChannelJson(rc) } });
                    }
            }
            return Error(404, "No such resource " + method + " " + path, out status);
        }
    }
}
