using System.Collections.Generic;

namespace ExchangeHub.AppUpdate
{
    /// <summary>
    /// Makes the task that reads the newest version from the version history of the site.
    /// </summary>
    public class VersionCheckerCreator
    {
        public static VersionCheckerCreator _m = new VersionCheckerCreator();

        /// <summary>
        /// Adds the check task as the first element of list; handler gets the newest version.
        /// </summary>
        public void Create2(List<Task> list, Task.EForceMode force, HistoryBaseDownloaderTask.VersionHandler handler)
        {
            bool russian = PEMain.st.BackApi != null && PEMain.st.BackApi.Get2CharsIDOfLocalization() == "ru";
            HistoryDownloaderTask t = new HistoryDownloaderTask(force, russian);
            t.SetHandler(handler);
            list.Insert(0, t);
        }
    }
}
