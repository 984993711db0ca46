/*
 * A download task for one list provider. The base task fetches the URL into a temporary file, and
 * OnFinish compares that file with the provider's local copy. A changed file replaces the local
 * copy and is handed to the provider. An unchanged one is applied only when UpdateIfSame is set
 * and is otherwise reported as skipped. A failed download goes to the provider's error handler.
 */
using System.Collections.Generic;
using NoPCL;
using Tools;

namespace ExchangeHub
{
    /// <summary>
    /// Downloads the channel list of a list provider (IAutoUpdateInterface) and hands the file to
    /// the provider; an unchanged file is only applied when the update is forced.
    /// </summary>
    public class M3uDownloaderTask : Task
    {
        private Providers.IAutoUpdateInterface m_Provider;
        private bool m_bManual;

        public M3uDownloaderTask(Providers.IAutoUpdateInterface provider, EForceMode force, string url, bool manual)
            : base(url)
        {
            m_Provider = provider;
            m_ForceModeBase = force;
            m_bManual = manual;
            m_Caption = provider.IAutoUpdateInterface_GetCaption();
            // One ID per provider device, e.g. "m3u:80050001" for device 0x80050001.
            m_UniqClassID = "m3u:" + provider.IAutoUpdateInterface_GetProviderDeviceID().All.ToString("X8");
            m_FileName = API.Owner.File_GetTempFile();
            m_bTempFile = true;
            PclFile local = provider.IAutoUpdateInterface_GetLocalFileName();
            // Converted to UTC because GetWriteDateTime returns local time in the System.IO
            // implementation.
            if (local != null && local.IsExists())
                m_UtcMinFilesDateTime = local.GetWriteDateTime().ToUniversalTime();
        }

        public override ESortIndex GetSortIndex()
        {
            return ESortIndex.ChannelList;
        }

        public override bool IsRequestCheckTime()
        {
            return m_Provider.IAutoUpdateInterface_IsRequestCheckTime(m_ForceModeBase);
        }

        public override bool IsOptionsAfterErrorMessagerPressent()
        {
            return true;
        }

        public override void OnOpenOptionsAfterErrorMessager()
        {
            m_Provider.IAutoUpdateInterface_ShowOptionsDialogAfterError();
        }

        public override void OnSkip()
        {
            m_Provider.IAutoUpdateInterface_OnSkipSameFile(m_Provider.IAutoUpdateInterface_GetLocalFileName());
            base.OnSkip();
        }

        public override void OnFinish(EResult result, List<Task> newTasks)
        {
            if (result == EResult.OK)
            {
                PclFile local = m_Provider.IAutoUpdateInterface_GetLocalFileName();
                // A missing local copy counts as changed, and the downloaded temporary file itself
                // is applied.
                bool same = local != null && MyFileFunctions.CompareFiles(m_FileName, local);
                if (!same || (m_ForceModeBase & EForceMode.UpdateIfSame) != 0)
                {
                    // Example: with UpdateIfSame set and the files equal, nothing is copied and
                    // the provider gets the local file with same = true.
                    if (local != null && !same)
                        m_FileName.CopyTo(local);
                    string error = null;
                    m_Provider.IAutoUpdateInterface_ApplyChannelListFile(local ?? m_FileName, newTasks, m_ForceModeBase, same, ref error, m_bManual);
                    // Errors reach the report list only when ShowError is set; otherwise they go
                    // no further.
                    if (!string.IsNullOrEmpty(error) && (m_ForceModeBase & EForceMode.ShowError) != 0)
                        TaskReportManager._m.AddItem(true, GetUICaption(), error, null, null);
                }
                else
                {
                    m_Provider.IAutoUpdateInterface_OnSkipSameFile(local);
                }
            }
            else
            {
                m_Provider.IAutoUpdateInterface_OnError(result);
            }
            // Destroy runs on every outcome, before the base handler.
            Destroy();
            base.OnFinish(result, newTasks);
        }
    }
}
