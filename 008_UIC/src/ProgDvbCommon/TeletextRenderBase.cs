using BaseEngine;

namespace ProgDvbCommon
{
    /// <summary>
    /// Reads the shown teletext page from the engine's teletext API; a platform renderer derives
    /// from it and draws CurrentPageText.
    /// </summary>
    public class TeletextRenderBase
    {
        protected TeletextApi _Api;
        int _Page = 100;
        int _SubPage = 0;
        int _LastNumberOfUpdate = -1;
        /// <summary>
        /// How many more reads take the page even when unchanged (UpdateLastPage).
        /// </summary>
        int _UpdatesLeft = 0;

        /// <summary>
        /// The text of the shown page as the engine gives it; null before it arrived.
        /// </summary>
        public string CurrentPageText = null;

        public TeletextRenderBase(TeletextApi api)
        {
            _Api = api;
        }

        public int GetCurrentPageNumber()
        {
            return _Page;
        }

        public int GetCurrentSubPageNumber()
        {
            return _SubPage;
        }

        public bool IsCurrentPagePressent()
        {
            return CurrentPageText != null;
        }

        /// <summary>
        /// Shows that page (subpage 0: the current subpage the engine has).
        /// </summary>
        public void SetPageNumber(int page, int subpage)
        {
            if (page != _Page || subpage != _SubPage)
            {
                _Page = page;
                _SubPage = subpage;
                _LastNumberOfUpdate = -1;
                CurrentPageText = null;
            }
        }

        /// <summary>
        /// The next count reads take the page even when it looks unchanged (a new page or code
        /// page is drawn).
        /// </summary>
        public void UpdateLastPage(int count)
        {
            _UpdatesLeft = count;
        }

        /// <summary>
        /// Reads the page again; true when it arrived or changed (the view redraws then). False
        /// while the engine does not have the page.
        /// </summary>
        public bool UpdatePage()
        {
            if (_Api == null)
                return false;
            int n = _LastNumberOfUpdate;
            string s = _Api.GetPage(_Page, _SubPage, ref n);
            if (s == null)
                return false;
            bool forced = _UpdatesLeft > 0;
            if (forced)
                _UpdatesLeft--;
            if (!forced && n == _LastNumberOfUpdate && s == CurrentPageText)
                return false;
            _LastNumberOfUpdate = n;
            CurrentPageText = s;
            OnPageChanged();
            return true;
        }

        /// <summary>
        /// The page text changed; a platform renderer redraws.
        /// </summary>
        protected virtual void OnPageChanged()
        {
        }
    }
}
