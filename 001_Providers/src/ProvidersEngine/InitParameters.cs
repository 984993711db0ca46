/*
 * Settings handed to ProvidersEngineInterface.Init, which copies them into PEMain.st. The log
 * folder and the data folder are read there. The three folders start as empty folder objects.
 */
namespace ProvidersEngine
{
    public class InitParameters
	{
        public IProviderEngineBackApi BackApi;
        public IDialogsInterface DialogsApi;
		public NoPCL.PclFolder LogsPath = NoPCL.API.Owner.Folder_Empty();
		public NoPCL.PclFolder ApplicationDataPath = NoPCL.API.Owner.Folder_Empty();
		public NoPCL.PclFolder ApplicationRootPath = NoPCL.API.Owner.Folder_Empty();
		public string ApplicationName = "ProgDVB";

        public ChList.ChannelList ChannelList;
        public BaseTypes.ISyncController SyncController;



        public Providers.Devices.IDeviceFilder DeviceFilter;

        public bool bCommandLinePresent = false;
        public string ApplicationVersion;

        /// <summary>
        /// Stored as OSid in ProvidersEngine.ini and compared on later starts to decide the
        /// different-OS flag.
        /// </summary>
        public bool bIsAndroid = false;
        public bool bIsProVersion;
        public bool bHideUrls;
        /// <summary>
        /// Passed to the channel list load in Init only. ReloadConfigs always passes false.
        /// </summary>
        public bool bRemoveEmptyChannelTreesAfterLoad=false;

        public string LastVersionOnSiteCfgPrefix = "";
        public bool bStoreGuideArchiveMyDefault = true;
        /// <summary>
        /// Used as both the default and the Russian remote history path.
        /// </summary>
        public string m_HistoryFileUri = "";
        public bool bDisableAutoDetectNewVersions = false;
        public string m_OrigenalRegionName = null;
    }
}
