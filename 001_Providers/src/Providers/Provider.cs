/*
 * Defines the base for a channel source bound to one device, with overridable hooks that mostly
 * return neutral defaults. The constructor copies the device ID and tuner type into
 * ProviderParams, and the virtual GetDeviceID and GetTunerType read them back from there. Identity
 * helpers, EPG channel IDs and the stored last-update-time lookups all go through those virtual
 * getters, so a subclass override changes all of them together. CheckUpdateInterval decides
 * whether an update is due and records the time in the task manager settings, and GetArchiveBounds
 * turns a channel's archive length into a UTC window.
 */
using BaseTypes;
using ChannelsTreeFormat = BaseTypes.ChannelsTreeFormat;
using EPG.Data;
using ExchangeHub;
using Providers.OTTBase;
using Providers.Satellite;
using ProvidersEngine;
using System;
using System.Collections.Generic;

namespace Providers
{
    public abstract class Provider : MenuTree.IItemTag
    {
        /// <summary>
        /// Tree node that owns this provider; ProviderType.UpdateProviderParamsFromTree replaces it
        /// through SetProviderType when the tree is rebuilt.
        /// </summary>
        private ProviderType m_ProviderType;

        private BaseEngine.ProviderParams m_ProviderParams = new BaseEngine.ProviderParams();
        public BaseEngine.ProviderParams ProviderParams => m_ProviderParams;

        public Provider(DeviceIDWT devID, ProviderType pt)
        {
            // ProviderParams is the single store of device identity for this class; GetDeviceID
            // and GetTunerType return these copies.
            m_ProviderParams.m_DeviceID = devID.m_ID;
            m_ProviderParams.m_TunerType = devID.m_TunerType;
            this.m_ProviderType = pt;
        }

        public abstract AvailableFunctions GetAvailableFunctions();

        internal void SetProviderType(ProviderType pt)
        {
            this.m_ProviderType = pt;
        }

        /// <summary>
        /// True when no other tuner of the tree shares this provider's network base.
        /// </summary>
        public bool IsOnlyOneProviderTypeWithSameNetBase()
        {
            int n = 0;
            // Counts every listed provider type sharing the network base, including this
            // provider's own entry if present, so a count of one means only itself.
            foreach (ProviderType pt in TvSourcesManager._m.GetProvidersForDeviceOptions())
            {
                if (pt.GetDeviceID().IsSameNetBase(GetDeviceID()))
                    n++;
            }
            return n <= 1;
        }

        public virtual ProviderType GetProviderType()
        {
            return this.m_ProviderType;
        }

        public virtual bool IsDialogPressent()
        {
            return true;
        }

        public virtual void ShowDialog(MyDialogOwner owner, DialogResultAction result_action)
        {

        }

        public virtual string GetCaption()
        {
            // Caption comes from the owning tree node's device info, and is null when no info has
            // been assigned.
            var DeviceInfo = GetProviderType().DeviceInfo;
            return (DeviceInfo != null) ? DeviceInfo.Name : null;
        }

        public virtual string GetToolTip()
        {
            return "";
        }

        public virtual void SetBaseUrl(string url)
        {

        }

        internal virtual void Save(ProvidersConfigFile ini, string key)
        {
        }

        internal virtual void Load(ProvidersConfigFile ini, string key)
        {
        }

        public virtual void UpdateProviderParamsFromTree()
        {
        }

        public virtual bool IsRequestOnlyOptionsDialogForSetup()
        {
            return true;
        }

        public virtual bool IsQuickUpdate()
        {
            return true;
        }

        public virtual bool IsDymanicEpgRequest()
        {
            return false;
        }

        public virtual bool IsRequestSetup()
        {
            return false;
        }

        public virtual void StartupInitSettingsAndUpdateProvidersIfNeed(List<Provider> UpdatedProviders)
        {
        }

        public virtual bool IsRequestEpgAliases()
        {
            return false;
        }

        public virtual EChannelPropertesDlgType GetChannelPropertiesDlgType()
        {
            return EChannelPropertesDlgType.DvbChannel;
        }

        public virtual string GetUpdateLinkState()
        {
            return "";
        }

        public virtual void SetDefaultChannelTreeParams(ChannelsTreeFormat.TreeParams p)
        {
            p.m_bIsPossibleChannelsInRootInGroupMode = true;
            p.m_GroupType = ChannelsTreeFormat.EGroupType.Provider;
            p.m_SortType = ChannelsTreeFormat.ESortType.ByPosition;
            p.m_ChannelNumberMode = ChannelsTreeFormat.EChannelNumberMode.ByPosition;
        }

        public virtual CTransponderListID GetTranponderListID()
        {
            return null;
        }

        public DeviceIDWT GetDeviceIDWT()
        {
            // Built from the virtual getters rather than ProviderParams, so subclass overrides of
            // the device ID or tuner type are reflected here.
            return new DeviceIDWT { m_ID = GetDeviceID(), m_TunerType = GetTunerType() };
        }

        public virtual DeviceID GetDeviceID()
        {
            return m_ProviderParams.m_DeviceID;
        }

        public virtual ETunerTypes GetTunerType()
        {
            return m_ProviderParams.m_TunerType;
        }


        public virtual bool UpdateDynamicUrlBeforeOpenChannel(GetUrlBaseParams prms, IGetUrlBaseCommandResult resultApi, bool forceNewSession)
        {
            return false;
        }
        public virtual void UpdateDynamicUrlBeforeSetTransponder(TransponderInfo trInfo)
        {
        }

        /// <summary>
        /// Ability to update provider ID inside it's own object and for network providers 
        /// 
        /// REQUIRED parameter! **MUST** be defined in internal function!!!
        ///  1. id.m_DevID = GetDeviceID(); - in the end of the internal function
        ///  2. OR in any place of internal functions chain for this provider base type
        /// </summary>
        public virtual void UpdateEpgChannelID(ref ChannelID id, ref object tag)
        {
            id.m_DevID = GetDeviceID();
        }

        public virtual void OnExit()
        {
        }

        public virtual ShortProviderID GetShortProviderID()
        {
            return new ShortProviderID { m_DeviceID = GetDeviceID(), m_TunerType = GetTunerType() };
        }

        public virtual string GetPackIDForUpdateFilesFromMySite()
        {
            return null;
        }

        public virtual IAutoUpdateInterface GetAutoUpdateInterface()
        {
            return null;
        }

        public virtual bool ScanOrUpdate(MyDialogOwner parent, List<Task> tasks, bool forscan)
        {
            return false;
        }

        protected virtual int GetUpdateIntervalInMinutes()
        {
            // Default interval is TaskManager.DefaultUpdateInterval truncated to whole minutes; an
            // override returning zero or less turns off the elapsed-time test in
            // CheckUpdateInterval.
            return (int)TaskManager.DefaultUpdateInterval.TotalMinutes;
        }

        public virtual bool CheckUpdateInterval(UpdateProviderRequestParams p, string subid)
        {
            // FromSettings and ForList count as due at once; every other mode is due only when the
            // interval has passed since the last update stored for this device and subid.
            var bCheckLastUpdateTime = p.IntervalMode == UpdateProviderRequestParams.EIntervalMode.FromSettings || p.IntervalMode == UpdateProviderRequestParams.EIntervalMode.ForList;

            if (!bCheckLastUpdateTime)
            {
                var interval = GetUpdateIntervalInMinutes();
                if (interval > 0)
                {
                    var lastUtc = TaskManager._m.Settings.GetProviderLastUpdateTimeUtc(GetDeviceID(), subid);
                    // For example, with a 60-minute interval and a last update at 10:00, a call at
                    // 11:00 is due while one at 10:59 is not.
                    bCheckLastUpdateTime = (p.UtcNow - lastUtc >= TimeSpan.FromMinutes(interval));
                }
            }

            // Stamping UtcNow here makes the next interval-based call wait a full interval from
            // this moment.
            if (bCheckLastUpdateTime && p.IntervalMode != UpdateProviderRequestParams.EIntervalMode.ForList)
            {
                // Not update time in ForList mode
                TaskManager._m.Settings.SetProviderLastUpdateTimeUtc(GetDeviceID(), subid, p.UtcNow);
            }

            return bCheckLastUpdateTime;
        }

        public virtual void GetTaskListForProviderUpdate(UpdateProviderRequestParams p)
        {
        }

        public virtual bool DynamicRequestEpg(Channel ch)
        {
            return false;
        }

        public virtual ELogoSourceOfProvider GetLogoSourceOfProvider()
        {
            return ELogoSourceOfProvider.None;
        }


        public virtual bool GetArchiveBounds(Channel ch, EpgChannel epgChannel, ref DateTime utcBegin, ref DateTime utcEnd)
        {
            // A null channel or a zero or negative archive length returns false and leaves both
            // ref arguments unchanged.
            if (ch == null) return false;

            var archTime = ch.ArchiveRecordTime;
            if (archTime <= TimeSpan.Zero) return false;

            // The archive window always ends at the current UTC time.
            utcEnd = DateTime.UtcNow;

            // Capped at one year: an archive length of 400 days yields a begin time 365 days
            // before now.
            if (archTime > TimeSpan.FromDays(365)) { archTime = TimeSpan.FromDays(365); }

            utcBegin = utcEnd - archTime;
            return true;
        }
    }
}
