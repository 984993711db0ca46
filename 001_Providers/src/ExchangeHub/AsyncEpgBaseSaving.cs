using System.Collections.Generic;
using BaseTypes;

namespace ExchangeHub
{
    /// <summary>
    /// Service task that writes the whole guide base in the queue thread; it needs no download.
    /// </summary>
    public class AsyncEpgBaseSaving : Task
    {
        public AsyncEpgBaseSaving()
            : base("")
        {
            m_Caption = "Guide saving";
            m_bIsServiceTask = true;
            m_UniqClassID = "AsyncEpgBaseSaving";
        }

        public override bool TryOfflineUpdate(List<Task> newTasks, ref string error)
        {
            foreach (uint id in EPG.EpgInstance.MainStorage.GetDeviceIDList())
            {
                if (m_bAborted)
                    break;
                EPG.EpgInstance.MainStorage.SaveOneDevID(new DeviceID(id));
            }
            OnFinish(EResult.OK, newTasks);
            return true;
        }
    }
}
