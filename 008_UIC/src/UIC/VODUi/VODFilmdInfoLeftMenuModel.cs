/*
 * Shows a VOD film's info page. The page is built from the item passed in
 * MenuPanelInitParams.ObjectParam, and content is built only when that item is a VodFilm. The
 * cover image and the additional description are stacked in portrait, or placed in a two-column
 * grid otherwise, with the long description below them. The cover is filled when the film raises
 * SmallLogoLoaded after RequestSmallLogo. Clicking the cover or pressing OK opens the film through
 * the shared VOD page manager.
 */
using CPC;
using CPC.UI;
using UIC.UIElemetModels;
using UIC.UIManager;
using VOD;
using UIC.LeftMenuPages;

namespace UIC.VODUi
{
    /// <summary>
    /// A video-panel subclass whose constructor and overrides all do nothing.
    /// </summary>
    internal class VodDetailsVideoPanel : BaseVideoPanel
    {
        public VodDetailsVideoPanel()
        {
        }

        public override void AfterCreatePanel()
        {
        }

        public override void OnBeforeDestoryView()
        {
        }
    }

    public class VODFilmdInfoLeftMenuModel : LeftMenuPageModelContext
    {
        VodFilmBase _FilmBase;
        VodFilm _Film;

        LabelModel _Desctiption;
        CoverImageModel _CoverImage;

        public VODFilmdInfoLeftMenuModel(object parentView, MyBundle state, UIElemetModelsViewCreator cr, CPC.UI.MenuPanelInitParams imps)
            : base(state, cr)
        {
            _FilmBase = imps.ObjectParam as VodFilmBase;
            _Film = _FilmBase as VodFilm;
            // For a non-film item, none of the models are created and no logo event is subscribed.
            if(_Film != null)
            {
                if(CPC.UI.DisplayState.IsPortret)   
                {
                    MyGroupModel g = new MyGroupModel(this);
                    _CoverImage = new CoverImageModel(this, g.GetGroup(), OnImageCLick);
                    new LabelModel(this, g.GetGroup(), _Film._FilmInfo.CollectAdditionDescriptionText(new System.Collections.Generic.List<int>(), false, false), false, true, false);
                }
                else
                {
                    MyHorisontalGridModel g = new MyHorisontalGridModel(this);
                    _CoverImage = new CoverImageModel(this, g.IGroup_GetLeftParent(), OnImageCLick);
                    new LabelModel(this, g.IGroup_GeRightParent(), _Film._FilmInfo.CollectAdditionDescriptionText(new System.Collections.Generic.List<int>(), false, false), false, true, false);                    
                    // In the two-column layout, the cover gets a left margin. The portrait layout
                    // does not.
                    _CoverImage.EnableLeftMardin(true);
                }
                _Desctiption = new LabelModel(this, cr.RootGroup, _Film._FilmInfo.GetMaxDescription(), false, true, false);
                // The handler must be subscribed before RequestSmallLogo runs, so that a logo
                // delivered by that request reaches the cover. BeforeDestory unsubscribes it.
                _Film.SmallLogoLoaded += LogoLoadedHandler;
                UICVodLeftMenuPageModel.g_VodUiPageManager.UpdateSerialsIfNeed(_Film);
                UpdateCoverImage();
            }
        }

        private void OnImageCLick()
        {
            UICVodLeftMenuPageModel.g_VodUiPageManager.OpenFilm(_Film);
        }

        public override void BeforeDestory()
        {
            if(_Film != null) _Film.SmallLogoLoaded -= LogoLoadedHandler;
            base.BeforeDestory();
        }

        /// <summary>
        /// Passes the file name and downloaded bytes to the cover view. The err and async flags are
        /// not used here.
        /// </summary>
        private void LogoLoadedHandler(bool err, string fname, bool async, byte[] imageFromUrl)
        {
            _CoverImage.SetImage(fname, imageFromUrl);
        }

        private void UpdateCoverImage()
		{
            if (_Film == null) return;           
            _Film.RequestSmallLogo(false);
        }


		public override void AfterCreateLeftPanel()
        {
        }

        public override string GetCaption()
        {
            return _FilmBase.GetCaption();
        }

        public override bool IsCancelBackButton()
        {
            return true;
        }

        public override EResult DoSelfOK(bool isHardwareKey)
        {
            // Posting with AlwaysAsyncUIRun defers opening the film until after this call returns.
            // EResult.NoClose keeps the page from closing itself.
            CpcApi.Owner.Threads_AlwaysAsyncUIRun(new System.Action(()=> 
            {
                UICVodLeftMenuPageModel.g_VodUiPageManager.OpenFilm(_Film);
            }));
            return EResult.NoClose;
        }
    }
}
