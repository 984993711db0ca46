// Stands in for the native playback engine: its channel scanner. The engine scans one
// transponder at a time on its own thread and tells the end through the scanner API's
// AfterScanTransponder event; the found channels are read back in the engine's text form.
// Without tuners the stand-in finds nothing on DVB transponders (no lock); an address
// (IPTV transponder) gives the one channel it names.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using BaseTypes;

namespace EngineStandIn
{
    public class StandInScanner
    {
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
                    int n = 0;
                    foreach (string r in _Records)
                        if (!r.StartsWith("lock"))
                            n++;
                    return n;
                }
            }
        }

        /// <summary>
        /// Starts the scan of one transponder; done is called on the engine's thread when it ends
        /// (with the lock of the signal), unless the scan was aborted or destroyed first.
        /// </summary>
        public bool ScanTransponder(string url, string chName, string groupName, int freq, int symbolrate, bool isVertPol,
            long dvbpack, long s2pack, Action<bool> done)
        {
            int gen;
            lock (_cs)
            {
                if (!Created)
                    return false;
                Running = true;
                gen = _Generation;
            }
            ThreadPool.QueueUserWorkItem(_ =>
            {
                Thread.Sleep(20);
                bool locked;
                lock (_cs)
                {
                    if (gen != _Generation)
                        return;
                    locked = !string.IsNullOrEmpty(url);
                    _Records.Add(locked ? "lock1" : "lock0");
                    if (locked)
                    {
                        Channel ch = new Channel();
                        ch.m_TunerType = ETunerTypes.IPTV;
                        ch.m_Url = url;
                        ch.m_Caption = string.IsNullOrEmpty(chName) ? url : chName;
                        ch.m_ProviderName = groupName ?? "";
                        ch.m_ID.m_SID = (ushort)(FoundCountLocked() + 1);
                        _Records.Add(UIC.Engines.ProgEngine.JniTextConvertor.JniFromChannel(ch));
                    }
                    TranspondersScanned++;
                    Running = false;
                }
                done(locked);
            });
            return true;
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
                // the reader takes a lock record only at the start of the text
                if (lastLock != null)
                    v.Insert(0, lastLock);
                return string.Join("||||", v);
            }
        }
    }
}
