using System;
using NoPCL;

namespace NoPCLImp
{
    /// <summary>
    /// A System.Threading.Thread that can be started again: each start after the previous run
    /// has finished runs the procedure on a new thread.
    /// </summary>
    public class ThreadImp : NoPCL.Thread
    {
        SimpleEventHandler m_Proc;
        string m_Name;
        bool m_bIsBackground;
        System.Threading.Thread m_Thread = null;

        public ThreadImp(SimpleEventHandler proc, string name, bool isBackground)
        {
            m_Proc = proc;
            m_Name = name;
            m_bIsBackground = isBackground;
        }

        public bool IsAlive
        {
            get
            {
                System.Threading.Thread t = m_Thread;
                return t != null && t.IsAlive;
            }
        }

        /// <summary>
        /// Does nothing while the thread is running.
        /// </summary>
        public void Start()
        {
            lock (this)
            {
                if (IsAlive)
                    return;
                System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(m_Proc));
                t.Name = m_Name;
                t.IsBackground = m_bIsBackground;
                t.Start();
                m_Thread = t;
            }
        }

        public bool WaitForFinish(TimeSpan timeout)
        {
            System.Threading.Thread t = m_Thread;
            if (t == null)
                return true;
            if (t == System.Threading.Thread.CurrentThread)
                return false;
            if ((t.ThreadState & System.Threading.ThreadState.Unstarted) != 0)
                return true;
            return t.Join(timeout);
        }
    }
}
