/*
 * Builds the teletext screen: a menu column and a centred render area, side by side in landscape
 * and stacked with the render area on top in portrait, added to the given parent during
 * construction. The layout acts as its own menu group and hands out GroupHelper wrappers for the
 * render and status areas. TeletextRenderView2 creates the native teletext renderer, forwards
 * touch page selection to the model, and AfterCreate sizes the renderer so a 25-row page fits the
 * screen.
 */
using UIC.UIElemetModels;
using Xamarin.Forms;
using CPC.UI;
using System.Drawing;
using ProgFTV.MyViews;
using CPC.Engines;
using static ProgFTV.UIElements.Scaner.ScannerLayoutView;
using ProgDvbCommon;

namespace ProgFTV.UIElements.Teletext
{
    class TeletextLayoutView : StackLayout, ITeletextLayoutView, IGroup
    {
        StackLayout _MenuLL = new StackLayout() { Orientation = StackOrientation.Vertical };
        StackLayout _RenderLL = new StackLayout();

        public TeletextLayoutView(StackLayout place, TeletextLayoutModel panel) : base()
        {
            bool port = DisplayState.IsPortret;
            this.Orientation = port ? StackOrientation.Vertical : StackOrientation.Horizontal;
            this.Padding = new Thickness(Dimentions.LeftRightBorder);
            // The menu width leaves room for a text box plus its number field.
            _MenuLL.WidthRequest = Dimentions.TextBoxWidth + Dimentions.TextBox2NumberWidth;

            _RenderLL.HorizontalOptions = LayoutOptions.CenterAndExpand;
            _RenderLL.VerticalOptions = LayoutOptions.CenterAndExpand;
            _RenderLL.Padding = new Thickness(Dimentions.LeftRightBorder, 0, 0, 0);

            if (port)
            {
                Children.Add(_RenderLL);
                Children.Add(_MenuLL);
            }
            else
            {
                Children.Add(_MenuLL);
                Children.Add(_RenderLL);
            }
            place.Children.Add(this);
        }

        /// <summary>
        /// As an IGroup, this layout places its children in the menu column rather than in itself.
        /// </summary>
        public object IGroup_GetParent() => _MenuLL;

        public int GetChildCount() => _MenuLL.Children.Count;

        public IGroup ITeletextLayoutView_GetMenuGroup()
        {
            return this;
        }

        public IGroup ITeletextLayoutView_GetVideoRendererGroup()
        {
            return new GroupHelper(_RenderLL);
        }

        /// <summary>
        /// In portrait, the menu column itself is returned. In landscape, every call appends a new
        /// bottom-aligned stack to the menu, so repeated calls add more stacks.
        /// </summary>
        public IGroup ITeletextLayoutView_GetStatusGroupAfterAll()
        {
            if (DisplayState.IsPortret)
            {
                return new GroupHelper(_MenuLL);
            }
            else
            {
                StackLayout statusLL = new StackLayout() { Orientation = StackOrientation.Vertical };
                statusLL.VerticalOptions = LayoutOptions.EndAndExpand;
                _MenuLL.Children.Add(statusLL);
                return new GroupHelper(statusLL);
            }
        }

        public void ITeletextLayoutView_AfterAll()
        {
        }
    }
    class TeletextRenderView2 : ITeletextRenderView, UIC.Teletext.ITeletextRenderView
    {
        public MyViews.NativeTeletextRenderer Render;
        TeletextRenderModel _Panel;
        public TeletextRenderView2(StackLayout parentFrame, TeletextRenderModel panel)
        {
            _Panel = panel;
            Render = new MyViews.NativeTeletextRenderer(panel.API);

            // Routes page selection by touch on the rendered page to the model.
            Render.SelectPageByTouch += _Panel.SelectPageByTouch;
            
            parentFrame.Children.Add(Render);

        }

        public TeletextRenderBase ITeletextRenderView_GetRenderer()
        {
            return Render.GetBaseRender();
        }

        public void ITeletextRenderView_Invalidate()
        {
            Render.MyInvalidate();
        }

        public void OnDestory()
        {
            Render.OnDestroy();
        }

        public bool IsFirstRendered()
        {
            return Render.IsFirstRendered;
        }

        public void AfterCreate()
        {
            //Font size for sceen height
            float fontCharSize = DisplayState.ScreenHeightPixels * 0.9f / 25;
            float w = Render.MessurePanelWidth(fontCharSize);
            //Надо учесть что панель может быть шире канала и вмещаться на всё растояние
            float screenWidth = DisplayState.ScreenWidthPixels * (DisplayState.IsPortret ? 0.9f : 0.7f);
            // If the panel is wider than 90% of the screen width in portrait or 70% in landscape,
            // the font and width shrink together. For example, a 1920 px landscape screen allows
            // 1344 px, so w=1500 scales by about 0.9.
            if (screenWidth < w)
            {
                float scale = screenWidth / w;
                fontCharSize *= scale;
                w *= scale;
            }
            // Pixel sizes are converted to DIP for the Forms layout, and the height assumes 25
            // rows.
            Render.WidthRequest = DisplayState.PixelsToDip(w);
            Render.HeightRequest = DisplayState.PixelsToDip(25 * fontCharSize); //Не точно, строк может быть больше

            Render.HorizontalOptions = LayoutOptions.Center;
            Render.VerticalOptions = LayoutOptions.Center;

        }
    }

}
