using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Example
{
    /// <summary>
    /// The host's UI thread: the thread that runs the commands. Work posted from other threads
    /// (engine events, timers, the task manager) waits in a queue and runs between commands.
    /// </summary>
    public class UiThread
    {
        readonly BlockingCollection<Action> _Queue = new BlockingCollection<Action>();
        int _UiThreadID = -1;

        /// <summary>
        /// The calling thread becomes the UI thread.
        /// </summary>
        public void Attach()
        {
            _UiThreadID = Thread.CurrentThread.ManagedThreadId;
        }

        public bool IsUiThread
        {
            get { return Thread.CurrentThread.ManagedThreadId == _UiThreadID; }
        }

        /// <summary>
        /// Runs at once on the UI thread, else queues.
        /// </summary>
        public void Run(Action a)
        {
            if (IsUiThread)
                Safe(a);
            else
                _Queue.Add(a);
        }

        public void Post(Action a)
        {
            _Queue.Add(a);
        }

        /// <summary>
        /// Runs queued work until the queue stays empty for that long (0: only what is queued).
        /// </summary>
        public void Pump(int idleMs)
        {
            Action a;
            while (_Queue.TryTake(out a, idleMs))
                Safe(a);
        }

        /// <summary>
        /// Runs queued work for that long (timers and engines post work all the time).
        /// </summary>
        public void PumpFor(int ms)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(ms);
            Action a;
            TimeSpan left;
            while ((left = end - DateTime.UtcNow) > TimeSpan.Zero)
                if (_Queue.TryTake(out a, left))
                    Safe(a);
        }

        /// <summary>
        /// Runs queued work until the line reader hands in the next line.
        /// </summary>
        public string WaitLine(Func<string> tryGetLine)
        {
            while (true)
            {
                string l = tryGetLine();
                if (l != null)
                    return l;
                Action a;
                if (_Queue.TryTake(out a, 20))
                    Safe(a);
            }
        }

        static void Safe(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Console.WriteLine(Program.ErrorText(e));
            }
        }
    }
}
