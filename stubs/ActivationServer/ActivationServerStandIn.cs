// Stands in for the vendor's licence activation server. It answers every activation request
// (the form that ProgDvbCommon.Registration.OnlineActivation.ServerRequest posts) with a refusal
// and never gives a key.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace ActivationServer
{
    public class ActivationServerStandIn : IDisposable
    {
        public const string RefusalMessage = "Activation refused: this server activates no key";

        readonly HttpListener _Listener = new HttpListener();
        Thread _Thread;
        /// <summary>
        /// How many requests were answered.
        /// </summary>
        public int Requests;
        public readonly string Url;

        public ActivationServerStandIn(int port)
        {
            Url = "http://127.0.0.1:" + port + "/";
            _Listener.Prefixes.Add(Url);
        }

        public void Start()
        {
            _Listener.Start();
            _Thread = new Thread(Loop);
            _Thread.IsBackground = true;
            _Thread.Start();
        }

        void Loop()
        {
            while (_Listener.IsListening)
            {
                HttpListenerContext c;
                try
                {
                    c = _Listener.GetContext();
                }
                catch
                {
                    return;
                }
                Interlocked.Increment(ref Requests);
                try
                {
                    string form = "";
                    using (StreamReader r = new StreamReader(c.Request.InputStream, Encoding.UTF8))
                        form = r.ReadToEnd();
                    Console.WriteLine("activation request " + c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath + " " + form.Length + " bytes: refused");
                    byte[] answer = Encoding.UTF8.GetBytes("result=refused\nmessage=" + RefusalMessage + "\n");
                    c.Response.ContentType = "text/plain; charset=utf-8";
                    c.Response.ContentLength64 = answer.Length;
                    c.Response.OutputStream.Write(answer, 0, answer.Length);
                    c.Response.Close();
                }
                catch (Exception e)
                {
                    Console.WriteLine("activation request error " + e.Message);
                }
            }
        }

        public void Dispose()
        {
            try
            {
                _Listener.Stop();
                _Listener.Close();
            }
            catch
            {
            }
        }
    }
}
