using System.Collections.Generic;
using BaseTypes;
using ExchangeHub;
using NoPCL;

namespace Providers
{
    /// <summary>
    /// A provider whose channel list is a file downloaded from a URL (M3uDownloaderTask downloads it
    /// and hands it over).
    /// </summary>
    public interface IAutoUpdateInterface
    {
        string IAutoUpdateInterface_GetCaption();
        string IAutoUpdateInterface_GetChannelListUrlForDownload();
        string IAutoUpdateInterface_GetChannelListUrlAsUserEnter();
        /// <summary>
        /// Where the downloaded list is kept.
        /// </summary>
        PclFile IAutoUpdateInterface_GetLocalFileName();
        /// <summary>
        /// Imports the list file; fileIsSame tells that it did not change since the last time.
        /// </summary>
        bool IAutoUpdateInterface_ApplyChannelListFile(PclFile local_file, List<Task> newTasks, Task.EForceMode fm, bool fileIsSame, ref string errorOrNull, bool isManual);
        void IAutoUpdateInterface_OnSkipSameFile(PclFile localFile);
        void IAutoUpdateInterface_OnError(Task.EResult result);
        void IAutoUpdateInterface_ShowOptionsDialogAfterError();
        bool IAutoUpdateInterface_IsRequestCheckTime(Task.EForceMode force);
        DeviceID IAutoUpdateInterface_GetProviderDeviceID();
    }
}
