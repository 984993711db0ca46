using System;
using System.Collections.Generic;
using BaseTypes;

namespace EPG.Data
{
    /// <summary>
    /// Guide events of one channel, kept sorted by start time; the list is its own comparer.
    /// </summary>
    public class EpgEventList : List<EpgEvent>, IComparer<EpgEvent>, IDisposable
    {
        public int Compare(EpgEvent x, EpgEvent y)
        {
            return x.UtcTime.CompareTo(y.UtcTime);
        }

        public void MySort()
        {
            Sort(this);
        }

        /// <summary>
        /// Index of the event running at utcTime (start &lt;= time &lt; end), -1 when no event
        /// covers it. The list must be sorted.
        /// </summary>
        public int FindEventForTime(DateTime utcTime)
        {
            int lo = 0;
            int hi = Count - 1;
            int found = -1;
            // Last event that starts at or before the time.
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                if (this[mid].UtcTime <= utcTime)
                {
                    found = mid;
                    lo = mid + 1;
                }
                else
                {
                    hi = mid - 1;
                }
            }
            if (found < 0)
                return -1;
            return this[found].UtcEndTime > utcTime ? found : -1;
        }

        public void Dispose()
        {
            foreach (EpgEvent ev in this)
            {
                if (ev != null)
                    ev.Dispose();
            }
            Clear();
        }
    }
}
