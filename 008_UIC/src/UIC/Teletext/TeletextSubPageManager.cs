/*
 * Tracks the current teletext page and subpage, with one presence flag per subpage number of that
 * page. Flags come from the teletext API when another page is selected, and from SubPageUpdate as
 * received pages are reported. They drive cyclic subpage stepping. Page stepping instead asks the
 * API for a fresh page presence array on every call. Callers detect a rejected page change by
 * comparing GetPageValue with the page they asked for.
 */
using System.Collections.Generic;
using UIC.UIManager;
using UIC.UIElemetModels;
using System;

namespace UIC.Teletext
{
    class TeletextSubPageManager
    {
        const int MAX_SUB_PAGE = 100;
        const int MAX_PAGE = 999;
        const int MIN_PAGE = 100;

        BaseEngine.TeletextApi _API;
        /// <summary>
        /// Indexed by subpage number. SubPageUpdate only sets, and GetNextSubPage only reads,
        /// indexes below MAX_SUB_PAGE.
        /// </summary>
        bool[] m_PressentArray = new bool[MAX_SUB_PAGE + 2];

        /// <summary>
        /// -1 means no page has been selected yet.
        /// </summary>
        int m_CurrentPage = -1;
        int m_CurrentSubPage = 0;
        public int GetValue()
        {
            return m_CurrentSubPage;
        }

        public int GetPageValue()
        {
            return m_CurrentPage;
        }

        public void Init(BaseEngine.TeletextApi api)
        {
            _API = api;
            UpdatePage();
        }

        /// <summary>
        /// A change to another page is accepted only when its presence flags can be read and at
        /// least one is set. Otherwise the method returns with page, subpage and flags unchanged.
        /// Reselecting the current page skips that check and just updates the subpage.
        /// </summary>
        public void SetPage(int v, int subpage)
        {
            if (v != m_CurrentPage)
            {
                bool[] arr = (bool[])m_PressentArray.Clone();
                if (_API != null)
                {
                    // Fills a copy of the present array for the new page; with no API the previous
                    // page's flags are reused.
                    if (!_API.GetPresentSubPageArray(v, arr))
                        return;
                }

                bool subPageAvaliable = false;
                for (int i = 0; i < arr.Length; i++)
                {
                    if (arr[i])
                    {
                        subPageAvaliable = true;
                        break;
                    }
                }

                // No subpages available for this page, do not update
                if (!subPageAvaliable)
                    return;
                m_PressentArray = arr;
            }

            bool bNeedUpdate = m_CurrentPage == v || m_CurrentSubPage == subpage;

            m_CurrentPage = v;
            m_CurrentSubPage = subpage;

            if (bNeedUpdate)
                UpdatePage();
        }

        /// <summary>
        /// Only the flags are cleared; the current page and subpage numbers are kept.
        /// </summary>
        public void ResetAfterChangeChannel()
        {
            // Clear present states
            for (int i = 0; i < m_PressentArray.Length; i++)
            {
                m_PressentArray[i] = false;
            }

            UpdatePage();
        }

        void UpdatePage()
        {
        }


        /// <summary>
        /// pages and subpages are parallel lists. Entries for other pages are ignored, as are
        /// subpage numbers of MAX_SUB_PAGE or more. bNeedUpdate becomes true only when a flag flips
        /// from false to true.
        /// </summary>
        public void SubPageUpdate(List<int> pages, List<int> subpages)
        {
            bool bNeedUpdate = false;
            for (int i = 0; i < pages.Count; i++)
            {
                if (pages[i] == m_CurrentPage)
                {
                    int subpage = subpages[i];

                    if (subpage < MAX_SUB_PAGE)
                    {
                        bNeedUpdate = bNeedUpdate || !m_PressentArray[subpage];
                        m_PressentArray[subpage] = true;
                    }
                }
            }

            if (bNeedUpdate)
            {
                UpdatePage();
            }
        }

        /// <summary>
        /// No range check is made; subpage must lie within the flag array.
        /// </summary>
        public bool IsEnabled(int subpage)
        {
            return m_PressentArray[subpage];
        }

        /// <summary>
        /// Steps from current in direction, wrapping modulo MAX_SUB_PAGE, and returns the first
        /// present subpage. From 99 going up the next candidate is (100 + 100) % 100 = 0; from 0
        /// going down it is 99. If no flag is set, the current subpage is returned.
        /// </summary>
        public int GetNextSubPage(int direction, int current)
        {
            for (int i = 0; i <= MAX_SUB_PAGE; i++)
            {
                current += direction;

                int newcurrent = (MAX_SUB_PAGE + current) % MAX_SUB_PAGE;

                if (newcurrent >= 0 && m_PressentArray[newcurrent])
                {
                    return newcurrent;
                }
            }

            return GetValue();
        }

        /// <summary>
        /// Pages are shifted to start at 0 and wrapped modulo MAX_PAGE - MIN_PAGE = 899. From page
        /// 998 going up, current becomes 899 and the candidate is (899 + 899) % 899 + 100 = 100.
        /// From 100 going down it is (-1 + 899) % 899 + 100 = 998. Without an API the array stays
        /// all false, so the current page is returned, as it is when the API call fails.
        /// </summary>
        public int GetNextPage(int direction)
        {
            int current = m_CurrentPage - MIN_PAGE;
            bool[] Array = new bool[MAX_PAGE + 1];
            if (_API != null)
            {
                if (!_API.GetPresentPageArray(Array))
                    return m_CurrentPage;
            }

            int offs = MAX_PAGE - MIN_PAGE;

            for (int i = 0; i <= offs; i++)
            {
                current += direction;

                int newcurrent = (current + offs) % offs + MIN_PAGE;

                if (newcurrent >= 0 && Array[newcurrent])
                {
                    return newcurrent;
                }
            }

            return m_CurrentPage;

        }

    }
}
