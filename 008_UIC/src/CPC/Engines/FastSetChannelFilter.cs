using System.Threading;

namespace CPC.Engines
{
    /// <summary>
    /// Channel up/down: while the keys come fast only the last channel is played; it plays once
    /// no other request came for DelayMS.
    /// </summary>
    public class FastSetChannelFilter
    {
        public static FastSetChannelFilter _m = new FastSetChannelFilter();

        public static int DelayMS = 400;

        readonly object _Lock = new object();
        Timer _Timer = null;
        SetChannelParams _Pending = null;

        public void SetCurrentChannel(SetChannelParams p)
        {
            lock (_Lock)
            {
                _Pending = p;
                if (_Timer == null)
                    _Timer = new Timer(OnTimer, null, DelayMS, Timeout.Infinite);
                else
                    _Timer.Change(DelayMS, Timeout.Infinite);
            }
        }

        void OnTimer(object state)
        {
            SetChannelParams p;
            lock (_Lock)
            {
                p = _Pending;
                _Pending = null;
            }
            if (p == null)
                return;
            CpcApi.Owner.Threads_UIRun(() => Main.SetCurrentChannel(p));
        }
    }
}
