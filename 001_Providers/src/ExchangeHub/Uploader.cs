namespace ExchangeHub
{
    /// <summary>
    /// Background uploads (reports sent to a server). Stop is called at shutdown; a running upload
    /// checks IsStopped between its steps and ends.
    /// </summary>
    public class Uploader
    {
        private static volatile bool g_bStopped = false;

        public static bool IsStopped => g_bStopped;

        public static void Stop()
        {
            g_bStopped = true;
        }
    }
}
