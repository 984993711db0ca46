using ProgFTV.Code;
using Xamarin.Forms;

namespace ProgFTV.MyViews
{
    /// <summary>
    /// A layer of the main form that can carry the app's radial gradient backdrop (the colours of
    /// the scheme or skin, FtvBackgroudManager) behind its children.
    /// </summary>
    public class NativeGradiendBackground : Grid
    {
        public enum EBackgroundType
        {
            None,
            Main,
            LeftPanelOnlyLeft,
            FullScreenAsLeft
        }

        EBackgroundType _Type = EBackgroundType.None;

        /// <summary>
        /// The main backdrop is opaque; the left panel and the full-screen layer over the video take
        /// the transparency of the scheme. The colours go from the outer stop to the inner one.
        /// </summary>
        public void SetBackgroundType(EBackgroundType type, bool force)
        {
            if (type == _Type && !force)
                return;
            _Type = type;
            if (type == EBackgroundType.None)
            {
                Background = null;
                return;
            }
            byte tr = type == EBackgroundType.Main ? (byte)0xFF : type == EBackgroundType.LeftPanelOnlyLeft ?
                FtvBackgroudManager.GetLeftPanelTransparency() : FtvBackgroudManager.GetOsdTransparency();
            Color[] c = FtvBackgroudManager.CreateGradientBackgroundColor(tr);
            GradientStopCollection stops = new GradientStopCollection();
            for (int i = 0; i < c.Length; i++)
                stops.Add(new GradientStop(c[i], 1 - i / (float)(c.Length - 1)));
            Background = new RadialGradientBrush(stops, new Point(FtvBackgroudManager.g_CenterX, FtvBackgroudManager.g_CenterY), FtvBackgroudManager.g_RadiusX);
        }
    }
}
