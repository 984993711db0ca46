using System;
using System.Collections.Generic;

namespace ExchangeHub
{
    /// <summary>
    /// Thread-safe state of the update queue, written by the worker thread and the download
    /// callbacks and read by the UI through TaskManager.GetState.
    /// </summary>
    public class StateInfoStore
    {
        private StateInfo m_State = new StateInfo();
        private DateTime m_TimeOfLastFinish = DateTime.MaxValue;

        public void UpdateTaskCount(int count)
        {
            lock (this)
            {
                m_State.TaskCount = count;
                m_State.bAnyProcessesPresent = count > 0;
            }
        }

        public StateInfo GetStateInfo()
        {
            lock (this)
            {
                return m_State.Clone();
            }
        }

        /// <summary>
        /// One line for a status bar: caption and progress of the running task, "" when idle.
        /// </summary>
        public string GetStateText()
        {
            lock (this)
            {
                if (string.IsNullOrEmpty(m_State.CurrentCaption))
                    return "";
                if (m_State.Progress100 > 0)
                    return string.Format("{0} {1}%", m_State.CurrentCaption, m_State.Progress100);
                return m_State.CurrentCaption;
            }
        }

        /// <summary>
        /// Time the last non-service task finished, DateTime.MaxValue when none did since the reset.
        /// </summary>
        public DateTime TimeOfLastFinishOrMax
        {
            get
            {
                lock (this)
                {
                    return m_TimeOfLastFinish;
                }
            }
        }

        public void ResetTimeOfLastFinish()
        {
            lock (this)
            {
                m_TimeOfLastFinish = DateTime.MaxValue;
            }
        }

        /// <summary>
        /// The queue changed: stack holds the captions of the running and the queued tasks,
        /// current is the task now taken (may be null).
        /// </summary>
        public void OnNewTask(List<string> stack, Task current)
        {
            lock (this)
            {
                m_State.m_Stack = new List<string>(stack);
                if (current != null)
                {
                    m_State.CurrentCaption = current.GetUICaption() ?? "";
                    bool hide = PEMain.st.InitParameters != null && PEMain.st.InitParameters.bHideUrls;
                    m_State.SafeCurrentUrl = hide || current.m_Url == null ? "" : current.m_Url;
                    m_State.Progress100 = 0;
                    m_State.DownloadedSize = 0;
                }
                m_State.bAnyProcessesPresent = m_State.m_Stack.Count > 0 || current != null;
            }
        }

        /// <summary>
        /// Download progress callback of the web client.
        /// </summary>
        public void UploadProgressChangedProc(int progressPercentage, object userState, long totalBytesToReceive, long receivedBytes)
        {
            lock (this)
            {
                m_State.Progress100 = progressPercentage;
                m_State.DownloadedSize = receivedBytes;
            }
        }

        public void AfterDownload()
        {
            lock (this)
            {
                m_State.Progress100 = 0;
                m_State.DownloadedSize = 0;
            }
        }

        /// <summary>
        /// A task finished; tasksLeft are still queued.
        /// </summary>
        public void AfterOnFinish(int tasksLeft, bool isServiceTask)
        {
            lock (this)
            {
                if (!isServiceTask)
                    m_TimeOfLastFinish = DateTime.UtcNow;
                m_State.CurrentCaption = "";
                m_State.SafeCurrentUrl = "";
                m_State.Progress100 = 0;
                m_State.DownloadedSize = 0;
                m_State.bAnyProcessesPresent = tasksLeft > 0;
            }
        }

        public void Clear()
        {
            lock (this)
            {
                m_State = new StateInfo();
            }
        }
    }
}
