/*
 * Draws subtitles into a WPF Image control by building a DrawingGroup and assigning it to the
 * control as a DrawingImage. Two inputs feed shared state under a lock on the renderer.
 * UpdateBitmap queues positioned bitmap subtitles, and SetLines3 replaces the text lines and drops
 * any bitmaps. MyInvalidate moves itself onto the control's dispatcher thread and then draws
 * either every queued bitmap or, if there are none, the text lines with coloured segments; when it
 * has neither, it clears the image. OnElementChanged has to run before any invalidation, because
 * it creates the control and sets _View, and MyInvalidate reads both.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Xamarin.Forms.Platform.WPF;
using ProgFTV.MyViews;
using Xamarin.Forms;
using static ProgFTV.MyViews.NativeSubtitlesView;
using CPC.Engines;
using System;

namespace ProgFTV.Droid.NativeViews
{

    class NativeSubtitlesViewRenderer : ViewRenderer<View, System.Windows.Controls.Image>, INativeSubtitlesView
    {
        /// <summary>
        /// SetLines3 compares against this to skip redundant redraws, and a non-empty value selects
        /// text drawing in MyInvalidate.
        /// </summary>
        string _Line3;
        List<string> _Lines;
        /// <summary>
        /// Drawn in insertion order; the ext flag of an incoming entry decides whether it is added
        /// to the list or replaces it.
        /// </summary>
        List<BitmapSubtitlesParams> _Bitmaps = new List<BitmapSubtitlesParams>();

        /// <summary>
        /// Zero is treated as 40 when drawing.
        /// </summary>
        int _CharsPerLine;
        Typeface _Font;
        double _LeftBorder;

        NativeSubtitlesView _View;
        public NativeSubtitlesViewRenderer() : base()
        {
            // Used to draw each line segment and to derive line spacing; OnDestroy sets it to
            // null.
            _Font = new Typeface("Courier New");
            _LeftBorder = Dimentions.LeftRightBorder;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    SetNativeControl(new System.Windows.Controls.Image() 
                    { 
                    });
                }
                _View = (NativeSubtitlesView)e.NewElement;
                _View.Renderer = this;
            }
        }

        /// <summary>
        /// Nulls each entry's Bitmap reference before emptying the list.
        /// </summary>
        void DestoryBitmaps()
        {
            foreach (var b in _Bitmaps)
                b.Bitmap = null;

            _Bitmaps.Clear();
        }
        public void OnDestroy()
        {
            _Font = null;
            DestoryBitmaps();
        }

        /// <summary>
        /// A null p, or a p whose ext is false, first discards the existing bitmaps. So a non-ext
        /// bitmap replaces everything, an ext one is added to the others, and null only clears. The
        /// redraw happens after the lock is released.
        /// </summary>
        public void UpdateBitmap(BitmapSubtitlesParams p)
        {
            lock (this)
            {
                if(p == null || !p.ext)
                {
                    DestoryBitmaps();
                }
                if (p != null)
                {
                    _Bitmaps.Add(p);
                }
            }
            MyInvalidate();
        }

        /// <summary>
        /// Always discards bitmaps. It returns without redrawing only when line equals the stored
        /// _Line3 and there were no bitmaps, so a new lines list arriving with an unchanged line is
        /// not stored in that case.
        /// </summary>
        public void SetLines3(int charsPerLine,List<string> lines, string line)
        {
            lock (this)
            {
                bool needUpdate = _Bitmaps.Count > 0;
                DestoryBitmaps();
                if (line == _Line3 && !needUpdate)
                    return;

                _Line3 = line;
                _Lines = lines;
                _CharsPerLine = charsPerLine;
            }
            MyInvalidate();
        }

        public void MyInvalidate()
        {
            // When called off the UI thread, it queues itself asynchronously on the dispatcher and
            // returns, so drawing only happens on the control's thread.
            if (!Control.Dispatcher.CheckAccess())
            {
                Control.Dispatcher.BeginInvoke(new Action(MyInvalidate));
                return;
            }
            double w = _View.Width;
            double h = _View.Height;
            lock (this)
            {
                // Bitmaps take priority: while any are queued, the text lines are not drawn.
                if (!string.IsNullOrEmpty(_Line3) || _Bitmaps.Count > 0)
                {
                    var drawingGroup = new DrawingGroup();
                    using (var dc = drawingGroup.Open())
                    {
                        try
                        {
                            //Transparent rectangle over the whole area
                            dc.DrawRectangle(null, new System.Windows.Media.Pen(Brushes.Transparent, 1), new Rect(0, 0, w, h));

                            if(_Bitmaps.Count > 0)
                            {
                                foreach(BitmapSubtitlesParams p in _Bitmaps)
                                {
                                    BitmapSource image = p.Bitmap as BitmapSource;
                                    // Left, Top, Right and Bottom are fractions of the view size,
                                    // truncated to whole units. For example, w=800, h=450, Left
                                    // 0.1, Right 0.9, Top 0.8 and Bottom 0.95 give the rect (80,
                                    // 360, 640, 67).
                                    Rect r = new Rect((int)(w*p.Left),
                                        (int)(h * p.Top),
                                        (int)(w * (p.Right - p.Left)),
                                        (int)(h * (p.Bottom - p.Top)));
                                    dc.DrawImage(image, r);
                                }
                            }
                            else
                            {
                                int charsPerLine = _CharsPerLine == 0 ? 40 : _CharsPerLine;
                                // The starting font size gives each character an equal share of
                                // the width.
                                double fontSizeOrg = w /charsPerLine;
                                float scale = 1;
                                // Measures five W glyphs in the UI window's font and scales that
                                // by charsPerLine/5 to estimate the full line width. The lines
                                // themselves are drawn with _Font.
                                FormattedText t = new FormattedText("WWWWW", System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
                                    new Typeface(ProgFTV.WPF.App.g_UiWindow.FontFamily.Source), fontSizeOrg, Brushes.White, CPC.UI.DisplayState.Density);
                                double textWidth = t.Width * charsPerLine/5;
                                double fontSize = fontSizeOrg;
                                double border2 = _LeftBorder * 2;
                                // If the estimate overflows the bordered width, the font is shrunk
                                // to fit 90% of the width and measured again. For example, w=800,
                                // border2=20 and textWidth=900 give scale ≈ 0.78, so a 20 font
                                // becomes about 15.7.
                                if (textWidth > w - border2 + 1)
                                {
                                    scale = (float)(w * 0.9f / (textWidth + border2));
                                    fontSize = fontSizeOrg * scale;

                                    t = new FormattedText("WWWWW", System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
                                    new Typeface(ProgFTV.WPF.App.g_UiWindow.FontFamily.Source), fontSize, Brushes.White, CPC.UI.DisplayState.Density);
                                    textWidth = textWidth =t.Width * charsPerLine/5;
                                }
                                // The first line starts three line spacings plus one border above
                                // the bottom, and the block is centred horizontally on the
                                // estimated width.
                                double h1 = h - (fontSize * _Font.FontFamily.LineSpacing * 3 + _LeftBorder);
                                double w1 = (w - textWidth) / 2;
                                if(_Lines.Count <= 2)
                                    h += fontSize;

                                foreach (var line in _Lines)
                                {
                                    DrawLine(line, dc, w1, h1, fontSize);
                                    // Lines advance by fontSize, not by the LineSpacing used for
                                    // the starting offset.
                                    h1+=fontSize;
                                }
                            }
                        }
                        catch { }
                        // This runs even after an exception, because the catch above swallows it,
                        // so whatever was drawn up to that point is shown.
                        Control.Source = new DrawingImage(drawingGroup);
                    }
                }
                else
                {
                    // With no text and no bitmaps, the image is cleared.
                    Control.Source = null;
                }
            }
        }

        /// <summary>
        /// Created lazily on the first GetColor call.
        /// </summary>
        static SolidColorBrush[] g_ColorBrushes = null;

        public static SolidColorBrush GetColor(int index)
        {
            if (g_ColorBrushes == null)
            {
                g_ColorBrushes = new SolidColorBrush[]
                    { Brushes.Black,Brushes.Red,Brushes.Green,Brushes.Yellow,Brushes.Blue,Brushes.Magenta,Brushes.Cyan,Brushes.White };
            }
            // Masking with 7 maps any int into 0 to 7. For example, 9 gives Red and -1 gives
            // White.
            return g_ColorBrushes[index & 7];
        }

        void DrawLine(string text, DrawingContext dc, double l, double h, double fontSize)
        {
            int start = 0;
            int end = 0;
            int textLength = text.Length;
            SolidColorBrush brush = Brushes.White;
            while(end < textLength)
            {
                end = textLength;
                for (int i = start; i < textLength; i++)
                {
                    char c = text[i];
                    if (c >= 0x10 && c <= 0x17)
                    {
                        end = i;
                        break;
                    }
                }
                if (end > start)
                {
                    string s = text.Substring(start, end - start);
                    FormattedText t = new FormattedText(s, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
                        _Font, fontSize, Brushes.Black, CPC.UI.DisplayState.Density);
                    // The outline offset is the smaller of 2 pixels in DIP and a fifteenth of the
                    // font size.
                    double px = Math.Min((double)CPC.UI.DisplayState.PixelsToDip(2), fontSize/15);
                    // Four black copies at the corners of a px square form an outline, and the
                    // coloured copy is drawn on top at their centre.
                    dc.DrawText(t, new System.Windows.Point(l, h));
                    dc.DrawText(t, new System.Windows.Point(l + px, h));
                    dc.DrawText(t, new System.Windows.Point(l + px, h + px));
                    dc.DrawText(t, new System.Windows.Point(l, h + px));
                    t = new FormattedText(s, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
                        _Font, fontSize, brush, CPC.UI.DisplayState.Density);
                    dc.DrawText(t, new System.Windows.Point(l+px/2, h+ px/2));

                    // Moves the x position past the segment so the next colour continues on the
                    // same line.
                    l += t.Width;
                }
                if (end < textLength)
                {
                    char c = text[end];
                    if(c >= 0x10 && c <= 0x17)
                    {
                        brush = GetColor(c - 0x10);
                    }
                    start = end + 1;
                }
            }
        }
    }
}
