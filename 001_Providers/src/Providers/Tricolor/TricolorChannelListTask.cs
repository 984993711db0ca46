/*
 * A download task that fetches the receiver's channel list to a temporary file, using the list
 * user agent and a Russian Accept-Language header. In OnFinish it parses the file and imports its
 * channels into the provider under the Tricolor EPG alias.
 */
using System.Collections.Generic;
using ChList.Import;
using ExchangeHub;

namespace Providers.Tricolor
{
    /// <summary>
    /// Downloads the channel list of the receiver and imports it for its provider.
    /// </summary>
    class TricolorChannelListTask : Task
    {
        private TricolorTVProvider m_Provider;
        private EForceMode m_ForceMode;

        public TricolorChannelListTask(TricolorTVProvider prov, EForceMode forceMode)
            : base(prov.GetChannelListUrl())
        {
            m_Provider = prov;
            m_ForceMode = forceMode;
            m_Caption = prov.GetCaption();
            // The ID includes the device ID, so the tasks of two providers are told apart.
            m_UniqClassID = "Tricolor " + prov.GetDeviceID().ToString();
            m_FileName = NoPCL.API.Owner.File_GetTempFile();
            m_bTempFile = true;
            m_MyWebClientExtParams = new NoPCL.MyWebClientExtParams();
            m_MyWebClientExtParams.m_CustomUserAgent = TricolorPutCommand.LIST_USER_AGENT;
            m_MyWebClientExtParams.m_CustomHeaders = new Dictionary<string, string>();
            m_MyWebClientExtParams.m_CustomHeaders["Accept-Language"] = "ru";
        }

        public override EForceMode GetForceMode()
        {
            return m_ForceMode;
        }

        public override ESortIndex GetSortIndex()
        {
            return ESortIndex.ChannelList;
        }

        public override void OnFinish(EResult result, List<Task> newTasks)
        {
            // Only a successful download that was not aborted is parsed. In every case Destroy
            // runs before the base OnFinish.
            if (result == EResult.OK && !m_bAborted)
            {
                List<BaseImportedChannel> list = TricolorParsers.ImportChannels(m_FileName.GetLongFileName());
                TricolorTVProvider.g_Log.WriteLine("Tricolor channels: " + list.Count);
                BaseImportedChannel.ImportChannnels(list, m_Provider, GetUICaption(), new BaseTypes.EpgAliasFileID("Tricolor"), "");
            }
            Destroy();
            base.OnFinish(result, newTasks);
        }
    }
}
