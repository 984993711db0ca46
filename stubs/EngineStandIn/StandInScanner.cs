// Stands in for the native playback engine: its channel scanner. The engine scans one
// transponder at a time and tells the end on its event thread through the scanner API's
// AfterScanTransponder event; the found channels are read back in the engine's text form. What a
// transponder holds comes from the air (StandInAir): a DVB frequency locks when channels are on
// it; an address locks when it is on the air, and outside a blind search any address locks and
// gives the one channel it names. The signal of a transponder is known as soon as it is tuned, its
// channels when its scan ends (TransponderMs). While the scanner exists, the engine state
// tells the signal of the transponder it tunes.
using System;
using System.Collections.Generic;
using BaseTypes;

namespace EngineStandIn
{
    public class StandInScanner
    {
        readonly StandInAir _Air;
        readonly StandInEvents _Events;

        public bool Created;
        public bool BlindSearchMode;
        public string ProviderParamsText = "";
        /// <summary>
        /// How many transponders were scanned since Create, and how many are running.
        /// </summary>
        public int TranspondersScanned;
        public bool Running;
        public bool Aborted;
        /// <summary>
        /// Records of the found channels in the engine's text form, in the order found; a
        /// "lock0"/"lock1" record tells the lock of the transponder scanned last.
        /// </summary>
        readonly List<string> _Records = new List<string>();
        readonly object _cs = new object();
        int _Generation;

        // the transponder tuned last: its frequency or address, and its signal
        string _Tuned;
        bool _Locked;
        int _Level, _Quality;
        DateTime _UtcLocked;

        /// <summary>
        /// The frequency (kHz) or address tuned last, or null.
        /// </summary>
        public string Tuned
        {
            get
            {
                lock (_cs)
                {
                    return _Tuned;
                }
            }
        }

        public StandInScanner(StandInAir air, StandInEvents events)
        {
            _Air = air;
            _Events = events;
        }

        public void Create(string providerParams, bool blind)
        {
            lock (_cs)
            {
                _Generation++;
                Created = true;
                BlindSearchMode = blind;
                ProviderParamsText = providerParams ?? "";
                _Records.Clear();
                TranspondersScanned = 0;
                Running = false;
                Aborted = false;
                _Tuned = null;
            }
        }

        public void Destroy()
        {
            lock (_cs)
            {
                _Generation++;
                Created = false;
                Running = false;
                _Records.Clear();
                _Tuned = null;
            }
        }

        public bool Abort()
        {
            lock (_cs)
            {
                _Generation++;
                Aborted = Running;
                Running = false;
                return true;
            }
        }

        public int FoundCount
        {
            get
            {
                lock (_cs)
                {
                    return FoundCountLocked();
                }
            }
        }

        int FoundCountLocked()
        {
            int n = 0;
            foreach (string r in _Records)
                if (!r.StartsWith("lock"))
                    n++;
            return n;
        }

        /// <summary>
        /// How long the scan of one transponder takes (waiting for the lock, reading the tables);
        /// its signal is told at once.
        /// </summary>
        public int TransponderMs = 400;

        /// <summary>
        /// Starts the scan of one transponder: its signal is known at once, its channels when its
        /// scan ends; done is called on the event thread then (with the lock of the
        /// signal), unless the scan was aborted or destroyed first.
        /// </summary>
        public bool ScanTransponder(string url, string chName, string groupName, int freq, int symbolrate, bool isVertPol,
            long dvbpack, long s2pack, Action<bool> done)
        {
            int gen;
            List<Channel> found = new List<Channel>();
            lock (_cs)
            {
                if (!Created)
                    return false;
                Running = true;
                gen = _Generation;
                _Tuned = string.IsNullOrEmpty(url) ? freq.ToString() : url;
                StandInAir.Stream air = null;
                if (string.IsNullOrEmpty(url))
                {
                    foreach (StandInAir.Stream s in _Air.OnFrequency(freq))
                    {
                        Channel ch = s.ToChannel();
                        ch.m_SymbolRate = symbolrate;
                        ch.m_IsVertPol = isVertPol;
                        ch.m_DvbModulationPack.Value = (uint)dvbpack;
                        ch.m_ID.m_TransponderID = (ulong)s.FrequencyKHz;
                        ch.m_ProviderName = groupName ?? "";
                        found.Add(ch);
                        if (air == null)
                            air = s;
                    }
                }
                else
                {
                    air = _Air.FindUrl(url);
                    if (air != null || !BlindSearchMode)
                    {
                        Channel ch = air != null ? air.ToChannel() : new Channel();
                        ch.m_TunerType = ETunerTypes.IPTV;
                        ch.m_Url = url;
                        if (string.IsNullOrEmpty(ch.m_Caption))
                            ch.m_Caption = string.IsNullOrEmpty(chName) ? url : chName;
                        ch.m_ProviderName = groupName ?? "";
                        found.Add(ch);
                    }
                }
                _Locked = found.Count > 0;
                _Level = air == null ? (_Locked ? 100 : 0) : air.Level;
                _Quality = air == null ? (_Locked ? 100 : -1) : air.Quality;
                _UtcLocked = DateTime.UtcNow;
            }
            Action end = () =>
            {
                bool locked;
                lock (_cs)
                {
                    if (gen != _Generation)
                        return;
                    locked = found.Count > 0;
                    _Records.Add(locked ? "lock1" : "lock0");
                    foreach (Channel ch in found)
                    {
                        if (!string.IsNullOrEmpty(url))
                            ch.m_ID.m_SID = (ushort)(FoundCountLocked() + 1);
                        _Records.Add(StandInChannelText.Write(ch));
                    }
                    TranspondersScanned++;
                    Running = false;
                }
                done(locked);
            };
            if (TransponderMs > 0)
                System.Threading.Tasks.Task.Delay(TransponderMs).ContinueWith(t => _Events.Post(end));
            else
                _Events.Post(end);
            return true;
        }

        /// <summary>
        /// The signal of the transponder tuned last in the engine state's form (dn: 7 locked, 2
        /// tuning; dt: bytes received; db: level; dq: quality, -1 none; dl: lock), or null while
        /// the scanner does not exist or has tuned nothing.
        /// </summary>
        public string SignalStateText()
        {
            lock (_cs)
            {
                if (!Created || _Tuned == null)
                    return null;
                if (!_Locked)
                    return string.Format("dn2,dt0,ds0,db{0},dq-1,dl0,dp0,dr0", _Level);
                long traffic = (long)(DateTime.UtcNow - _UtcLocked).TotalMilliseconds * 250;
                return string.Format("dn7,dt{0},ds0,db{1},dq{2},dl1,dp0,dr0", traffic, _Level, _Quality);
            }
        }

        /// <summary>
        /// The lock of the transponder scanned last, then the channel records from that index on,
        /// joined by the engine's "||||" record separator; null when nothing was scanned yet.
        /// </summary>
        public string GetChannels(int fromIndex)
        {
            lock (_cs)
            {
                List<string> v = new List<string>();
                string lastLock = null;
                int i = 0;
                foreach (string r in _Records)
                {
                    if (r.StartsWith("lock"))
                        lastLock = r;
                    else if (i++ >= fromIndex)
                        v.Add(r);
                }
                if (lastLock == null && v.Count == 0)
                    return null;
                if (lastLock != null)
                    v.Insert(0, lastLock);
                return string.Join("||||", v);
            }
        }
    }
}
