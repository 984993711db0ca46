using System;
using System.Collections.Generic;

namespace ExchangeHub
{
    /// <summary>
    /// A request to the providers for update tasks; they add their tasks to Result.
    /// </summary>
    public class UpdateProviderRequestParams
    {
        public enum EIntervalMode
        {
            /// <summary>
            /// Started by the user; due times are still checked and written.
            /// </summary>
            Manual,
            /// <summary>
            /// Periodic check of the task manager timer.
            /// </summary>
            ByTimer,
            /// <summary>
            /// Everything counts as due (settings were changed).
            /// </summary>
            FromSettings,
            /// <summary>
            /// Only lists what would be updated; due times are not written.
            /// </summary>
            ForList,
            /// <summary>
            /// The force mode alone decides.
            /// </summary>
            ByForceMode
        }

        private List<Task> m_Result;
        private Task.EForceMode m_ForceMode;
        private DateTime m_UtcNow = DateTime.UtcNow;

        public bool bNeedChannelList = false;
        public bool bNeedEpg = false;
        /// <summary>
        /// A request made without a mode (a user's update of one provider) counts everything as due.
        /// </summary>
        public EIntervalMode IntervalMode = EIntervalMode.FromSettings;

        public UpdateProviderRequestParams(List<Task> result, Task.EForceMode forceMode)
        {
            m_Result = result ?? new List<Task>();
            m_ForceMode = forceMode;
        }

        public UpdateProviderRequestParams(Task.EForceMode forceMode)
            : this(null, forceMode)
        {
        }

        public List<Task> Result => m_Result;
        public Task.EForceMode ForceMode => m_ForceMode;
        /// <summary>
        /// Time of the request, the same for every provider asked.
        /// </summary>
        public DateTime UtcNow => m_UtcNow;
    }
}
