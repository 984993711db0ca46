namespace ExchangeHub
{
    /// <summary>
    /// Options for TaskManager.Start.
    /// </summary>
    public class TaskManagerStartParams
    {
        /// <summary>
        /// Look for a new program version on the site.
        /// </summary>
        public bool EnableVersionCheck = true;
        /// <summary>
        /// The first timer tick updates everything (manual mode) instead of only what is due.
        /// </summary>
        public bool IsForceStartUpdateAll = false;
        /// <summary>
        /// Guides are requested together with the channel lists.
        /// </summary>
        public bool IsNeedUpdateEpgOnSecondStep = true;
    }
}
