using System;
using System.Collections;

namespace NoPCL
{
    /// <summary>
    /// Platform services behind API.Owner: files, folders, threads, timers and the web client.
    /// </summary>
    public interface IApiOwner
    {
        /// <summary>
        /// Accepts a local path or a file:// address.
        /// </summary>
        PclFile File_FromUri(string uri);
        /// <summary>
        /// Creates a new empty file in the temporary folder.
        /// </summary>
        PclFile File_GetTempFile();

        /// <summary>
        /// A folder handle with no path: it holds no files and cannot be written to.
        /// </summary>
        PclFolder Folder_Empty();
        PclFolder Folder_FromPath(string path);
        /// <summary>
        /// For folders chosen by the user for export and import; accepts a path or a file://
        /// address.
        /// </summary>
        PclFolder Folder_FromPath4Imp(string path);

        IComparer GetCaseInsensitiveComparer();

        /// <summary>
        /// The thread is created stopped; Thread_Start runs it, and runs it again once it has
        /// finished.
        /// </summary>
        Thread Thread_Create(SimpleEventHandler proc, string name, bool isBackground);
        bool Thread_IsAlive(Thread thread);
        void Thread_Start(Thread thread);
        /// <summary>
        /// Returns false if the thread is still running when the timeout ends.
        /// </summary>
        bool Thread_WaitForFinish(Thread thread, TimeSpan timeout);

        /// <summary>
        /// Calls proc every intervalMs milliseconds, first after one interval, on a pool thread.
        /// </summary>
        Timer Timer_Create(int intervalMs, SimpleEventHandler proc);
        /// <summary>
        /// As above, but the first call comes after firstDelayMs milliseconds.
        /// </summary>
        Timer Timer_Create(int intervalMs, SimpleEventHandler proc, int firstDelayMs);
        /// <summary>
        /// The next call comes one new interval from now.
        /// </summary>
        void Timer_ChangeInterval(Timer timer, int intervalMs);
        /// <summary>
        /// No call starts after this returns; a null timer is ignored.
        /// </summary>
        void Timer_Destroy(Timer timer);

        MyWebClient WebClient_Create();
        /// <summary>
        /// A null client is ignored.
        /// </summary>
        void WebClient_Destroy(MyWebClient client);
    }
}
