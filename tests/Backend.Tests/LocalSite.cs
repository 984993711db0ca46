/*
 * Serves a fixed map of paths to bytes over HTTP on loopback for tests that fetch from the
 * network. The constructor picks a free port and starts the listener plus a background thread that
 * answers each request and logs its path in Asked. Dispose stops the listener, which ends that
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Backend.Tests
{
    /// <summary>
    /// A local HTTP server on a free port of this machine that serves these files (404 for any
    /// other path) and keeps the paths it was asked for.
    /// </summary>
    sealed class LocalSite : IDisposable
    {
        readonly HttpListener _Server = new HttpListener();
        public readonly string Root;
        public readonly List<string> Asked = new List<string>();

        /// <summary>
        /// Binding port 0 lets the system pick a free port, which is read back and released so the
        /// listener can take it by number.
        /// </summary>
        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int p = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return p;
        }

        public LocalSite(Dictionary<string, byte[]> files)
        {
            Root = "http://127.0.0.1:" + FreePort();
            _Server.Prefixes.Add(Root + "/");
            _Server.Start();
            Thread t = new Thread(() =>
            {
                // Stopping the listener makes GetContext throw one of the two exceptions caught
                // below, which ends the loop quietly.
                try
                {
                    while (_Server.IsListening)
                    {
                        HttpListenerContext c = _Server.GetContext();
                        byte[] b;
                        // Paths are added under a lock on Asked because this thread writes the
                        // list while a test may read it.
                        lock (Asked)
                            Asked.Add(c.Request.Url.AbsolutePath);
                        // The lookup uses the absolute path alone, without the query. A miss gives
                        // 404 with an empty body.
                        c.Response.StatusCode = files.TryGetValue(c.Request.Url.AbsolutePath, out b) ? 200 : 404;
                        c.Response.OutputStream.Write(b ?? new byte[0], 0, b == null ? 0 : b.Length);
                        c.Response.Close();
                    }
                }
                catch (HttpListenerException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            });
            // As a background thread, it cannot keep the test process alive if Dispose is never
            // called.
            t.IsBackground = true;
            t.Start();
        }

        public void Dispose()
        {
            _Server.Stop();
        }
    }
}
