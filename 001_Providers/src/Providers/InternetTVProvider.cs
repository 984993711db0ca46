/*
 * Represents one Internet TV or radio channel list, identified by a list ID, as a provider that
 * can refresh itself. For the radio and TV device IDs it reports a download URL taken from
 * NetProviders. The update path queues an M3U download task once the 720-minute interval check
 * allows it. The downloaded file comes back through IAutoUpdateInterface_ApplyChannelListFile,
 * which parses it and imports the channels into the shared channel list. The Enabled flag, set by
 * the owning InternetTVProviderType, gates that import.
 */
using System;
using System.Collections.Generic;
using ChList;
using ExchangeHub;
using BaseTypes;
using ProvidersEngine;


using NoPCL;




namespace Providers
{
    public class InternetTVProvider : Provider , IAutoUpdateInterface
    {
	    /// <summary>
	    /// Set at construction; it selects the local list file, the transponder list ID and the ini
	    /// key name.
	    /// </summary>
	    private string m_ListID;
        public bool Enabled = false;

        public InternetTVProvider(DeviceIDWT devID, ProviderType pt, string listID)  : base(devID, pt){m_ListID = listID;}

	    public String ListID {get{return m_ListID;}}
        /// <summary>
        /// Key for the enabled flag in the type's config section; list ID "Adult", for example,
        /// gives "Item_Adult_Enabled".
        /// </summary>
        public string IniEnabledName { get { return "Item_"+m_ListID+"_Enabled"; } }
	    #region implementations
        public override string GetCaption() 
	    {
            return Providers.InternetTV.ListIDManager.GetListCaption(GetDeviceID());
	    }

        /// <summary>
        /// Returns itself as the updater only for the radio or TV device IDs, and only while the
        /// matching URL is non-empty. Every other list, including user lists, gets null.
        /// </summary>
        public override IAutoUpdateInterface GetAutoUpdateInterface()
	    {
		    DeviceID devID = GetDeviceID();
		    if (devID.Compare(Providers.Devices.VirtualDevID.g_InternetRadioDeviceID.m_ID) == 0)
		    {
			    if ( !String.IsNullOrEmpty(Providers.Devices.NetProviders.m_ItvRadioUrl))
				    return this;
		    }
		    if (devID.Compare(Providers.Devices.VirtualDevID.g_InternetTVDeviceID.m_ID) == 0)
		    {
			    if (! String.IsNullOrEmpty(Providers.Devices.NetProviders.m_ItvTvUrl) )
				    return this;
		    }
		    return null;
	    }
        protected override int GetUpdateIntervalInMinutes() { return 720; }
        /// <summary>
        /// Returns early when CheckUpdateInterval rejects the "ch" interval. Otherwise, if a
        /// channel list is requested and a URL exists, it appends one M3U download task to
        /// p.Result, flagged as manual when the interval mode is Manual.
        /// </summary>
        public override void GetTaskListForProviderUpdate(UpdateProviderRequestParams p)
	    {
		    if (!CheckUpdateInterval(p, "ch") )
			    return;

		    if (p.bNeedChannelList)
		    {
			    string url = IAutoUpdateInterface_GetChannelListUrlForDownload();
			    if (!string.IsNullOrEmpty(url))
			    {
				    M3uDownloaderTask m3u = new M3uDownloaderTask(this, p.ForceMode, url, p.IntervalMode == UpdateProviderRequestParams.EIntervalMode.Manual);
				    p.Result.Add(m3u);
			    }
		    }
	    }
	    #endregion

        #region  IAutoUpdateInterface implementation
        public string IAutoUpdateInterface_GetCaption() { return this.GetCaption(); }
        /// <summary>
        /// Chooses the URL by device ID. A list that is neither the radio nor the TV device gets an
        /// empty string, which GetTaskListForProviderUpdate treats as nothing to download.
        /// </summary>
        public string IAutoUpdateInterface_GetChannelListUrlForDownload()
        {
            DeviceID devID = GetDeviceID();
            if (devID.Compare(Providers.Devices.VirtualDevID.g_InternetRadioDeviceID.m_ID) == 0)
                return Providers.Devices.NetProviders.m_ItvRadioUrl;
            else if (devID.Compare(Providers.Devices.VirtualDevID.g_InternetTVDeviceID.m_ID) == 0)
                return Providers.Devices.NetProviders.m_ItvTvUrl;
            return "";
        }
        public string IAutoUpdateInterface_GetChannelListUrlAsUserEnter() { return IAutoUpdateInterface_GetChannelListUrlForDownload(); }
        public PclFile IAutoUpdateInterface_GetLocalFileName() { return Providers.InternetTV.ItvFormat.GetListFileName(m_ListID); }
	    /// <summary>
	    /// A null file falls back to the list's default local file. The import's outcome is not
	    /// checked: the method always returns true and never sets errorOrNull.
	    /// </summary>
	    public bool IAutoUpdateInterface_ApplyChannelListFile(PclFile local_file, List<Task>newTasks, Task.EForceMode fm, bool fileIsSame, ref string errorOrNull, bool isManual)
	    {
		    if (local_file == null)
			    local_file = Providers.InternetTV.ItvFormat.GetListFileName(m_ListID);
		    Import( local_file );
		    return true;
	    }
        public void IAutoUpdateInterface_OnSkipSameFile(PclFile localFile) { }

	    public void IAutoUpdateInterface_OnError(Task.EResult result) { }

	    public void IAutoUpdateInterface_ShowOptionsDialogAfterError() { }
        public bool IAutoUpdateInterface_IsRequestCheckTime(Task.EForceMode force) {
		    // Without UpdateIfSame or ShowNoResult in the force flags, the answer is whether the
		    // local list file exists; with either flag set it returns false.
		    if ((force & Task.EForceMode.UpdateIfSame) == 0 && (force & Task.EForceMode.ShowNoResult)==0) {
			    PclFile listName = Providers.InternetTV.ItvFormat.GetListFileName( m_ListID );
			    return listName.IsExists() ;
		    }
                return false;
        }
        public DeviceID IAutoUpdateInterface_GetProviderDeviceID() { return GetDeviceID(); }
        #endregion

        public static string GetCaption(DeviceID dev){ return Providers.InternetTV.ListIDManager.GetListCaption(dev);  }

        override public void SetDefaultChannelTreeParams(BaseTypes.ChannelsTreeFormat.TreeParams p)
        {
            base.SetDefaultChannelTreeParams(p);
            p.m_GroupType = BaseTypes.ChannelsTreeFormat.EGroupType.HeadGroupTypeOnly;
            p.m_SortType = BaseTypes.ChannelsTreeFormat.ESortType.NumberASC;
            p.m_ChannelNumberMode = BaseTypes.ChannelsTreeFormat.EChannelNumberMode.FromListFile;
            p.m_bCompactStyle = false;
        }
        public override Providers.Satellite.CTransponderListID GetTranponderListID()
        {
            return new Providers.Satellite.CTransponderListID(GetTunerType(), m_ListID);
        }
        public override AvailableFunctions GetAvailableFunctions()
	    {
            return AvailableFunctions.SubChannels | AvailableFunctions.SavePlaylist | AvailableFunctions.TsDemux|AvailableFunctions.UpdateAfterNewTransponderFiles;
	    }
        public override bool IsRequestEpgAliases() { return true; }
        public override EChannelPropertesDlgType GetChannelPropertiesDlgType() { return EChannelPropertesDlgType.InternetTV; }
        public override void ShowDialog(MyDialogOwner owner, DialogResultAction result_action)
        {
            PEMain.st.Dialogs.InternetTVOptionsDlg(owner, this, Providers.Devices.VirtualDevID.g_BaseInternetTVDeviceID.m_ID, result_action);
        }

        /// <summary>
        /// Ignores parent and forscan and always builds a request that forces ShowError and
        /// UpdateIfSame and asks for the channel list. GetTaskListForProviderUpdate, with its
        /// interval check and URL test, then decides whether a task is added; the method returns
        /// true either way.
        /// </summary>
        public override bool ScanOrUpdate(MyDialogOwner parent, List<Task> tasks, bool forscan)
        {

            string listID = ListID;
            Task.EForceMode fm = Task.EForceMode.ShowError | Task.EForceMode.UpdateIfSame;
            UpdateProviderRequestParams p = new UpdateProviderRequestParams(tasks, fm);
            p.bNeedChannelList = true;
            GetTaskListForProviderUpdate(p);
            return true;
        }

	    /// <summary>
	    /// Parses every channel type from the file. An empty result stops only the user-list
	    /// device, while other lists carry on. A disabled list is parsed but imports nothing. An
	    /// enabled list converts the channels, imports them without a dialog and adds a report if
	    /// one is needed.
	    /// </summary>
	    private void Import(PclFile file)
        {
            TaskManager._m.m_Log.WriteLine("Import ITV Channels - "+file.GetLongFileName());

            List<Providers.InternetTV.COnlineTvChannel> lst = Providers.InternetTV.ItvFormat.Load5(this.ListID, file, Providers.InternetTV.ItvFormat.EChannelTypeSelector.All);
            if (lst.Count == 0)
            {
                if (GetDeviceID().Compare(Providers.Devices.VirtualDevID.g_InternetTVUserDeviceID.m_ID) == 0)
                    return;
            }

            if (!this.Enabled)
                return;

            List<Channel> channels = Providers.InternetTV.ItvFormat.GetNormalChannels(lst);
            TaskManager._m.m_Log.WriteLine("Imported " + channels.Count.ToString());
            ImportChannelsParams p = new ImportChannelsParams(channels, this, EUpdateChannelsMode.UpdateWithoutDialog);
            ChannelList._m.ImportChannels(p, true);
            TaskReportManager._m.AddImportChannelsReportIfNeed(this.GetCaption(), p);
        }
    }
}
