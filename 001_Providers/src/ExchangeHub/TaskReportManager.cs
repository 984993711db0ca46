using System.Collections.Generic;

namespace ExchangeHub
{
    /// <summary>
    /// Collects the result lines of the update tasks for the UI and tells it when the queue is
    /// done. OnStart clears the lines of the previous run.
    /// </summary>
    public class TaskReportManager
    {
        public static TaskReportManager _m = new TaskReportManager();

        public delegate void FinishEventHandler();
        public delegate void ErrorEventHandler(string text);

        /// <summary>
        /// Raised when the queue ran empty without an error line (OnErrorEvent told it) or was
        /// cancelled.
        /// </summary>
        public event FinishEventHandler OnFinishEvent = null;
        /// <summary>
        /// Raised with the text of each error line.
        /// </summary>
        public event ErrorEventHandler OnErrorEvent = null;
        /// <summary>
        /// Raised after a run in which transponder files were updated.
        /// </summary>
        public event FinishEventHandler OnAfterUpdateFilesEvent = null;

        private List<TaskReport> m_Reports = new List<TaskReport>();
        private bool m_bFilesUpdated = false;
        private bool m_bError = false;

        public void OnStart()
        {
            lock (m_Reports)
            {
                m_Reports.Clear();
            }
            m_bFilesUpdated = false;
        }

        /// <summary>
        /// Adds a line; with a click handler the UI can open the source (clickData is passed to it).
        /// </summary>
        public void AddItem(bool bError, string caption, string text, TaskReport.ClickEventHandler onClick, object clickData)
        {
            TaskReport r = new TaskReport(bError, caption, text);
            if (onClick != null)
            {
                r.m_ClickData = clickData;
                r.OnClick += onClick;
            }
            lock (m_Reports)
            {
                m_Reports.Add(r);
            }
            if (bError)
            {
                m_bError = true;
                ErrorEventHandler ev = OnErrorEvent;
                if (ev != null)
                    ev(r.GetText());
            }
        }

        /// <summary>
        /// Adds a line with the counts of an import when it changed anything.
        /// </summary>
        public void AddImportChannelsReportIfNeed(string caption, ChList.ImportChannelsParams p)
        {
            if (p == null || !p.IsAnyChanges)
                return;
            string text = string.Format("{0} new, {1} updated, {2} removed channels",
                p.m_NewChannelsCount, p.m_UpdatedChannelsCount, p.m_DeletedChannelsCount);
            AddItem(false, caption, text, null, null);
        }

        /// <summary>
        /// Marks that transponder or list files were replaced in this run, so OnFinish raises
        /// OnAfterUpdateFilesEvent.
        /// </summary>
        public void SetFilesUpdated()
        {
            m_bFilesUpdated = true;
        }

        public List<TaskReport> GetCopyReports()
        {
            lock (m_Reports)
            {
                return new List<TaskReport>(m_Reports);
            }
        }

        /// <summary>
        /// All queued tasks were cancelled.
        /// </summary>
        public void OnCancel()
        {
            m_bFilesUpdated = false;
            m_bError = false;
            FinishEventHandler ev = OnFinishEvent;
            if (ev != null)
                ev();
        }

        /// <summary>
        /// The queue ran empty.
        /// </summary>
        public void OnFinish()
        {
            if (m_bFilesUpdated)
            {
                m_bFilesUpdated = false;
                FinishEventHandler files = OnAfterUpdateFilesEvent;
                if (files != null)
                    files();
            }
            FinishEventHandler ev = OnFinishEvent;
            if (ev != null && !m_bError)
                ev();
            m_bError = false;
        }
    }
}
