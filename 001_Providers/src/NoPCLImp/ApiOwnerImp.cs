/*
 * Maps the platform-neutral file, folder, thread, timer and web-client calls onto desktop .NET
 * objects. Each handle it returns is one of the matching *Imp classes. The methods that take a
 * handle back cast it to that class, so only handles created here may be passed in.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using NoPCL;

namespace NoPCLImp
{
    /// <summary>
    /// The .NET implementation of the platform services: System.IO for files and folders,
    /// System.Threading for threads and timers, System.Net for the web client.
    /// </summary>
    public class ApiOwnerImp : IApiOwner
    {
        static string LocalPath(string pathOrUri)
        {
            if (!string.IsNullOrEmpty(pathOrUri) && pathOrUri.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri;
                if (Uri.TryCreate(pathOrUri, UriKind.Absolute, out uri))
                    return uri.LocalPath;
            }
            return pathOrUri;
        }

        public PclFile File_FromUri(string uri)
        {
            return new PclFileImp(LocalPath(uri));
        }

        public PclFile File_GetTempFile()
        {
            // Path.GetTempFileName also creates the empty file on disk, so the returned handle
            // already exists.
            return new PclFileImp(Path.GetTempFileName());
        }

        public PclFolder Folder_Empty()
        {
            return new PclFolderImp(null);
        }

        public PclFolder Folder_FromPath(string path)
        {
            return new PclFolderImp(path);
        }

        public PclFolder Folder_FromPath4Imp(string path)
        {
            return new PclFolderImp(LocalPath(path));
        }

        public IComparer GetCaseInsensitiveComparer()
        {
            return new CaseInsensitiveComparer(CultureInfo.CurrentCulture);
        }

        public NoPCL.Thread Thread_Create(SimpleEventHandler proc, string name, bool isBackground)
        {
            return new ThreadImp(proc, name, isBackground);
        }

        public bool Thread_IsAlive(NoPCL.Thread thread)
        {
            // A null thread counts as not running, and Thread_WaitForFinish treats it as already
            // finished.
            return thread != null && ((ThreadImp)thread).IsAlive;
        }

        public void Thread_Start(NoPCL.Thread thread)
        {
            ((ThreadImp)thread).Start();
        }

        public bool Thread_WaitForFinish(NoPCL.Thread thread, TimeSpan timeout)
        {
            return thread == null || ((ThreadImp)thread).WaitForFinish(timeout);
        }

        public NoPCL.Timer Timer_Create(int intervalMs, SimpleEventHandler proc)
        {
            // The first tick comes after one full interval.
            return new TimerImp(intervalMs, proc, intervalMs);
        }

        public NoPCL.Timer Timer_Create(int intervalMs, SimpleEventHandler proc, int firstDelayMs)
        {
            return new TimerImp(intervalMs, proc, firstDelayMs);
        }

        public void Timer_ChangeInterval(NoPCL.Timer timer, int intervalMs)
        {
            ((TimerImp)timer).ChangeInterval(intervalMs);
        }

        public void Timer_Destroy(NoPCL.Timer timer)
        {
            // Destroying a null timer is a no-op, and WebClient_Destroy treats a null client the
            // same way.
            if (timer != null)
                ((TimerImp)timer).Destroy();
        }

        public MyWebClient WebClient_Create()
        {
            return new MyWebClientImp();
        }

        public void WebClient_Destroy(MyWebClient client)
        {
            if (client != null)
                ((MyWebClientImp)client).Destroy();
        }
    }
}
