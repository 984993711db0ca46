/*
 * Builds WPF brushes for the app's backgrounds from the static settings kept in
 * FtvBackgroudManager. The public getters try an image brush from g_BackImageFileName where the
 * caller allows one, and otherwise fall back to a three-stop radial gradient or a solid brush made
 * from the current scheme colors. Colors arrive as Xamarin.Forms colors and are converted with
 * WpfFunctions.FormsColor2WPF. A transparency byte becomes colour alpha for gradients and brush
 * opacity for images.
 */
using ProgFTV.WPF.Code;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ProgFTV.Code
{
    public class DFSO_BackgroudManager
    {

        /// <summary>
        /// The gradient's shape comes from g_CenterX/Y and g_RadiusX/Y, so changes made through
        /// FtvBackgroudManager.ApplyValue show up in brushes built after them. Colour alpha comes
        /// from tr through CreateGradientBackgroundColor.
        /// </summary>
        static Brush CreateGradientBackground(byte tr)
        {
            var clrs = FtvBackgroudManager.CreateGradientBackgroundColor(tr);

            var v = new System.Windows.Point(FtvBackgroudManager.g_CenterX, FtvBackgroudManager.g_CenterY);

            RadialGradientBrush radialGradientBrush = new RadialGradientBrush(
                new GradientStopCollection()
                {
                    new GradientStop(WpfFunctions.FormsColor2WPF(clrs[0]), 0.0),
                    new GradientStop(WpfFunctions.FormsColor2WPF(clrs[1]), 0.352294),
                    new GradientStop(WpfFunctions.FormsColor2WPF(clrs[2]), 0.74569),
                 });

            radialGradientBrush.RadiusX = FtvBackgroudManager.g_RadiusX;
            radialGradientBrush.RadiusY = FtvBackgroudManager.g_RadiusY;
            // Center and GradientOrigin share one point, so the gradient spreads evenly outward
            // from that point.
            radialGradientBrush.Center = v;
            radialGradientBrush.GradientOrigin = v;

            // The rotation pivots on the same point as the gradient centre.
            RotateTransform rotateTransform = new RotateTransform();
            rotateTransform.CenterX = v.X;
            rotateTransform.CenterY = v.Y;
            rotateTransform.Angle = 180.0;
            radialGradientBrush.RelativeTransform = rotateTransform;

            return radialGradientBrush;
        }

        /// <summary>
        /// Returns null when no image is configured or when building the brush throws, such as for
        /// a file name that is not a valid absolute Uri, so every caller can fall back to a
        /// gradient.
        /// </summary>
        static ImageBrush GetImageBackgroudIfPossible(byte tr)
        {
            if (string.IsNullOrEmpty(FtvBackgroudManager.g_BackImageFileName))
            {
                return null;
            }

            try
            {
                ImageBrush b = new ImageBrush();

                b.Stretch = Stretch.Fill;
                b.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(FtvBackgroudManager.g_BackImageFileName));

                // A value of 0xFF leaves the brush at its default full opacity. For example, 0xC0
                // gives 192 / 255 ≈ 0.75.
                if (tr != 0xFF)
                {
                    b.Opacity = tr / 255.0;
                }

                return b;
            }
            catch
            {
                return null;
            }
        }

        static public Brush GetOSDBackground()
        {
            // The OSD never uses the image, only the gradient at the OSD transparency.
            return CreateGradientBackground(FtvBackgroudManager.GetOsdTransparency());
        }

        static public Brush GetGlobalBackground()
        {
            var v1 = GetImageBackgroudIfPossible(0xFF);
            if(v1!=null)
            {
                return v1;
            }

            return CreateGradientBackground(0xFF);
        }

        static public Brush GetLeftPanelBackground(bool forFullScreen)
        {
            // The image is only considered in full-screen mode; otherwise the left panel always
            // gets the gradient.
            if(forFullScreen)
            {
                var v1 = GetImageBackgroudIfPossible(FtvBackgroudManager.GetLeftPanelTransparency());
                if (v1 != null)
                {
                    return v1;
                }
            }

            return CreateGradientBackground(FtvBackgroudManager.GetLeftPanelTransparency());
        }

        static public Brush GetFixedMainColorBackground()
        {
            var v1 = GetImageBackgroudIfPossible(0xFF);
            if (v1 != null)
            {
                return v1;
            }

            // Uses only the middle gradient colour, fully opaque, as a flat fill.
            return new SolidColorBrush(WpfFunctions.FormsColor2WPF(FtvBackgroudManager.CreateGradientBackgroundColor(0xFF)[1]));
        }
    }
}
