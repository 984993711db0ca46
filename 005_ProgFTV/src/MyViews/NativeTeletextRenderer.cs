using BaseEngine;
using ProgDvbCommon;
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.MyViews
{
    /// <summary>
    /// Shows the teletext page that the renderer of its teletext API holds, as 40 columns of
    /// fixed-width text.
    /// </summary>
    public class NativeTeletextRenderer : ContentView
    {
        const int Columns = 40;
        /// <summary>
        /// Width of a fixed-width character cell against its height.
        /// </summary>
        const float CharAspect = 0.6f;

        readonly TeletextRenderBase _Render;
        readonly Label _Page = new Label() { FontFamily = "monospace" };

        public TeletextRenderModel.SelectPageByTouchEventHandler SelectPageByTouch;

        public bool IsFirstRendered = false;

        public NativeTeletextRenderer(TeletextApi api)
        {
            _Render = new TeletextRenderBase(api);
            Content = _Page;
        }

        public TeletextRenderBase GetBaseRender()
        {
            return _Render;
        }

        /// <summary>
        /// The page is drawn again from the teletext API, as a renderer draws it on invalidate.
        /// </summary>
        public void MyInvalidate()
        {
            _Render.UpdatePage();
            _Page.Text = _Render.CurrentPageText ?? "";
            IsFirstRendered = true;
        }

        public void OnDestroy()
        {
            SelectPageByTouch = null;
        }

        /// <summary>
        /// The width of a page line in the font of that character height.
        /// </summary>
        public float MessurePanelWidth(float fontCharSize)
        {
            _Page.FontSize = CPC.UI.DisplayState.PixelsToDip(fontCharSize);
            return Columns * fontCharSize * CharAspect;
        }
    }
}
