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
            // FILL: caller LeftMenuPages/ScanerPage.model.cs:478. Keep p and owner, take
            // p.m_TransponderList (or, when null, the transponder list of p.m_Provider: its tuner's
            // transponders, Providers.Satellite.TranspondersBase for DVB sources, the provider's
            // URL for a network source), set bBlindSearchMode for a BlindSearchIPTVProvider, clear
            // _Channels, _CurrentIndex = -1, _bStop = false, and tell the owner the count
            // (IScannerProcessorOwner_UpdateTranspondersCount).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Starts the scan: the owner prepares the engine's scanner, then the first transponder is
        /// scanned. False when it cannot start.
        /// </summary>
        public bool Start()
        {
            // FILL: caller ScanerPage.model.cs:485. With no transponders return false. Otherwise
            // _StartTime = now, _Owner.IScannerProcessorOwner_CreateEnvironment(Provider) and
            // AsyncScanTransponder() for the first one; true.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// The engine finished a transponder (EngineScannerApi.AfterScanTransponder; on the engine's
        /// thread): its channels are taken and the next transponder follows.
        /// </summary>
        public void OnAfterScanTransponder(bool signalLocked)
        {
            // FILL: handler of the engine scanner's AfterScanTransponder event (ScanerPage.model.cs
            // :482). Get the channels of the transponder (_Owner.IScannerProcessorOwner_
            // GetChannelsAfterScan(list, false, ref locked)), add them to _Channels (skipping
            // duplicates by m_ID), then _Owner.IScannerProcessorOwner_AfterScanTransponder(), which
            // calls AsyncScanTransponder() for the next one.
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Scans the next transponder (or finishes when none is left or the scan was stopped).
        /// </summary>
        public void AsyncScanTransponder()
        {
            // FILL: caller ScanerPage.model.cs:717 and Start. Move _CurrentIndex on; when stopped or
            // past the end call _Owner.IScannerProcessorOwner_AfterFinish(); else
            // _Owner.IScannerProcessorOwner_ScanTransponder(CurrentTransponderInfo) (for a blind
            // search _Owner.IScannerProcessorOwner_BlindScan first; when it returns false the step is
            // scanned normally).
            throw new System.NotImplementedException("FILL");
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
            // FILL: caller ScanerPage.model.cs:653 at the end of the scan. For each found channel
            // that the channel storage has (ChList.ChannelList._m.FindChannel(ch.m_ID)), copy the
            // scanned tuning data into the stored one (keeping the user's caption, number and
            // favourites) and save it (TryQuickChannelSave).
            throw new System.NotImplementedException("FILL");
        }

        /// <summary>
        /// Puts the found channels into the lists of the source: into tree (null: the source's own
        /// tree), replacing the channels of the scanned transponders when replace is set.
        /// </summary>
        public void ApplayScannerResult(ChList.ChannelTree tree, bool replace)
        {
            // FILL: callers ScanerPage.model.cs:342,405 (OK of the report; tree null, replace true).
            // Build a ChList.ImportChannelsParams with _Channels and the scanned source's scan
            // points (Provider's ShortProviderID / device ID) and import it with
            // ChList.ChannelList._m.ImportChannels(params, true), which saves the storage and trees.
            throw new System.NotImplementedException("FILL");
        }
    }
}
