using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using NoPCL;

namespace ExchangeHub
{
    /// <summary>
    /// One job of the TaskManager queue: usually a download of m_Url into m_FileName followed by
    /// OnFinish, which processes the file and may queue further tasks. Tasks with the same
    /// m_UniqClassID are not queued twice.
    /// </summary>
    public abstract class Task
    {
        [Flags]
        public enum EForceMode
        {
            None = 0,
            /// <summary>
            /// Errors are shown in the report list.
            /// </summary>
            ShowError = 1,
            /// <summary>
            /// A result is reported even when nothing changed.
            /// </summary>
            ShowNoResult = 2,
            /// <summary>
            /// Files are processed even when they are the same as last time.
            /// </summary>
            UpdateIfSame = 4,
            /// <summary>
            /// Only what is missing locally is downloaded (DVB tables).
            /// </summary>
            OnlyIfNeedWeb = 8,
            /// <summary>
            /// Files are taken from the server even when the local ones are the same age.
            /// </summary>
            ForceFromServer = 16 | UpdateIfSame,
            ForceAlways = ShowError | ShowNoResult | UpdateIfSame,
            Force = ForceAlways,
            All = ForceAlways,
            /// <summary>
            /// A user request that reports errors: the time limits are skipped.
            /// </summary>
            Medium1 = ShowError | UpdateIfSame,
            /// <summary>
            /// A quiet check in the background: the time limits are skipped, nothing is reported.
            /// </summary>
            NoSymetricForceMode = UpdateIfSame
        }

        public enum EResult
        {
            OK,
            Error,
            Canceled,
            OpenLink
        }

        /// <summary>
        /// Queue order: smaller first, guides last.
        /// </summary>
        public enum ESortIndex
        {
            AppUpdate,
            ChannelCategories,
            ChannelList,
            Other,
            Guide
        }

        public delegate void OnFinishEventHandler();
        /// <summary>
        /// Raised by the base OnFinish, after the task processed its result.
        /// </summary>
        public event OnFinishEventHandler OnFinishEvent = null;

        public string m_Url;
        public string m_Caption = "";
        public PclFile m_FileName = null;
        public string m_UniqClassID = null;
        public bool m_bIsServiceTask = false;
        /// <summary>
        /// Time of the last processed download; a remote file not newer than this is skipped when
        /// the task asks for the time check.
        /// </summary>
        public DateTime m_UtcMinFilesDateTime = DateTime.MinValue;
        public EResult m_PrepareResult = EResult.OK;
        public MyWebClientExtParams m_MyWebClientExtParams = null;
        protected EForceMode m_ForceModeBase = EForceMode.None;
        protected volatile bool m_bAborted = false;
        /// <summary>
        /// The download target is a temporary file that Destroy deletes.
        /// </summary>
        protected bool m_bTempFile = false;

        public Task(string url)
        {
            m_Url = url;
        }

        public virtual EForceMode GetForceMode()
        {
            return m_ForceModeBase;
        }

        public virtual ESortIndex GetSortIndex()
        {
            return ESortIndex.Other;
        }

        public virtual string GetUICaption()
        {
            return m_Caption;
        }

        /// <summary>
        /// The provider whose guide this task fills, or null.
        /// </summary>
        public virtual Providers.Provider GetProviderForGuide()
        {
            return null;
        }

        public virtual bool IsGuide()
        {
            return false;
        }

        public virtual bool IsOptionsAfterErrorMessagerPressent()
        {
            return false;
        }

        /// <summary>
        /// Opens the options of the source after the user clicked its error report; only called
        /// when IsOptionsAfterErrorMessagerPressent.
        /// </summary>
        public virtual void OnOpenOptionsAfterErrorMessager()
        {
        }

        /// <summary>
        /// True for tasks that read the URL as a stream into memory (OnStream) instead of into a
        /// file.
        /// </summary>
        public virtual bool IsReadFromSteam()
        {
            return false;
        }

        /// <summary>
        /// True when the last-modified time of the remote file should be compared with
        /// m_UtcMinFilesDateTime before downloading.
        /// </summary>
        public virtual bool IsRequestCheckTime()
        {
            return false;
        }

        /// <summary>
        /// Data of a stream task (IsReadFromSteam).
        /// </summary>
        public virtual void OnStream(MemoryStream ms, string url)
        {
        }

        /// <summary>
        /// Work before the download. Returns false when there is nothing to wait for; returns true
        /// when ev will be set once the preparation finished (result in m_PrepareResult).
        /// </summary>
        public virtual bool Prepare(ManualResetEvent ev, out EResult res)
        {
            res = EResult.OK;
            return false;
        }

        /// <summary>
        /// Lets a task finish without a download (data already at hand). Returns true when it did;
        /// error gets a message to report.
        /// </summary>
        public virtual bool TryOfflineUpdate(List<Task> newTasks, ref string error)
        {
            return false;
        }

        /// <summary>
        /// Processes the result; the base raises OnFinishEvent, so overrides call it last.
        /// </summary>
        public virtual void OnFinish(EResult result, List<Task> newTasks)
        {
            RaiseFinishEvent();
        }

        bool m_bFinishEventRaised = false;

        protected void RaiseFinishEvent()
        {
            m_bFinishEventRaised = true;
            OnFinishEventHandler ev = OnFinishEvent;
            if (ev != null)
                ev();
        }

        /// <summary>
        /// Runs OnFinish; an exception of the task is logged (and reported for ShowError) and does
        /// not reach the queue thread; the task counts as finished all the same.
        /// </summary>
        public void DoOnFinish(EResult result, List<Task> newTasks)
        {
            m_bFinishEventRaised = false;
            try
            {
                OnFinish(result, newTasks);
            }
            catch (Exception e)
            {
                Tools.Log log = TaskManager._m.m_Log;
                if (log != null)
                    log.WriteLine("Task OnFinish error " + GetUICaption() + ": " + e.ToString());
                if ((GetForceMode() & EForceMode.ShowError) != 0)
                    TaskReportManager._m.AddItem(true, GetUICaption(), e.Message, null, null);
                if (!m_bFinishEventRaised)
                    RaiseFinishEvent();
            }
        }

        /// <summary>
        /// Called instead of the download when the time check found the remote file unchanged or
        /// the preparation failed; the task is finished without a result.
        /// </summary>
        public virtual void OnSkip()
        {
            RaiseFinishEvent();
        }

        public virtual void Abort()
        {
            m_bAborted = true;
        }

        public bool IsAborted => m_bAborted;

        /// <summary>
        /// Releases the task's temporary file.
        /// </summary>
        public virtual void Destroy()
        {
            if (m_bTempFile && m_FileName != null)
            {
                try
                {
                    if (m_FileName.IsExists())
                        m_FileName.DeleteFile();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Report text of a failed download.
        /// </summary>
        public virtual string MakeErrorText(string error)
        {
            return string.Format("{0} ({1})", error, m_Url);
        }
    }
}
