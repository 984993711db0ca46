using System;

namespace BaseTypes
{
    /// <summary>
    /// Runs a delegate on the thread that owns the channel list and waits for it.
    /// </summary>
    public interface ISyncController
    {
        void SyncController_Invoke(Delegate method, params object[] args);
    }
}
