/*
 * Runs a teletext popup dialog over a renderer view, a page-number panel and buttons for subpage,
 * home page and code page, all placed in groups supplied by a layout view. Before drawing,
 * AfterCreate enables the parser, starts at page 100 and creates a 250 ms timer. Each timer tick
 * polls the teletext API for state at most every 500 ms, feeds the reported pages into
 * TeletextSubPageManager, and hands renderer and label updates to the UI thread. Page changes from
 * the panel, touch and buttons all go through SetPage. _Timer is shared with queued UI callbacks:
 * BeforeDestory nulls it under a lock, and each callback checks it before touching any element.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CPC;
using BaseTypes;
using BaseEngine;
using ProgDvbCommon;
using NoPCL;
using UIC.UIElemetModels.NumberUpDownPanel;
using UIC.UIElemetModels;
using UI = CPC.UI;


namespace UIC.UIElemetModels
{
   /// <summary>
   /// Implemented by the view side; gives the groups where the dialog puts its menu elements, its
   /// renderer and its status label.
   /// </summary>
   public interface ITeletextLayoutView
   {
      IGroup ITeletextLayoutView_GetMenuGroup();
      IGroup ITeletextLayoutView_GetVideoRendererGroup();
      IGroup ITeletextLayoutView_GetStatusGroupAfterAll();
   }

   /// <summary>
   /// Gets its view from the context's creator when constructed and forwards each group request to
   /// that view unchanged.
   /// </summary>
   public class TeletextLayoutModel : UIElemetBaseModel
   {
      ITeletextLayoutView _View;
      public TeletextLayoutModel(UIC.LeftMenuPages.LeftMenuPageModelContext context)
         : base(context)
      {
          _View = context.Creater.CreateITeletextLayoutView(this);
      }
      public IGroup GetMenuGroup()
      {
         return _View.ITeletextLayoutView_GetMenuGroup();
      }
      public IGroup GetVideoRendererGroup()
      {
         return _View.ITeletextLayoutView_GetVideoRendererGroup();
      }
      public IGroup GetStatusGroupAfterAll()
      {
         return _View.ITeletextLayoutView_GetStatusGroupAfterAll();
      }
   }

   public interface ITeletextRenderView
   {
      TeletextRenderBase ITeletextRenderView_GetRenderer();
      void ITeletextRenderView_Invalidate();
      void OnDestory();
      void AfterCreate();
   }

   /// <summary>
   /// Render and CurrentCodePage are only filled in by AfterCreate, so callers must not use Render
   /// before then.
   /// </summary>
   public class TeletextRenderModel : UIElemetBaseModel
   {
      ITeletextRenderView _View;
      public TeletextApi API;
      public TeletextApi.ECodePage CurrentCodePage = TeletextApi.ECodePage.NONE;
      public TeletextRenderBase Render;

      public TeletextRenderModel(UIC.LeftMenuPages.LeftMenuPageModelContext context, IGroup group,  TeletextApi api)
         : base(context)
      {
          API = api;
          _View = context.Creater.CreateTeletextRendererView(group, this);
      }
      public delegate void SelectPageByTouchEventHandler(int num);
      /// <summary>
      /// Raised through DoSetPageByTouch; with no subscriber, the null check makes the call do
      /// nothing.
      /// </summary>
      public SelectPageByTouchEventHandler SelectPageByTouch;
      public void DoSetPageByTouch(int num)
      {
         if (SelectPageByTouch != null) SelectPageByTouch(num);
      }
      public void Invalidate()
      {
         _View.ITeletextRenderView_Invalidate();
      }

      /// <summary>
      /// The view's own AfterCreate runs first, so the renderer fetched next is the one the view
      /// has after its setup.
      /// </summary>
      public void AfterCreate(Channel currentChannel)
      {
         _View.AfterCreate();
         Render = _View.ITeletextRenderView_GetRenderer();
         CurrentCodePage = TeletextFunctions.GetCodePageByChannel(currentChannel);
      }
      public void OnDestory()
      {
         _View.OnDestory();
      }


   }
}

namespace UIC.PopupDialogs.Teletext
{
   using Engines = CPC.Engines;
   class PopupTeletextDlg : PopupUIElemetsBaseContext, UIC.UIElemetModels.NumberUpDownPanel.TeletextPageNumber.ITeletextPageNumberOwner
   {
      /// <summary>
      /// Set to the newest instance in the constructor and cleared in BeforeDestory.
      /// </summary>
      static PopupTeletextDlg _Dlg = null;
      static object _cs = 1;
      TeletextApi _API;
      UIElemetModels.LabelModel _Details;
      TeletextRenderModel _RendererView;
      UIElemetModels.NumberUpDownPanel.TeletextPageNumber _TeletextPageNumber;
      UIElemetModels.ButtonModel _ButtonSubPage;
      UIElemetModels.ButtonModel _ButtonHome;
      UIElemetModels.ButtonModel _ButtonCodepage;

      /// <summary>
      /// The page-number panel is created disabled and is enabled on the first timer tick.
      /// </summary>
      bool _TeletextPageNumberDisabled = true;

      TeletextSubPageManager _SubPages;
      TeletextCodepages _Codepages = new TeletextCodepages();
    
      Timer _Timer;
      /// <summary>
      /// Sent to GetTeletextState and, after each call that does not fail, set to the returned
      /// number plus one.
      /// </summary>
      uint _LastNumberUfUpdate;
      /// <summary>
      /// The label text changes only when _UpdateString differs from this, and this is updated in
      /// the same UI-thread callback that sets the label.
      /// </summary>
      string _LastUpdateString = "";
      string _UpdateString = "";
      /// <summary>
      /// The first label update also moves focus to the page-number panel.
      /// </summary>
      bool _First = true;
      /// <summary>
      /// The subpage number is appended to this prefix, giving the localized word followed by a
      /// space and, for example, 3.
      /// </summary>
      string _SubPageCaption = CPC.Loc.GetString("Teletext_Subpage") + " ";


      public PopupTeletextDlg(DialogParams p)
      {
         _Dlg = this;
      }
      public override string GetCaption()
      {
         return "";
      }

      public override string GetOKButtomCaptionOrNull()
      {
         return null;
      }
      public override string GetCancelCaption()
      {
         return null;
      }
      public override bool IsNeedButtons()
      {
         return false;
      }

      public override bool IsLeftButtonToBack()
      {
         return false;
      }
      /// <summary>
      /// The layout is built first because the renderer, menu and status elements are all placed in
      /// its groups. _API stays null when there is no engine, and every later use of it is
      /// null-checked.
      /// </summary>
      public override void InitElemets(UIC.UIElemetModels.MyBundle state, UIC.UIElemetModels.UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
      {
         base.InitElemets(state, cr, owner);
         Channel ch = Engines.Main.GetCurrentChannel();
         bool port = UI.DisplayState.IsPortret;

         _API = null;
         Engines.BaseXtvEngine e = Engines.Main.Engine;
         if (e != null)
         {
            _API = e.Engine_GetTeletextAPI();
         }



         // 1. Layout
         UIElemetModels.TeletextLayoutModel layout = new UIElemetModels.TeletextLayoutModel(this);

         // 2. Renderer
         _RendererView = new TeletextRenderModel(this, layout.GetVideoRendererGroup(), _API);
         _RendererView.SelectPageByTouch += new TeletextRenderModel.SelectPageByTouchEventHandler(TeletextRenderView_SetPageTouch); 

         // 3. Menu
         IGroup PopupMenu = layout.GetMenuGroup();

         _SubPages = new TeletextSubPageManager();
         _SubPages.Init(_API);

         _TeletextPageNumber = new UIElemetModels.NumberUpDownPanel.TeletextPageNumber(this, this, PopupMenu);
         // Stays disabled until OnTimer enables it.
         _TeletextPageNumber.Enable(false);

         _ButtonSubPage = new UIElemetModels.ButtonModel(this, PopupMenu, _SubPageCaption, "", SubpageClick);

         Creater.CreateDivLiveView(PopupMenu);

         _ButtonHome = new UIElemetModels.ButtonModel(this, PopupMenu, CPC.Loc.GetString("Teletext_Home"), "", Page100Click);

         _Codepages.OnChannel(ch);
         TeletextApi.ECodePage c = TeletextFunctions.GetCodePageByChannel(ch);
         _ButtonCodepage = new UIElemetModels.ButtonModel(this, PopupMenu, _Codepages.GetCurrentCaption(), "", Codepage_Click);


         // 4. State View
         _Details = new UIElemetModels.LabelModel(this, layout.GetStatusGroupAfterAll(), "", false, true, false);

      }
      /// <summary>
      /// The renderer model's AfterCreate must run before Render is used here. The parser gets the
      /// code page read from the channel, and the renderer and subpage manager both start on page
      /// 100, subpage 0.
      /// </summary>
      public override void AfterCreate()
      {
         _RendererView.AfterCreate(Engines.Main.GetCurrentChannel());
         _TeletextPageNumber.AfterCreate();
         if (_API != null) _API.EnableParser(true, _RendererView.CurrentCodePage);

         _RendererView.Render.SetPageNumber(100, 0);
         _SubPages.SetPage(100, 0);
         _RendererView.Render.UpdateLastPage(1000);
         _RendererView.Invalidate();

         _Timer = NoPCL.API.Owner.Timer_Create(250, OnTimer, 0);
      }

      void Page100Click(object sender, EventArgs e) 
      {
         SetPage(100, 0, true);
      }
      /// <summary>
      /// GetValue gives the current subpage. GetNextSubPage falls back to that value when no other
      /// subpage is present, so the page changes only if a different subpage was found.
      /// </summary>
      void SubpageClick(object sender, EventArgs e)
      {
         int page = _SubPages.GetValue();
         int sub = _SubPages.GetNextSubPage(+1, page);
         if (page != sub)
         {
            SetPage(_SubPages.GetPageValue(), sub, false);
         }
      }

      void Codepage_Click(object sender, EventArgs e)
      {
         int current_index = 0;
         List<string> captions = _Codepages.GetCaptionsList(out current_index);
         // The list opens on the current code page. The chosen one goes to the API, is stored for
         // the current channel, renames the button and forces a re-render.
         UicApi.Owner.ShowCustomListDlg(captions, current_index, CPC.Loc.GetString("M3u Codepage"),
            delegate(int sel)
            {
               // SetByCaption gives NONE when the caption matches no entry.
               var cp = _Codepages.SetByCaption(captions[sel]);
               if (_API != null) _API.SetCodePage(cp);
               TeletextFunctions.SetCodePageByChannel(Engines.Main.GetCurrentChannel(), cp);
               _ButtonCodepage.SetCaption(_Codepages.GetCurrentCaption());
               _RendererView.Render.UpdatePage();
               _RendererView.Invalidate();
            }
            , false);
      }
      void TeletextRenderView_SetPageTouch(int num)
      {
         // Page numbers of zero or less are ignored.
         if (num > 0) SetPage(num, 0, true);
      }

      void SetPage(int page, int subpage, bool try_subpage)
      {
         // Stays true while this method calls SetValue on the panel, and is cleared at the end.
         _TeletextPageNumber.bDisableEvents = true;
         _SubPages.SetPage(page, subpage);
         // _SubPages.SetPage keeps its old page when the API fails or reports no subpage for the
         // new one. In that case only the panel shows the number: typing 150 with nothing present
         // leaves the renderer on its page while the panel shows 150.
         if (page == _SubPages.GetPageValue())
         {
            // If current subpage not enabled, then try another subpage
            if (!_SubPages.IsEnabled(subpage))
            {
               // The missing subpage is replaced by the first present subpage after 0. For
               // example, with subpages 2 and 5 present, a request for 0 ends on 2.
               if (try_subpage)
               {
                  _SubPages.SetPage(page, 0);
                  subpage = _SubPages.GetNextSubPage(+1, 0);
                  _SubPages.SetPage(page, subpage);
               }
            }
            _RendererView.Render.SetPageNumber(page, subpage);
            _RendererView.Render.UpdateLastPage(1);
            _RendererView.Invalidate();
            // The panel shows the renderer's current page number, not necessarily the requested
            // one.
            _TeletextPageNumber.SetValue(_RendererView.Render.GetCurrentPageNumber());

            _ButtonSubPage.SetCaption(_SubPageCaption + _SubPages.GetValue().ToString());
         }
         else
         {
            _TeletextPageNumber.SetValue(page);
         }
         _TeletextPageNumber.bDisableEvents = false;
      }


      /// <summary>
      /// Throttles DoGetTeletextState; with a 250 ms timer, state is fetched about every second
      /// tick.
      /// </summary>
      DateTime _LastGetStateTime = DateTime.MinValue;

      void OnTimer()
      {
         if (_TeletextPageNumberDisabled)
         {
            _TeletextPageNumberDisabled = false;
            _TeletextPageNumber.Enable(true);
         }

         DateTime now = DateTime.UtcNow;
         if (now - _LastGetStateTime >= TimeSpan.FromMilliseconds(500))
         {
            _LastGetStateTime = now;
            DoGetTeletextState();
         }


         if (_UpdateString != _LastUpdateString)
         {
            // BeforeDestory nulls _Timer under the same lock, so no new callback is queued once
            // destruction starts. Callbacks already queued recheck _Timer and do nothing.
            lock (this)
            {
               if (_Timer != null)
               {
                  UicApi.Owner.Threads_UIRun(delegate()
                  {
                     if (_First && _Timer != null)
                     {
                        _First = false;
                        _TeletextPageNumber.BackFocusable();
                        _TeletextPageNumber.RequestFocus();
                     }
                     if (_Timer != null)
                     {
                        _Details.SetText(_UpdateString);
                        _LastUpdateString = _UpdateString;
                     }
                  });
               }
            }
         }
      }

      /// <summary>
      /// With a null API nothing is fetched, the lists stay empty and the counter becomes 1. A
      /// failed API call returns before any state changes.
      /// </summary>
      void DoGetTeletextState()
      {
         uint nextnum = 0;
         int nextactiveoffsettop = 0;
         List<int> pagelist = new List<int>();
         List<int> subpagelist = new List<int>();
         if (_API != null)
         {
            if (!_API.GetTeletextState(_LastNumberUfUpdate, ref nextnum, pagelist, subpagelist, ref nextactiveoffsettop)) return;
         }
         _LastNumberUfUpdate = nextnum + 1;

         // Fill by present pages
         _SubPages.SubPageUpdate(pagelist, subpagelist);



         // Shows the last reported entry: page 101 subpage 0 gives "101", while page 101 subpage 3
         // gives "101/3".
         if (pagelist.Count > 0)
         {
            int last = pagelist.Count - 1;
            _UpdateString = subpagelist[last] == 0 ?
                  pagelist[last].ToString() :
                  string.Format("{0}/{1}", pagelist[last], subpagelist[last]);
         }

         int RenderedPage = -1;
         int RenderedSubPage = -1;

         int c0 = pagelist.Count;
         // Looks for an update that matches both the page and the subpage the renderer shows now.
         for (int c = 0; c < c0; c++)
         {
            int page = pagelist[c];
            int subpage = subpagelist[c];
            if (_RendererView.Render.GetCurrentPageNumber() == page)
            {
               if (_RendererView.Render.GetCurrentSubPageNumber() == subpage)
               {
                  RenderedPage = page;
                  RenderedSubPage = subpage;
                  break;
               }
            }
         }

         // Check main
         if (!_RendererView.Render.IsCurrentPagePressent())
         {
            // The renderer lacks its current page, so the first update with the same page number
            // is taken, whatever its subpage, and switched to on the UI thread.
            int c0b = pagelist.Count;
            for (int c = 0; c < c0b; c++)
            {
               int page = pagelist[c];
               int subpage = subpagelist[c];
               if (_RendererView.Render.GetCurrentPageNumber() == page)
               {
                  UicApi.Owner.Threads_UIRun(delegate()
                  {
                     if (_Timer != null) 
                     {
                        _RendererView.Render.SetPageNumber(page, subpage);
                        SetPage(page, subpage, false);
                        RenderedPage = page;
                        RenderedSubPage = subpage;
                     }
                  }
               );
                  break;
               }
            }
         }
         // Only when the displayed page and subpage were among the updates is the renderer asked
         // to refresh, and it is redrawn only if UpdatePage returns true.
         if (RenderedPage > 0)
         {
            if (_RendererView.Render.UpdatePage())
            {
               UicApi.Owner.Threads_UIRun(delegate()
               {
                  if (_Timer != null) 
                  {
                     _RendererView.Render.UpdateLastPage(1);
                     _RendererView.Invalidate();
                  }
               }
            );
            }
         }

        

      }


      #region ITeletextPageNumberOwner Members

      /// <summary>
      /// A number entered in the panel opens subpage 0, or the first present subpage if 0 is
      /// missing.
      /// </summary>
      public void TeletextPageNumberOwner_OnChangePage(int page)
      {
                  SetPage(page, 0, true);
      }

      public int TeletextPageNumberOwner_GetPageNumber()
      {
         // Gives 100 while the renderer does not yet exist.
         return _RendererView.Render != null ? _RendererView.Render.GetCurrentPageNumber() : 100;
      }

      public void TeletextPageNumberOwner_DoNextPage(int direction)
      {
         // GetNextPage returns the current page when the API fails or no other page is present,
         // and then nothing changes.
         int page = _SubPages.GetNextPage(direction);
         if (page != _SubPages.GetPageValue())
         {
            SetPage(page, 0, true);
         }
      }

      #endregion



      public override void BeforeDestory()
      {
         // Destroying and nulling the timer under the lock stops OnTimer from queuing more UI
         // work. The parser is then turned off with code page 0.
         lock (this)
         {
            if (_Timer != null)
            {
               NoPCL.API.Owner.Timer_Destroy(_Timer);
               _Timer = null;
            }
         }
         if (_API != null) _API.EnableParser(false, 0);
         _Dlg = null;
         _RendererView.OnDestory();
         base.BeforeDestory();
      }

   }

 


   /// <summary>
   /// Holds display names for code pages and the current choice, which comes from the channel or
   /// from the user's pick in the list.
   /// </summary>
   class TeletextCodepages
   {
      Dictionary<TeletextApi.ECodePage, string> _CodepageNames = new Dictionary<TeletextApi.ECodePage, string>();
      TeletextApi.ECodePage _Current = TeletextApi.ECodePage.NONE;

      public TeletextCodepages()
      {
         _CodepageNames = new Dictionary<TeletextApi.ECodePage, string>();
         _CodepageNames.Add(TeletextApi.ECodePage.NONE, CPC.Loc.GetString("None"));
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_ARA, "Arabic");
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_CZE, "Czech");
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_DAN, "Danish");
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_EST, "Estonian");
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_FIN, "Swedish");
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_FRA, "French");
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_GER, "German");
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_ITA, "Italian");
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_LIT, "Lithuanian");
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_POL, "Polish");
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_ROM_LIT, "Portuguese");
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_ROM, "Romaian");
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_RUS, "Russian");
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_SCC, "Slovak");
         _CodepageNames.Add(TeletextApi.ECodePage.ENG_TUR, "Turkish");
      }
      public void OnChannel(Channel ch)
      {
         _Current = ch == null ? TeletextApi.ECodePage.NONE : TeletextFunctions.GetCodePageByChannel(ch);
      }
      public string GetCurrentCaption()
      {
         if (_Current == TeletextApi.ECodePage.NONE) return CPC.Loc.GetString("M3u Codepage");
         return _CodepageNames[_Current];
      }

      /// <summary>
      /// Indices follow the enumeration of Keys, which SetByCaption also walks. If _Current matches
      /// no key, the index stays 0.
      /// </summary>
      public List<string> GetCaptionsList(out int currentIndex)
      {
         List<string> ls = new List<string>();
         currentIndex = 0;
         foreach (TeletextApi.ECodePage e in _CodepageNames.Keys)
         {
            ls.Add(_CodepageNames[e]);
            if (_Current == e) currentIndex = ls.Count - 1;
         }

         return ls;
      }

      /// <summary>
      /// Linear search, and the first name that matches wins. An unknown caption resets the choice
      /// to NONE.
      /// </summary>
      public TeletextApi.ECodePage SetByCaption(string caption)
      {
         foreach (TeletextApi.ECodePage e in _CodepageNames.Keys)
         {
            if (_CodepageNames[e] == caption)
            {
               _Current = e;
               return e;
            }
         }
         _Current = TeletextApi.ECodePage.NONE;
         return _Current;
      }

   }

   /// <summary>
   /// Tracks the current page and subpage, plus presence flags for the current page's subpages. The
   /// array holds MAX_SUB_PAGE + 2 = 102 flags.
   /// </summary>
   class TeletextSubPageManager
   {
      bool[] m_PressentArray = new bool[MAX_SUB_PAGE + 2];
      int m_CurrentPage = -1;
      int m_CurrentSubPage = 0;
      TeletextApi _API;

      const int MAX_SUB_PAGE = 100;
      const int MAX_PAGE = 999;
      const int MIN_PAGE = 100;

      public int GetValue()
      {
         return m_CurrentSubPage;
      }
      public int GetPageValue()
      {
         return m_CurrentPage;
      }

      public void Init(TeletextApi api)
      {
         _API = api;
         UpdatePage();
      }

      /// <summary>
      /// On a page change, the API fills a copy of the current flags for the new page. The change
      /// is dropped if the call fails or no flag is set; with no API, the copied flags of the
      /// previous page decide.
      /// </summary>
      public void SetPage(int v, int subpage)
      {
         if (v != m_CurrentPage)
         {
            bool[] arr = (bool[])m_PressentArray.Clone();
            if (_API != null)
            {
               if (!_API.GetPresentSubPageArray(v, arr)) return;
            }
            bool b = false;
            for (int n = 0; n < arr.Length; n++)
            {
               if (arr[n])
               {
                  b = true;
                  break;
               }
            }
            if (!b) return;
            m_PressentArray = arr;
         }

         bool update = (
            m_CurrentPage == v 
         || m_CurrentSubPage == subpage);

         m_CurrentPage = v;
         m_CurrentSubPage = subpage;
         if (update)
         {
            UpdatePage();
         }
      }



      /// <summary>
      /// Clears every subpage presence flag.
      /// </summary>
      public void ResetAfterChangeChannel()
      {
         for (int n = 0; n < m_PressentArray.Length; n++)
         {
            m_PressentArray[n] = false;
         }

         UpdatePage();
      }

      void UpdatePage()
      {
      }

      /// <summary>
      /// Marks the subpages reported for the current page as present. Subpage numbers of
      /// MAX_SUB_PAGE or more are skipped.
      /// </summary>
      public void SubPageUpdate(List<int> pages, List<int> subpages)
      {
         bool b = false;
         int c0 = pages.Count;
         for (int c = 0; c < c0; c++)
         {
            int actpage = pages[c];
            if (actpage == m_CurrentPage)
            {
               int actsub = subpages[c];
               if (actsub < MAX_SUB_PAGE)
               {
                  b = b || !m_PressentArray[actsub];
                  m_PressentArray[actsub] = true;
               }
            }
         }
         if (b) UpdatePage();
      }

      /// <summary>
      /// Indexes the array directly, so a subpage outside 0..101 throws IndexOutOfRangeException.
      /// </summary>
      public bool IsEnabled(int subpage)
      {
         return m_PressentArray[subpage];
      }

      /// <summary>
      /// Steps wrap modulo 100: from 99 going +1 gives (100+100)%100 = 0, and from 0 going -1 gives
      /// 99. Running 101 steps lets the loop come back to the start subpage if it is the only one
      /// present. When nothing is found, it returns the stored subpage, not the argument.
      /// </summary>
      public int GetNextSubPage(int direction, int current)
      {
         for (int i = 0; i <= MAX_SUB_PAGE; i++)
         {
            current += direction;
            int actual = (MAX_SUB_PAGE + current) % MAX_SUB_PAGE;
            if (actual >= 0 && m_PressentArray[actual])
            {
               return actual;
            }
         }
         return GetValue();
      }


      /// <summary>
      /// Pages wrap within 100..999 through an offset modulo 900. From 999 going +1, c = 900 gives
      /// page 100; from 100 going -1, c = -1 gives 899 + 100 = 999. A failed API call returns the
      /// current page, and so does a null API, since all flags stay false.
      /// </summary>
      public int GetNextPage(int direction)
      {
         int c = m_CurrentPage - MIN_PAGE;
         bool[] v = new bool[MAX_PAGE + 1];
         if (_API != null)
         {
            if (!_API.GetPresentPageArray(v)) return m_CurrentPage;
         }

         int cMin = MAX_PAGE - MIN_PAGE + 1; 
         int i0 = cMin; 
         int i1 = 0;
         for (int i = i1; i <= i0; i++)
         {
            c += direction;
            int actpage = (cMin + c) % cMin + MIN_PAGE;
            if (actpage >= 0 && v[actpage])
            {
               return actpage;
            }
         }
         return m_CurrentPage;
      }
   }
}
