// Stands in for the native playback engine: its event thread. The engine tells the program
// what happened (tuner state, media properties, record state, scan ends) from one thread of
// its own, in the order it happened.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace EngineStandIn
{
    public class StandInEvents
    {
        readonly BlockingCollection<Action> _Queue = new BlockingCollection<Action>();
        readonly Action<string> _OnError;
        int _Pending;

        public StandInEvents(Action<string> onError)
        {
            _OnError = onError;
            Thread t = new Thread(Run);
            t.IsBackground = true;
            t.Name = "engine events";
            t.Start();
        }

        public void Post(Action a)
        {
            Interlocked.Increment(ref _Pending);
            _Queue.Add(a);
        }

        void Run()
        {
            foreach (Action a in _Queue.GetConsumingEnumerable())
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    _OnError("event error " + e.Message);
                }
                Interlocked.Decrement(ref _Pending);
            }
        }

        /// <summary>
        /// Waits (at most timeoutMs) until every event posted so far was delivered.
        /// </summary>
        public bool Flush(int timeoutMs)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (Volatile.Read(ref _Pending) > 0)
            {
                if (DateTime.UtcNow > end)
                    return false;
                Thread.Sleep(5);
            }
            return true;
        }
    }
}
