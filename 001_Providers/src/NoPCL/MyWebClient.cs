using System;
using System.IO;

namespace NoPCL
{
    /// <summary>
    /// Downloads one file at a time in the background, or opens a URL as a stream. Created and
    /// destroyed through API.Owner.
    /// </summary>
    public abstract class MyWebClient
    {
        /// <summary>
        /// The proc gets the error (null on success), whether the download was cancelled, and the
        /// user state passed to DownloadFileAsync.
        /// </summary>
        public abstract void AddDownloadFileCompletedProc(Action<Exception, bool, object> proc);
        /// <summary>
        /// The proc gets the percentage, the user state, the total bytes to receive (-1 when the
        /// server did not tell) and the bytes received so far.
        /// </summary>
        public abstract void AddDownloadProgressChangedProc(Action<int, object, long, long> proc);
        public abstract void DownloadFileAsync(Uri url, PclFile file, object userState, MyWebClientExtParams extParams = null);
        public abstract void CancelAsync();
        public abstract Stream OpenRead(string url);
    }
}
