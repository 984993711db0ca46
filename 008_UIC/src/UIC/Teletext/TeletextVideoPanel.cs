/*
 * Video panel that shows teletext while its view exists. It turns the engine's teletext parser on
 * and off, polls the parser state on a timer, and keeps the renderer, the page number control and
 * the menu page in step with the selected page. Setup must run in order: the constructor gets the
 * API, registers itself in TeletextCommandPage.g_TeletextVideoPanel and asks the menu page for its
 * controls. AfterCreatePanel then uses those controls and the render view and starts a 250 ms
 * timer. Timer work marshals view changes through Threads_UIRun, and each queued callback checks
 * _Timer, which is nulled on destruction.
 */
using BaseTypes;
using ChList;
using CPC;
using CPC.Engines;
using CPC.UI;
using NoPCL;
using System;
using System.Collections.Generic;
using UIC.UIElemetModels;
using UIC.UIElemetModels.NumberUpDownPanel;
using UIC.UIManager;

namespace UIC.Teletext
{
    public class TeletextVideoPanel : BaseVideoPanel, TeletextPageNumber.ITeletextPageNumberOwner
    {
        /// <summary>
        /// Null when there is no engine; every use checks it first.
        /// </summary>
        protected BaseEngine.TeletextApi _API;

        protected virtual ITeletextRenderView GetTeletextRenderView() { return null; }
        ITeletextRenderView TeletextRenderView { get => _TeletextRenderView; }
        ITeletextRenderView _TeletextRenderView = null;

        private Timer _Timer;
        internal TeletextSubPageManager _SubPages;
        /// <summary>
        /// Update counter passed to GetTeletextState; each successful poll sets it to the returned
        /// number plus one.
        /// </summary>
        uint _LastNumberUfUpdate;

        public BaseEngine.TeletextApi.ECodePage CurrentCodePage = BaseEngine.TeletextApi.ECodePage.Roman;
        internal TeletextCodepages _Codepages = new TeletextCodepages();
        /// <summary>
        /// True until the first timer tick enables the page number control.
        /// </summary>
        bool _TeletextPageNumberDisabled = true;
        internal TeletextPageNumber _TeletextPageNumber = null;
        internal LabelModel _Details = null;

        public TeletextVideoPanel()
        {
            _API = null;
            BaseXtvEngine engine = CPC.Engines.Main.Engine;
            if (engine != null)
            {
                _API = engine.Engine_GetTeletextAPI();
            }

            _SubPages = new TeletextSubPageManager();
            _SubPages.Init(_API);
            TeletextCommandPage.g_TeletextVideoPanel = this;

            // Must follow the static registration above, because the menu page's handler reads
            // g_TeletextVideoPanel to hand over its controls.
            MainUIManager._m.IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.Teletext_InitMenuAfterVideoPanel);
        }

        public override void AfterCreatePanel()
        {
            _TeletextRenderView = GetTeletextRenderView();
            _TeletextPageNumber.AfterCreate();

            var ch = CPC.Engines.Main.GetCurrentChannel();
            // The codepage is chosen per channel and passed to the parser as it is switched on.
            CurrentCodePage = ProgDvbCommon.TeletextFunctions.GetCodePageByChannel(ch);

            if (_API != null)
                _API.EnableParser(true, CurrentCodePage);

            _Codepages.OnChannel(ch);

            // The renderer starts on page 100, subpage 0.
            TeletextRenderView.ITeletextRenderView_GetRenderer().SetPageNumber(100, 0);
            TeletextRenderView.ITeletextRenderView_GetRenderer().UpdateLastPage(1000);
            TeletextRenderView.ITeletextRenderView_Invalidate();
            base.AfterCreatePanel();
            // The timer is created last, once the renderer and controls that OnTimer uses are
            // ready.
            _Timer = NoPCL.API.Owner.Timer_Create(250, new NoPCL.SimpleEventHandler(OnTimer), 0);
        }
        public override void OnBeforeDestoryView()
        {
            // Nulling _Timer under the lock stops further UI callbacks, since each one checks
            // _Timer before touching a view.
            lock (this)
            {
                if (_Timer != null)
                {
                    NoPCL.API.Owner.Timer_Destroy(_Timer);
                    _Timer = null;
                }
            }

            if (_API != null)
                _API.EnableParser(false, BaseEngine.TeletextApi.ECodePage.Roman);
            base.OnBeforeDestoryView();
            // Cleared last, so menu page handlers no longer reach this panel.
            TeletextCommandPage.g_TeletextVideoPanel = null;
        }

        public delegate void OnTouchNumberHandler(int num);
        public void SelectPageByTouch(int num)
        {
            // Touch results of 0 or less are ignored.
            if(num>0)
                SetPage(num, 0, true);
        }

        /// <summary>
        /// Only Teletext_Home is handled; other commands are dropped and not passed to base.
        /// </summary>
        public override void SendVideoPanelCommand(EVideoPanelsCommands cmd)
        {
            switch(cmd)
            {
                case EVideoPanelsCommands.Teletext_Home:
                    SetPage(100, 0, true);
                    break;
            }
        }

        void OnTimer()
        {
            // On the first tick only, the page number control is enabled on the UI thread, unless
            // the view was destroyed meanwhile.
            if (_TeletextPageNumberDisabled)
            {
                _TeletextPageNumberDisabled = false;
                UicApi.Owner.Threads_UIRun(() => { if (_Timer != null) _TeletextPageNumber.Enable(true); });
            }

            DateTime now = DateTime.UtcNow;
            // With a 250 ms timer, this polls the parser about every second tick.
            if (now - _LastGetStateTime >= TimeSpan.FromMilliseconds(500))
            {
                _LastGetStateTime = now;
                DoGetTeletextState();
            }

            // The details label is only touched when the state text changed. On the first change,
            // the page number control also takes focus once.
            if (_UpdateString != _LastUpdateString)
            {
                lock (this)
                {
                    if (_Timer != null)
                    {
                        UicApi.Owner.Threads_UIRun(() =>
                        {
                            if (_First && _Timer != null)
                            {
                                _First = false;
                                _TeletextPageNumber.BackFocusable();
                                _TeletextPageNumber.RequestFocus();
                            }

                            if (_Timer != null)
                            {
                                if (_Details != null) _Details.SetText(_UpdateString);
                                _LastUpdateString = _UpdateString;
                            }
                        });
                    }
                }
            }
        }

        string _LastUpdateString = "";
        string _UpdateString = "";
        bool _First = true;
        /// <summary>
        /// Localized prefix with a trailing space; the menu page appends the subpage number to it.
        /// </summary>
        internal string _SubPageCaption = Loc.GetString("Teletext_Subpage") + " ";

        DateTime _LastGetStateTime = DateTime.MinValue;
        /// <summary>
        /// Polls for pages received since the last update number and records their subpages. It
        /// builds the state text from the newest entry, then reselects or redraws the renderer's
        /// page if that page was among them.
        /// </summary>
        private void DoGetTeletextState()
        {
            UInt32 UpdateNumber = 0;
            int EManual = 0;
            List<int> Pages = new List<int>();
            List<int> Subpages = new List<int>();
            if (_API != null)
            {
                // A failed call leaves the counter, flags and text as they were.
                if (!_API.GetTeletextState(_LastNumberUfUpdate, ref UpdateNumber, Pages, Subpages, ref EManual))
                    return;
            }

            // Without an API, UpdateNumber stays 0, so the counter becomes 1 and the lists stay
            // empty.
            _LastNumberUfUpdate = UpdateNumber + 1;
            _SubPages.SubPageUpdate(Pages, Subpages);

            if (Pages.Count > 0)
            {
                // The last entry is the newest: page 101 with subpage 0 gives "101", and with
                // subpage 3 gives "101/3".
                int current = Pages.Count - 1;
                _UpdateString = Subpages[current] == 0 ? Pages[current].ToString() : string.Format("{0}/{1}", Pages[current], Subpages[current]);
            }

            var renderer = TeletextRenderView.ITeletextRenderView_GetRenderer();
            int renderedPage = -1;
            int renderedSubPage = -1;

            // Only the first entry for the renderer's current page counts. If its subpage differs,
            // the search still stops and nothing is marked as rendered.
            for (int i = 0; i < Pages.Count; i++)
            {
                int page = Pages[i];
                int subpage = Subpages[i];

                if (renderer.GetCurrentPageNumber() == page)
                {
                    if (renderer.GetCurrentSubPageNumber() == subpage)
                    {
                        renderedPage = page;
                        renderedSubPage = subpage;
                    }
                    break;
                }
            }

            // Automatic page selection only if selected page was broadcasted.
            if (renderer != null
                && (!TeletextRenderView.IsFirstRendered() || !renderer.IsCurrentPagePressent()))
            {
                // Find page that was broadcasted and set
                for (int i = 0; i < Pages.Count; i++)
                {
                    int page = Pages[i];
                    int subpage = Subpages[i];

                    // The first broadcast entry for the renderer's page is applied on the UI
                    // thread, switching the renderer to that entry's subpage.
                    if (renderer.GetCurrentPageNumber() == page)
                    {
                        // Found
                        UicApi.Owner.Threads_UIRun(() =>
                        {
                            if (_Timer != null)
                            {
                                renderer.SetPageNumber(page, subpage);
                                SetPage(page, subpage, false);
                                renderedPage = page;
                                renderedSubPage = subpage;
                            }
                        });
                        break;
                    }
                }

            }


            // The redraw happens only when the renderer's own page and subpage were in this batch
            // and UpdatePage returns true.
            if (renderedPage > 0)
            {
                // Redraw current page
                if (renderer.UpdatePage())
                {
                    UicApi.Owner.Threads_UIRun(() =>
                    {
                        if (_Timer != null)
                        {
                            TeletextRenderView.ITeletextRenderView_GetRenderer().UpdateLastPage(1);
                            TeletextRenderView.ITeletextRenderView_Invalidate();
                        }
                    });
                }

            }
        }

        /// <summary>
        /// Steps to the next present subpage, wrapping after 99. Nothing happens when the search
        /// lands back on the current subpage.
        /// </summary>
        internal void SubpageClick()
        {
            int current_number = _SubPages.GetValue();
            int res = _SubPages.GetNextSubPage(1, current_number);
            if (current_number != res)
            {
                // try_subpage is false because res is already a present subpage.
                SetPage(_SubPages.GetPageValue(), res, false);
            }
        }
        /// <summary>
        /// Shows the codepage list with the current one selected. The choice is applied to the
        /// parser, stored for the current channel, shown on the menu button and redrawn.
        /// </summary>
        internal void Codepage_Click()
        {
            int select;
            var list = _Codepages.GetCaptionsList(out select);
            UicApi.Owner.ShowCustomListDlg(list, select, Loc.GetString("M3u Codepage"), (sel) =>
            {
                var codepage = _Codepages.SetByCaption(list[sel]);
                if (_API != null)
                   _API.SetCodePage(codepage);

                ProgDvbCommon.TeletextFunctions.SetCodePageByChannel(Main.GetCurrentChannel(), codepage);
                MainUIManager._m.IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.Teletext_UpdateCodepageButton);
                TeletextRenderView.ITeletextRenderView_GetRenderer().UpdatePage();
                TeletextRenderView.ITeletextRenderView_Invalidate();
            }, false);
        }
        /// <summary>
        /// The requested page goes to the subpage manager first. If it is then the manager's page,
        /// the switch was accepted, and the renderer, page number control and subpage caption
        /// follow it. Otherwise only the page number control shows the requested number and the
        /// renderer keeps its page.
        /// </summary>
        internal void SetPage(int page, int subpage, bool try_subpage)
        {
            // Raised for the whole call, around every SetValue on the page number control, and
            // lowered at the end.
            _TeletextPageNumber.bDisableEvents = true;

            _SubPages.SetPage(page, subpage);
            if (page == _SubPages.GetPageValue())
            {
                // Check if selected subpage is enabled

                if (!_SubPages.IsEnabled(subpage))
                {
                    // A missing subpage falls back to the first present one, searching upward from
                    // 1 with 0 checked last. With flags set for 2 and 5 it picks 2; 0 is picked
                    // only when no other flag is set.
                    if (try_subpage)
                    {
                        // Try to set subpage =0
                        _SubPages.SetPage(page, 0);
                        subpage = _SubPages.GetNextSubPage(1, 0);
                        _SubPages.SetPage(page, subpage);
                    }
                }

                TeletextRenderView.ITeletextRenderView_GetRenderer().SetPageNumber(page, subpage);
                TeletextRenderView.ITeletextRenderView_GetRenderer().UpdateLastPage(1);
                TeletextRenderView.ITeletextRenderView_Invalidate();

                _TeletextPageNumber.SetValue(TeletextRenderView.ITeletextRenderView_GetRenderer().GetCurrentPageNumber());
                MainUIManager._m.IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.Teletext_UpdateSubPages);
            }
            else
            {
                _TeletextPageNumber.SetValue(page);
            }

            _TeletextPageNumber.bDisableEvents = false;
        }
        #region TeletextPageNumber.ITeletextPageNumberOwner

        /// <summary>
        /// A page chosen in the number control always starts at subpage 0, falling back to the
        /// first present subpage.
        /// </summary>
        public void TeletextPageNumberOwner_OnChangePage(int page)
        {
            SetPage(page, 0, true);
        }

        public int TeletextPageNumberOwner_GetPageNumber()
        {
            // Reports 100 while no renderer is available.
            return TeletextRenderView.ITeletextRenderView_GetRenderer() != null ? TeletextRenderView.ITeletextRenderView_GetRenderer().GetCurrentPageNumber() : 100;
        }

        public void TeletextPageNumberOwner_DoNextPage(int direction)
        {
            // GetNextPage returns the current page when no other page is present or the API call
            // fails, so no reselect happens then.
            int newpage = _SubPages.GetNextPage(direction);
            if (newpage != _SubPages.GetPageValue())
            {
                SetPage(newpage, 0, true);
            }
        }

        #endregion
    }
}
