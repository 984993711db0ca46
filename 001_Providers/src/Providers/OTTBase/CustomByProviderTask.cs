using System.Collections.Generic;
using System.Threading;
using ExchangeHub;

namespace Providers.OTTBase
{
    /// <summary>
    /// Queue task of an update that an API command chain does itself (channel list, categories,
    /// guide of an OTT service): Prepare starts the process and the queue waits until the process
    /// reports its end; there is nothing to download afterwards.
    /// </summary>
    public class CustomByProviderTask : ExchangeHub.Task, ICustomByProviderTask
    {
        private ICustomUpdateProcess m_Process;
        private EForceMode m_ForceMode;
        private ManualResetEvent m_evFinish = null;
        private readonly object m_Lock = new object();
        private bool m_bFinished = false;
        private string m_Error = null;

        public CustomByProviderTask(ICustomUpdateProcess process, EForceMode forceMode)
            : base("")
        {
            m_Process = process;
            m_ForceMode = forceMode;
            m_Caption = process.ICustomUpdateProcess_UiGetCaption();
            m_UniqClassID = process.ICustomUpdateProcess_GetUniqClassID();
        }

        public ICustomUpdateProcess Process => m_Process;

        public override EForceMode GetForceMode()
        {
            return m_ForceMode;
        }

        public override ESortIndex GetSortIndex()
        {
            return m_Process.ICustomUpdateProcess_GetSortIndex();
        }

        public override string GetUICaption()
        {
            return m_Process.ICustomUpdateProcess_UiGetCaption();
        }

        public override bool IsGuide()
        {
            return m_Process.ICustomUpdateProcess_IsGuide();
        }

        public override Provider GetProviderForGuide()
        {
            return m_Process.ICustomUpdateProcess_GetProviderForGuide();
        }

        public override bool Prepare(ManualResetEvent ev, out EResult res)
        {
            res = EResult.OK;
            lock (m_Lock)
            {
                m_evFinish = ev;
                m_bFinished = false;
            }
            m_Process.ICustomUpdateProcess_SetCustomByProviderTask(this);
            if (!m_Process.ICustomUpdateProcess_Start())
            {
                m_PrepareResult = EResult.Error;
                ICustomByProviderTask_OnFinish();
            }
            return true;
        }

        public void ICustomByProviderTask_OnFinish()
        {
            lock (m_Lock)
            {
                if (m_bFinished)
                    return;
                m_bFinished = true;
                if (m_evFinish != null)
                    m_evFinish.Set();
                m_evFinish = null;
            }
        }

        public void ICustomByProviderTask_OnError(string err)
        {
            m_Error = err;
        }

        /// <summary>
        /// The process did its work in Prepare; the task finishes without a download, with the
        /// error of the process when it failed.
        /// </summary>
        public override bool TryOfflineUpdate(List<ExchangeHub.Task> newTasks, ref string error)
        {
            error = m_Error;
            OnFinish(m_Error == null ? EResult.OK : EResult.Error, newTasks);
            return true;
        }

        public override void Abort()
        {
            base.Abort();
            lock (m_Lock)
            {
                m_evFinish = null;
            }
            m_Process.ICustomUpdateProcess_Abort();
        }
    }
}
