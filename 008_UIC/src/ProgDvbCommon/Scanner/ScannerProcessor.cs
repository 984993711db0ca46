using System;
using System.Collections.Generic;
using BaseTypes;

namespace ProgDvbCommon.Scanner
{
    /// <summary>
    /// Runs a channel scan: the transponders of the source one after the other through the
    /// owner (the scanner page and the engine's scanner), the channels found, and at the end
    /// the channels put into the source's list.
    /// </summary>
    public class ScannerProcessor
    {
        protected IScannerProcessorOwner _Owner = null;
        protected ScannerParams _Params = null;
        protected List<TransponderInfo> _Transponders = new List<TransponderInfo>();
        protected List<Channel> _Channels = new List<Channel>();
        protected int _CurrentIndex = -1;
        protected volatile bool _bStop = false;
        protected DateTime _StartTime = DateTime.MinValue;

        /// <summary>
        /// The blind search of an IPTV range (multicast addresses instead of a transponder list).
        /// </summary>
        public bool bBlindSearchMode = false;

        public Providers.Provider Provider
        {
            get { return _Params == null ? null : _Params.m_Provider; }
        }

        public int ChannelsCount
        {
            get { lock (_Channels) { return _Channels.Count; } }
        }

        public Channel GetChannel(int index)
        {
            lock (_Channels)
            {
                return (index >= 0 && index < _Channels.Count) ? _Channels[index] : null;
            }
        }

        /// <summary>
        /// How many transponders are still to be scanned (0 when done).
        /// </summary>
        public int CurrentTransponderCount
        {
            get { return _bStop ? 0 : Math.Max(0, _Transponders.Count - Math.Max(0, _CurrentIndex)); }
        }

        public int CurrentTransponderIndex
        {
            get { return _CurrentIndex; }
        }

        public TransponderInfo CurrentTransponderInfo
        {
            get { return (_CurrentIndex >= 0 && _CurrentIndex < _Transponders.Count) ? _Transponders[_CurrentIndex] : null; }
        }

        /// <summary>
        /// A new scan of params for owner: the transponder list is taken and the counters reset.
        /// </summary>
        public void OnNewScan(ScannerParams p, IScannerProcessorOwner owner)
        {
            _Params = p;
            _Owner = owner;
            Providers.Provider prov = p == null ? null : p.m_Provider;
            if (p != null && p.m_TransponderList != null)
                _Transponders = new List<TransponderInfo>(p.m_TransponderList);
            else
                _Transponders = GetTranspondersOfProvider(prov);
            bBlindSearchMode = prov is Providers.BlindSearchIPTVProvider;
            lock (_Channels)
            {
                _Channels.Clear();
            }
            _CurrentIndex = -1;
            _bStop = false;
            _StartTime = DateTime.MinValue;
            if (_Owner != null)
                _Owner.IScannerProcessorOwner_UpdateTranspondersCount(_Transponders.Count);
        }

        /// <summary>
        /// Starts the scan: the owner prepares the engine's scanner, then the first transponder is
        /// scanned. False when it cannot start.
        /// </summary>
        public bool Start()
        {
            if (_Owner == null || _Transponders.Count == 0)
                return false;
            _StartTime = DateTime.Now;
            _Owner.IScannerProcessorOwner_CreateEnvironment(Provider);
            AsyncScanTransponder();
            return true;
        }

        /// <summary>
        /// The engine finished a transponder (EngineScannerApi.AfterScanTransponder; on the engine's
        /// thread): its channels are taken and the next transponder follows.
        /// </summary>
        public void OnAfterScanTransponder(bool signalLocked)
        {
            if (_Owner == null || _bStop)
                return;
            List<Channel> list = new List<Channel>();
            bool locked = signalLocked;
            if (_Owner.IScannerProcessorOwner_GetChannelsAfterScan(list, false, ref locked))
            {
                lock (_Channels)
                {
                    foreach (Channel ch in list)
                    {
                        if (ch == null)
                            continue;
                        SetSourceOfChannel(ch);
                        if (_Channels.FindIndex(x => x.m_ID.CompareIDstrict(ch.m_ID) == 0) < 0)
                            _Channels.Add(ch);
                    }
                }
            }
            // A transponder without signal and without channels is passed over.
            if (!locked && list.Count == 0)
                _Owner.IScannerProcessorOwner_UpdateAfterSkipTransponder();
            _Owner.IScannerProcessorOwner_AfterScanTransponder();
        }

        /// <summary>
        /// Scans the next transponder (or finishes when none is left or the scan was stopped).
        /// </summary>
        public void AsyncScanTransponder()
        {
            // A stopped scan was finished by the one who stopped it.
            if (_bStop || _Owner == null)
                return;
            if (_CurrentIndex < _Transponders.Count)
                _CurrentIndex++;
            if (_CurrentIndex >= _Transponders.Count)
            {
                _Owner.IScannerProcessorOwner_AfterFinish();
                return;
            }
            TransponderInfo tr = _Transponders[_CurrentIndex];
            if (bBlindSearchMode && Provider != null)
            {
                BaseEngine.BlindScannerStepParams bp = new BaseEngine.BlindScannerStepParams();
                bp.m_DiseqTreeItem = Provider.ProviderParams;
                bp.m_Frequency = tr.m_Frequency;
                bp.m_IsVerticalPolarisation = tr.m_IsVertPol;
                bp.m_MinSymbolRate = tr.m_SymbolRate;
                if (_Owner.IScannerProcessorOwner_BlindScan(bp))
                    return;
            }
            _Owner.IScannerProcessorOwner_ScanTransponder(tr);
        }

        public void SetStopFlag()
        {
            _bStop = true;
        }

        /// <summary>
        /// Elapsed time since Start and, from the mean time per transponder, the time still
        /// needed (Zero when not known yet).
        /// </summary>
        public void GetLeftAndElapsedTime(out TimeSpan left, out TimeSpan elapsed)
        {
            if (_StartTime == DateTime.MinValue)
            {
                left = TimeSpan.Zero;
                elapsed = TimeSpan.Zero;
                return;
            }
            elapsed = DateTime.Now - _StartTime;
            int done = Math.Max(0, _CurrentIndex);
            int rest = CurrentTransponderCount;
            if (done == 0 || rest == 0)
                left = TimeSpan.Zero;
            else
                left = TimeSpan.FromTicks(elapsed.Ticks / done * rest);
        }

        /// <summary>
        /// Updates the found channels that are already in the lists (PIDs and streams may have
        /// changed).
        /// </summary>
        public void UpdateChannelsAfterScanner()
        {
            List<Channel> found;
            lock (_Channels)
            {
                found = new List<Channel>(_Channels);
            }
            foreach (Channel ch in found)
            {
                Channel stored = ChList.ChannelList._m.FindChannel(ch.m_ID);
                if (stored == null || stored == ch)
                    continue;
                if (!CopyScannedData(stored, ch))
                    continue;
                if (!ChList.ChannelList._m.TryQuickChannelSave(stored, stored.m_ID, false))
                    break;
            }
        }

        /// <summary>
        /// Puts the found channels into the lists of the source: into tree (null: the source's own
        /// tree), replacing the channels of the scanned transponders when replace is set.
        /// </summary>
        public void ApplayScannerResult(ChList.ChannelTree tree, bool replace)
        {
            Providers.Provider prov = Provider;
            if (prov == null)
                return;
            List<Channel> list;
            lock (_Channels)
            {
                list = new List<Channel>(_Channels);
            }
            // The source's channels on transponders this scan did not reach stay (an address, a
            // list's or the blind search's, stands for all of them).
            ChList.Storage.DevChannelsGroup g = replace ? ChList.ChannelList._m.GetDevGroup(prov.GetDeviceID().All) : null;
            if (g != null)
            {
                List<TransponderInfo> reached = _Transponders.GetRange(0, Math.Min(_CurrentIndex + 1, _Transponders.Count));
                lock (g)
                    list.InsertRange(0, g.Channels.FindAll(ch => !reached.Exists(tr => !string.IsNullOrEmpty(tr.m_Url)
                        || tr.m_Frequency == ch.m_Frequency && tr.m_IsVertPol == ch.m_IsVertPol)));
            }
            ChList.ImportChannelsParams p = new ChList.ImportChannelsParams(list, prov,
                replace ? ChList.EUpdateChannelsMode.UpdateWithoutDialog : ChList.EUpdateChannelsMode.Add);
            // A chosen tree takes the channels of the scanned source from now on.
            if (tree != null && tree.m_Parameters != null)
            {
                List<ShortProviderID> points = new List<ShortProviderID>();
                if (tree.m_Parameters.m_ShortProviderIDs != null)
                    points.AddRange(tree.m_Parameters.m_ShortProviderIDs);
                foreach (ShortProviderID sp in p.m_ScanPoints)
                {
                    if (!tree.IsScanPointPressent(sp))
                        points.Add(sp);
                }
                tree.SetScanPoints(points);
            }
            ChList.ChannelList._m.ImportChannels(p, true);
        }
            /// <summary>
        /// The transponders of a source: its transponder list (DVB lists, or the local copy of a
        /// network list), or else the list URL of a network source as one step.
        /// </summary>
        static List<TransponderInfo> GetTranspondersOfProvider(Providers.Provider prov)
        {
            List<TransponderInfo> list = new List<TransponderInfo>();
            if (prov == null)
                return list;
            Providers.Satellite.CTransponderListID id = prov.GetTranponderListID();
            if (id != null && !id.IsEmpty())
            {
                Providers.Satellite.TranspondersBase.LoadTranspondersListParams lp = new Providers.Satellite.TranspondersBase.LoadTranspondersListParams(id, prov.GetDeviceID(), false);
                new Providers.Satellite.TranspondersBase.TransponderList().LoadTranspondersList(lp);
                list.AddRange(lp.m_ResultList);
            }
            Providers.CustomListProvider cl = prov as Providers.CustomListProvider;
            if (list.Count == 0 && cl != null && !string.IsNullOrEmpty(cl.GetChannelListM3uUrl()))
            {
                TransponderInfo tr = new TransponderInfo();
                tr.m_Url = cl.GetChannelListM3uUrl();
                tr.m_ChName = prov.GetCaption() ?? "";
                list.Add(tr);
            }
            return list;
        }

        /// <summary>
        /// A channel of the scanned source gets the source's device, tuner type and satellite
        /// position where the engine left them empty.
        /// </summary>
        void SetSourceOfChannel(Channel ch)
        {
            Providers.Provider prov = Provider;
            if (prov == null)
                return;
            if (ch.m_ID.m_DevID.IsEmpty())
                ch.m_ID.m_DevID = prov.GetDeviceID();
            if (ch.m_TunerType == ETunerTypes.UNKNOW)
                ch.m_TunerType = prov.GetTunerType();
            if (ch.m_TunerType == ETunerTypes.Satellite && ch.m_ID.Position == 0)
            {
                ShortProviderID sp = prov.GetShortProviderID();
                ch.m_ID.m_TransponderID = (ch.m_ID.m_TransponderID & 0x000000FFFFFFFFFFUL) | ((ulong)sp.m_Position << 48) | ((ulong)sp.m_Lnb << 40);
            }
        }

        /// <summary>
        /// Copies what a scan gives (tuning data, PIDs, streams) into a stored channel; the user's
        /// caption, number, favourites and own URL stay. True when anything changed.
        /// </summary>
        static bool CopyScannedData(Channel stored, Channel ch)
        {
            string before = ChList.Helpers.XmlConvertor.GetAsXmlString(stored);
            stored.m_Frequency = ch.m_Frequency;
            stored.m_SymbolRate = ch.m_SymbolRate;
            stored.m_IsVertPol = ch.m_IsVertPol;
            stored.m_DvbModulationPack = ch.m_DvbModulationPack;
            stored.m_S2Ext = ch.m_S2Ext;
            stored.m_TID = ch.m_TID;
            stored.m_NID = ch.m_NID;
            stored.m_PMT_PID = ch.m_PMT_PID;
            stored.m_PCR_PID = ch.m_PCR_PID;
            stored.m_ECM_PID = ch.m_ECM_PID;
            stored.m_VideoPID = ch.m_VideoPID;
            stored.m_VideoFormat = ch.m_VideoFormat;
            if (ch.m_LngStreams != null)
                stored.m_LngStreams = ch.m_LngStreams;
            if (!stored.IsUserChangedFlag(EUserChangedFlags.Url) && !string.IsNullOrEmpty(ch.m_Url))
                stored.m_Url = ch.m_Url;
            return before != ChList.Helpers.XmlConvertor.GetAsXmlString(stored);
        }
    }
}
