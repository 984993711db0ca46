/*
 * Calls a procedure periodically from a System.Threading.Timer on pool threads, one call at a
 * time. A tick that arrives while a call is running is dropped. After Destroy, every entry point
 * returns early on the volatile flag.
 */
using System;
using System.Diagnostics;
using System.Threading;
using NoPCL;

namespace NoPCLImp
{
    /// <summary>
    /// Periodic System.Threading.Timer. A tick that comes while the previous call is still
    /// running is skipped, and an exception from the procedure does not end the process.
    /// </summary>
    public class TimerImp : NoPCL.Timer
    {
        SimpleEventHandler m_Proc;
        System.Threading.Timer m_Timer;
        int m_Busy = 0;
        volatile bool m_bDestroyed = false;

        public TimerImp(int intervalMs, SimpleEventHandler proc, int firstDelayMs)
        {
            m_Proc = proc;
            // A period below 1 ms becomes 1, because a period of 0 would fire the timer only once.
            // A negative first delay becomes 0, so the timer starts at once.
            m_Timer = new System.Threading.Timer(OnTick, null, Math.Max(firstDelayMs, 0), Math.Max(intervalMs, 1));
        }

        void OnTick(object state)
        {
            if (m_bDestroyed)
                return;
            // Only the tick that swaps m_Busy from 0 to 1 calls the procedure; the finally resets
            // it even after an exception.
            if (Interlocked.CompareExchange(ref m_Busy, 1, 0) != 0)
                return;
            try
            {
                if (!m_bDestroyed)
                    m_Proc();
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Timer procedure failed: " + ex);
            }
            finally
            {
                Interlocked.Exchange(ref m_Busy, 0);
            }
        }

        public void ChangeInterval(int intervalMs)
        {
            if (m_bDestroyed)
                return;
            intervalMs = Math.Max(intervalMs, 1);
            m_Timer.Change(intervalMs, intervalMs);
        }

        public void Destroy()
        {
            m_bDestroyed = true;
            m_Timer.Dispose();
        }
    }
}
