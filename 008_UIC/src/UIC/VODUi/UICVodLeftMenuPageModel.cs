/*
 * Runs the VOD browsing page in the left menu. Construction creates, or re-initializes, the shared
 * VodUiPageManager with the current VOD source list, then builds the item collection, a divider
 * and a status line. AfterCreateLeftPanel marks the page as working and starts the manager. The
 * manager reports back through the IVodUI callbacks, which fill the collection and set the status
 * line to "Waiting", an item count or an error. Clicks, long presses and menu-panel commands are
 * routed back into the manager or to other left-panel modes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CPC;
using UIC.VODUi;
using VOD;
using CPC.UI;
using UIC.UIElemetModels;
using System.Threading.Tasks;
using System.Threading;
using CPC.Actions;
using UIC.UIManager;
using UIC.LeftMenuPages;

namespace UIC.VODUi
{
    class UICVodLeftMenuPageModel : LeftMenuPageModelContext, VodCollectionModel.IVodFilmsCollectionViewOwner, IVodUI
    {
        VodCollectionModel _VodCollectionModel;
        /// <summary>
        /// Shared by all instances and also used by the film info page. A second page construction
        /// reinitializes the existing manager instead of replacing it.
        /// </summary>
        static internal VodUiPageManager g_VodUiPageManager; //static for services
        LabelModel _StatusLine; 
        /// <summary>
        /// False until AfterCreateLeftPanel has run. While false, SendMenuPanelCommand only records
        /// the command.
        /// </summary>
        bool _bIsWorking = false;
        /// <summary>
        /// When true, the focus commands first request focus for the collection before moving the
        /// focused item.
        /// </summary>
        bool _bNotSearchMode = true;
        EMenuPanelCommands _DelayedCommand = EMenuPanelCommands.None;


        public UICVodLeftMenuPageModel(object parentView, UIC.UIElemetModels.MyBundle state, UIC.UIElemetModels.UIElemetModelsViewCreator cr)
            :
            base(state, cr)
        {
            List<IVodSource> l = Providers.ProvidersManager._m.GetVodSourceList(false);
            if (g_VodUiPageManager == null)
                g_VodUiPageManager = new VodUiPageManager(l, this);
            else
                g_VodUiPageManager.ReinitAfterNewUI(l, this);
            _VodCollectionModel = new VodCollectionModel(this, cr.RootGroup, this);
            Creater.CreateDivLiveView(cr.RootGroup);
            _StatusLine = new LabelModel(this, cr.RootGroup, "", false, true, false);
        }

        /// <summary>
        /// The panel is initialized first, the page is then marked as working, and "Waiting" is
        /// shown before the manager starts and begins reporting results.
        /// </summary>
        public override void AfterCreateLeftPanel()
        {
            _VodCollectionModel.AfterInitPanel();
            _bIsWorking = true;
            BeforeNewRequest();
            g_VodUiPageManager.Start();
        }

        public override void BeforeDestory()
        {
            g_VodUiPageManager.Closing();
        }

        public override string GetCaption()
        {
            return g_VodUiPageManager.GetCurrentFolderCaption();
        }

        public override bool IsNeedButtons()
        {
            return false;
        }

        public override bool IsCancelBackButton()
        {
            return true;
        }

        /// <summary>
        /// Back navigation is handled by the manager, and its result becomes this method's result.
        /// </summary>
        public override bool OnCancel()
        {
            return g_VodUiPageManager.DoBack();
        }

        public override bool SendMenuPanelCommand(EMenuPanelCommands cmd)
        {
            // Before the page is working, the command is stored in _DelayedCommand and reported as
            // handled. Afterwards, FocusToLastItem targets index count − 1 (−1 on an empty list),
            // FocusToFirstItem targets 0, and BackFocusToMenuPanel reapplies the current focus
            // index. Any other command returns false.
            lock (this)
            {
                if (!_bIsWorking)
                {
                    _DelayedCommand = cmd;
                    return true;
                }

                switch (cmd)
                {
                    case EMenuPanelCommands.FocusToLastItem:
                        if (_bNotSearchMode)
                            _VodCollectionModel.IVodCollectionModelView_RequestFucus();
                        _VodCollectionModel.IVodCollectionModelView_SetFocusItem(_VodCollectionModel.IVodCollectionModelView_GetCount() - 1);
                        return true;
                    case EMenuPanelCommands.FocusToFirstItem:
                        if (_bNotSearchMode)
                            _VodCollectionModel.IVodCollectionModelView_RequestFucus();
                        _VodCollectionModel.IVodCollectionModelView_SetFocusItem(0);
                        return true;
        
                    case EMenuPanelCommands.BackFocusToMenuPanel:
                        if (_bNotSearchMode)
                            _VodCollectionModel.IVodCollectionModelView_RequestFucus();
                        _VodCollectionModel.IVodCollectionModelView_SetFocusItem(_VodCollectionModel.IVodCollectionModelView_GetFocusIndex());
                        return true;
                }
            }
            return false;
        }

        public override bool OnMenuButton()
        {
            // Opens the long-press menu for whichever item currently has focus.
            int i = _VodCollectionModel.IVodCollectionModelView_GetFocusIndex();
            ShowLongPressMenu(_VodCollectionModel.IVodCollectionModelView_GetItem(i));
            return true;
        }

        void ShowErrorResult(string err)
        {
            _StatusLine.SetText(err);
            _StatusLine.SetErrorColor(true);
        }

        internal void BeforeNewRequest()
        {
            _VodCollectionModel.BeforeRequest();
            _StatusLine.SetText(Loc.GetString("Waiting"));
            _StatusLine.SetErrorColor(false);
        }

        void UpdateList()
        {
            // An empty search text asks the manager for the current list without filtering by
            // search. The status line then shows the resulting count.
            List<VodBaseItem> l = g_VodUiPageManager.OnSearchText("");
            _VodCollectionModel.ApplyList(l);
            AfterUpdateLine();
        }

        void AfterUpdateLine()
        {
            _StatusLine.SetText(_VodCollectionModel.IVodCollectionModelView_GetCount().ToString());
            _StatusLine.SetErrorColor(false);
        }

        public void IVodFilmsCollectionViewOwner_OnClick(VodBaseItem item, bool isSame)
        {
            VodFilm f = item as VodFilm;
            // A film with a Full short description but neither a long description nor a big cover
            // has nothing extra to show, so it goes straight to the manager, as folders do. Every
            // other item opens the info page, which first stops the current download.
            if (f != null &&
                f.ShortDescriptionDataState == VodBaseItem.EDataState.Full &&
                string.IsNullOrEmpty(f._FilmInfo.GetMaxDescription()) &&
                string.IsNullOrEmpty(f._BigCoverUrl)
                )
                {
                    g_VodUiPageManager.OnItemClick(item, isSame);
                }
            else
            {
                if(item is VodFolderBase)
                    g_VodUiPageManager.OnItemClick(item, isSame);
                else
                    ShowInfo(item);
            }            
        }

        public void IVodFilmsCollectionViewOwner_OnLockPress(VodBaseItem item)
        {
            ShowLongPressMenu(item);            
        }

        public void IVodFilmsCollectionViewOwner_RequestUpdateOfFilm(VodBaseItem item)
        {
            if(g_VodUiPageManager.VodManager.RequesUpdateOfFilm(g_VodUiPageManager.RequestParams, item))  //must be synchronous
            {
            }
        }

        public void IVodUI_OnFilmDetails(VodBaseItem film)
        {
            MenuPanelInitParams imps = new MenuPanelInitParams();
            imps.ObjectParam = film;
            UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.VOD, EVideoPanelMode.NoneNone, imps);
        }

        public void IVodUI_FilesReceivedAfterEmptySubGenres()
        {
            // Adds an "All" genre folder, captioned with the last path item's caption, to the end
            // of the request path. It then asks for films again at that deeper level.
            VodGenreFolder folder = new VodGenreFolder(VodGenre.All());
            folder.Genre.Caption = g_VodUiPageManager.RequestParams.LastItemInPath.IRequestPathItem_GetCaption();
            g_VodUiPageManager.RequestParams.Path2.Add(folder);
            g_VodUiPageManager.VodManager.ReuqestFilmsOrFromBase(g_VodUiPageManager.RequestParams, false);            
        }

        public void IVodUI_OnMenuForFilmSubItems(VodFilm film)
        {
            List<string> list = new List<string>();
            List<VodFilmFile> files = new List<VodFilmFile>(); 
            // Season captions are listed only when there are several seasons, and files only when
            // a season has more than one. files keeps one entry per row of list (a season's
            // caption stands for its first file), since the callback uses index directly in files.
            if (film.Seasons != null)
            {
                // For example, with two seasons (S1 with files a, b, c and S2 with file d), list
                // becomes S1, "  a", "  b", "  c", S2 and files becomes a, a, b, c, d. Picking row
                // 4 therefore opens d.
                foreach (var item in film.Seasons)
                {
                    // A season with no files has nothing to open and gets no row.
                    if (item.Files.Count == 0)
                        continue;
                    if (film.Seasons.Count > 1)
                    {
                        list.Add(item.Caption);
                        files.Add(item.Files[0]);
                    }
                    if (item.Files.Count > 1)
                    {
                        foreach (var fitem in item.Files)
                        {
                            if (film.Seasons.Count > 1)
                                list.Add("  " + fitem.Caption);
                            else
                                list.Add(fitem.Caption);
                            files.Add(fitem);
                        }
                    }
                    else if (film.Seasons.Count == 1)
                    {
                        // A single season with a single file adds it to files without a list
                        // entry.
                        files.Add(item.Files[0]);
                    }
                }
            }

            // The row index chosen in the dialog selects the file at the same position in files.
            CpcApi.Owner.MessageBox_List(list, -1, null, (int index) => 
            {
                g_VodUiPageManager.OpenFilm2(film, files[index]);
            });            
        }

        public void IVodUI_BeforeNewRequest()
        {
            BeforeNewRequest();
        }

        public void IVodUI_AfterStarted(string err, List<VodBaseItem> list)
        {
            // On an error, the message is shown and the collection is emptied. With no error and
            // an empty start list, request parameters are set up and films are requested, with
            // "Waiting" shown meanwhile. Otherwise the list is applied and its count is shown.
            if (string.IsNullOrEmpty(err))
            {
                if (list.Count == 0)
                {
                    g_VodUiPageManager.SetupParamsAfterStart();
                    BeforeNewRequest();
                    g_VodUiPageManager.VodManager.ReuqestFilmsOrFromBase(g_VodUiPageManager.RequestParams, false);                    
                }
                else
                {
                    _VodCollectionModel.ApplyList(list);
                    AfterUpdateLine();
                }
            }
            else
            {
                ShowErrorResult(err);
                _VodCollectionModel.ApplyList(new List<VodBaseItem>());
            }
        }

        public void IVodUI_FilesReceived(string err)
        {
            // Posted asynchronously to the UI thread. The menu caption is refreshed to the current
            // folder before the list is replaced or the error is shown.
            CpcApi.Owner.Threads_AsyncUIRun(new Action(() => 
            {
                UIManager.MainUIManager.LeftMenuPanelManager.SetMenuCaption(g_VodUiPageManager.GetCurrentFolderCaption());
                if (!string.IsNullOrEmpty(err))
                {
                    ShowErrorResult(err);
                    _VodCollectionModel.ApplyList(new List<VodBaseItem>());
                }
                else
                    UpdateList();
            })); 
        }

        public void IVodUI_FileDetailsReceived(VodBaseItem film, string err)
        {
            // An error goes to the status line. In the mode that requests details for series or
            // channels, the film is opened directly. Otherwise the details page is shown.
            if (!string.IsNullOrEmpty(err))
            {
                ShowErrorResult(err);
            }
            else if (g_VodUiPageManager.bRequestDetailsForSerChannelMode)
            {
                g_VodUiPageManager.OpenFilm(film);
            }
            else
            {
                IVodUI_OnFilmDetails(film);
            }
        }

        public void IVodUI_BeforeOpenFilm()
        {
            UIManager.MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.NoneNone, new MenuPanelInitParams());  //need close VodPage before start
            // Dialog history is cleared only after the left panel has been switched off.
            UIManager.MainUIManager._m.IUIMainApi_ClearDialogHistory();
        }

        void ShowLongPressMenu(VodBaseItem item)
        {
            // "Open" appears only when an item was given, "Genres" only when genres exist, and
            // "Sort By" only when sort types exist. "Home" is always present. Because the rows
            // shift with these conditions, the callback matches the chosen caption text rather
            // than its index.
            bool fl = item is VodFilm;
            List<string> captions = new List<string>();
            if (item != null)
                captions.Add(Loc.GetString("OpenChannel"));
            if (g_VodUiPageManager.VodManager.GetGenresInList().Count > 0)
                captions.Add(Loc.GetString("Genres"));
            List<VodSortType> vslist = g_VodUiPageManager.VodManager.GetSortTypes();
            if (vslist != null && vslist.Count > 0)
                captions.Add(Loc.GetString("Sort By"));
            captions.Add(Loc.GetString("Teletext_Home"));

            UIC.UicApi.Owner.ShowCustomListDlg(captions, -1, "", (int index) => 
            {
                string s = captions[index];
                if (s == Loc.GetString("OpenChannel"))
                    g_VodUiPageManager.OnItemClick(item, true);
                else if (s == Loc.GetString("Genres"))
                    ShowGenres();
                else if (s == Loc.GetString("Sort By"))
                    ShowSort();
                else if (s == Loc.GetString("Teletext_Home"))
                    GoHome();
            }, true);

        }

        void GoHome()
        {
            // Clearing the path and the search line and then re-requesting returns the page to the
            // top level.
            g_VodUiPageManager.RequestParams.Path2.Clear();
            g_VodUiPageManager.RequestParams.SearchLine = "";
            g_VodUiPageManager.VodManager.ReuqestFilmsOrFromBase(g_VodUiPageManager.RequestParams, false);            
        }

        public void ShowGenres()
        {
            // After a 300 ms delay on a pool thread, the genre dialog is opened on the UI thread.
            // grs is captured so the chosen index maps to the same list that was shown. The chosen
            // genre becomes the first path element, or replaces it, while any deeper path elements
            // are kept.
            Task.Run(new Action(() => 
            {
                Thread.Sleep(300);
                CpcApi.Owner.Threads_AsyncUIRun(new Action(() =>
                {
                    List<string> list = new List<string>();
                    List<VodGenre> grs = g_VodUiPageManager.VodManager.GetGenresInList();
                    foreach (var itm in grs)
                    {
                        list.Add(itm.Caption);
                    }

                    UIC.UicApi.Owner.ShowCustomListDlg(list, -1, "", (int index) => 
                    {
                        VodGenreFolder folder = new VodGenreFolder(grs[index]);

                        if (g_VodUiPageManager.RequestParams.Path2.Count == 0)
                            g_VodUiPageManager.RequestParams.Path2.Add(folder);
                        else
                            g_VodUiPageManager.RequestParams.Path2[0] = folder;
                        g_VodUiPageManager.VodManager.ReuqestFilmsOrFromBase(g_VodUiPageManager.RequestParams, false);
                    }, true);
                }));                    
            }));
        }

        public void ShowSort()
        {
            // Follows the same 300 ms delay and UI-thread pattern as ShowGenres. j is the index of
            // the sort type currently in use, or −1 if none matches, and it is passed as the
            // dialog's initial index. Choosing a type stores it and re-requests the films.
            Task.Run(new Action(() =>
            {
                Thread.Sleep(300);
                CpcApi.Owner.Threads_AsyncUIRun(new Action(() =>
                {
            List<string> list = new List<string>();
                    List<VodSortType> grs = g_VodUiPageManager.VodManager.GetSortTypes();
                    int j = -1;
            foreach (var itm in grs)
            {
                        if (itm.Type == g_VodUiPageManager.RequestParams.SortType.Type)
                            j = list.Count;
                list.Add(itm.Caption);
            }

                    UIC.UicApi.Owner.ShowCustomListDlg(list, j, "", (int index) =>
            {
                        g_VodUiPageManager.RequestParams.SortType = grs[index];
                        g_VodUiPageManager.VodManager.ReuqestFilmsOrFromBase(g_VodUiPageManager.RequestParams, false);
                    }, true);
                }));
            }));
        }

        void ShowInfo(VodBaseItem item)
        {
            MenuPanelInitParams imps = new MenuPanelInitParams();
            imps.ObjectParam = item;
            // The current download process is stopped before the left panel switches to VODInfo
            // mode with the item as its parameter.
            g_VodUiPageManager.StopCurrentDownloadProcess();
            MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.VODInfo, EVideoPanelMode.NoneNone, imps);
        }
    }
}
