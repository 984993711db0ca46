/*
 * Builds WPF brushes for the application's backgrounds from settings held in FtvBackgroudManager.
 * A radial three-stop gradient is the common fallback. A configured background image is tried
 * first for the global, fixed-colour and full-screen left-panel backgrounds. A transparency byte
 * from 0 to 255 flows into each brush, as stop colours for gradients and as opacity for images.
 */
using System;
using Xamarin.Forms;

namespace ProgFTV.Resources
{
    public class DFSO_BackgroudManager
    {
        private static System.Windows.Media.Brush CreateGradientBackground(byte tr)
        {
            // Indexes 0 to 2 are read, so the returned colour array needs at least three entries.
            // The transparency byte is passed on to build those colours.
            Xamarin.Forms.Color[] beginColorLst = FtvBackgroudManager.CreateGradientBackgroundColor(tr);

            System.Windows.Point centerPoint = new System.Windows.Point(FtvBackgroudManager.g_CenterX, FtvBackgroudManager.g_CenterY);

            System.Windows.Media.RadialGradientBrush resultBrush = new System.Windows.Media.RadialGradientBrush(
                new System.Windows.Media.GradientStopCollection
                {
                    new System.Windows.Media.GradientStop(ProgFTV.WPF.Code.WpfFunctions.FormsColor2WPF(beginColorLst[0]), 0),
                    new System.Windows.Media.GradientStop(ProgFTV.WPF.Code.WpfFunctions.FormsColor2WPF(beginColorLst[1]), 0.352294),
                    new System.Windows.Media.GradientStop(ProgFTV.WPF.Code.WpfFunctions.FormsColor2WPF(beginColorLst[2]), 0.74569),
                }
            )
            {
                RadiusX = FtvBackgroudManager.g_RadiusX,
                RadiusY = FtvBackgroudManager.g_RadiusY,
                Center = centerPoint,
                GradientOrigin = centerPoint,
                RelativeTransform = new System.Windows.Media.RotateTransform()
                {
                    CenterX = centerPoint.X,
                    CenterY = centerPoint.Y,
                    Angle = 180
                }
            };
            return resultBrush;
        }

        private static System.Windows.Media.ImageBrush GetImageBackgroudIfPossible(byte tr)
        {
            if (String.IsNullOrEmpty(FtvBackgroudManager.g_BackImageFileName))
            {
                return null;
            }

            try
            {
                System.Windows.Media.ImageBrush resultBrush = new System.Windows.Media.ImageBrush();
                resultBrush.Stretch = System.Windows.Media.Stretch.Fill;
                // Any failure while building the URI or the bitmap is swallowed by the empty catch
                // and ends in null, so callers fall back to a gradient or solid brush.
                resultBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(FtvBackgroudManager.g_BackImageFileName));
                // Opacity is scaled from the byte, e.g. 128 gives about 0.5. A value of 255 leaves
                // the brush at its default full opacity.
                if (tr != 255)
                    resultBrush.Opacity = tr / 255.0;
                return resultBrush;
            }
            catch
            {
            }

            return null;
        }

        public static System.Windows.Media.Brush GetOSDBackground()
        {
            // The on-screen-display background never uses the image, only the gradient at the OSD
            // transparency.
            return CreateGradientBackground(FtvBackgroudManager.GetOsdTransparency());
        }

        public static System.Windows.Media.Brush GetGlobalBackground()
        {
            var imageBrush = GetImageBackgroudIfPossible(255);
            if (imageBrush != null) return imageBrush;     

            return CreateGradientBackground(255);
        }

        public static System.Windows.Media.Brush GetLeftPanelBackground(bool forFullScreen)
        {
            // Outside full screen the image is skipped, so the panel always shows the gradient.
            if (forFullScreen)
            {
                var imageBrush = GetImageBackgroudIfPossible(FtvBackgroudManager.GetLeftPanelTransparency());
                if (imageBrush != null) return imageBrush;
            }

            return CreateGradientBackground(FtvBackgroudManager.GetLeftPanelTransparency());
        }

        public static System.Windows.Media.Brush GetFixedMainColorBackground()
        {
            var imageBrush = GetImageBackgroudIfPossible(255);
            if (imageBrush != null) return imageBrush;
            // Without an image, a solid brush of the middle gradient colour (index 1) built at
            // full opacity is used.
            return new System.Windows.Media.SolidColorBrush(ProgFTV.WPF.Code.WpfFunctions.FormsColor2WPF(FtvBackgroudManager.CreateGradientBackgroundColor(255)[1]));
        }
    }
}
