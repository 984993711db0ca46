/*
 * Adapts MyGZipWebClient to the MyWebClient interface. The constructor hooks the inner client's
 * completion and progress events once. These forward to callback chains that callers extend with
 * the Add methods. Each download or OpenRead first sets or clears the custom headers on the inner
 * client.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using NoPCL;

namespace NoPCLImp
{
    /// <summary>
    /// MyWebClient over MyGZipWebClient. The extra parameters of a download stay in force until
    /// the next download; OpenRead uses none.
    /// </summary>
    public class MyWebClientImp : MyWebClient
    {
        MyGZipWebClient m_Client = new MyGZipWebClient();
        Action<Exception, bool, object> m_CompletedProcs = null;
        Action<int, object, long, long> m_ProgressProcs = null;

        public MyWebClientImp()
        {
            m_Client.DownloadFileCompleted += OnDownloadFileCompleted;
            m_Client.DownloadProgressChanged += OnDownloadProgressChanged;
        }

        void OnDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // The chain is copied to a local first, so the null check and the call use the same
            // delegate.
            Action<Exception, bool, object> procs = m_CompletedProcs;
            if (procs != null)
                procs(e.Error, e.Cancelled, e.UserState);
        }

        void OnDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            Action<int, object, long, long> procs = m_ProgressProcs;
            if (procs != null)
                procs(e.ProgressPercentage, e.UserState, e.TotalBytesToReceive, e.BytesReceived);
        }

        public override void AddDownloadFileCompletedProc(Action<Exception, bool, object> proc)
        {
            // Callbacks are only added, never removed, so each one fires for every later download
            // on this client.
            m_CompletedProcs += proc;
        }

        public override void AddDownloadProgressChangedProc(Action<int, object, long, long> proc)
        {
            m_ProgressProcs += proc;
        }

        void ApplyExtParams(MyWebClientExtParams extParams)
        {
            // A null extParams clears both values, so headers from an earlier download never carry
            // into the next request.
            m_Client.m_CustomHeaders = extParams != null ? extParams.m_CustomHeaders : null;
            m_Client.m_CustomUserAgent = extParams != null ? extParams.m_CustomUserAgent : null;
        }

        public override void DownloadFileAsync(Uri url, PclFile file, object userState, MyWebClientExtParams extParams = null)
        {
            ApplyExtParams(extParams);
            // Completion and progress arrive through the handlers hooked in the constructor, with
            // userState passed back as given.
            m_Client.DownloadFileAsync(url, file.GetLongFileName(), userState);
        }

        public override void CancelAsync()
        {
            m_Client.CancelAsync();
        }

        public override Stream OpenRead(string url)
        {
            ApplyExtParams(null);
            return m_Client.OpenRead(url);
        }

        public void Destroy()
        {
            // Cancels first, so a pending download ends before the handlers are unhooked and the
            // client is disposed; the object is not usable afterwards.
            m_Client.CancelAsync();
            m_Client.DownloadFileCompleted -= OnDownloadFileCompleted;
            m_Client.DownloadProgressChanged -= OnDownloadProgressChanged;
            m_Client.Dispose();
        }
    }
}
