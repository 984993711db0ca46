using System.Collections.Generic;
using BaseTypes;
using NoPCL;

namespace ExchangeHub
{
    /// <summary>
    /// Downloads a video-on-demand clip into a local file.
    /// </summary>
    public class ClipDownloadingTask : Task
    {
        private OttID m_VodID;

        public ClipDownloadingTask(string url, OttID vodID, PclFile target, string caption)
            : base(url)
        {
            m_VodID = vodID;
            m_FileName = target;
            m_Caption = caption;
            m_UniqClassID = "clip:" + url;
        }

        private static bool IsSet(OttID id)
        {
            object o = id;
            return o != null && !id.IsEmpty;
        }

        /// <summary>
        /// The same clip is being downloaded: same VOD ID, or the same URL.
        /// </summary>
        public bool IsSameVodIDOrUrl(OttID id, string url)
        {
            if (IsSet(id) && IsSet(m_VodID) && id.AsString() == m_VodID.AsString())
                return true;
            return !string.IsNullOrEmpty(url) && url == m_Url;
        }

        public override void OnFinish(EResult result, List<Task> newTasks)
        {
            // A failed or cancelled download leaves no partial clip behind.
            if (result != EResult.OK && m_FileName != null)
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
            base.OnFinish(result, newTasks);
        }
    }
}
