/*
 * A Xamarin.Forms label behind the ILabelView model interface, covering its text, visibility,
 * error colour and taps.
 */
using System;
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A line of text of a page: a caption (bold), a status line or a plain text.
    /// </summary>
    class LabelView : Label, ILabelView
    {
        public LabelView(string caption, bool isCaption, bool isWrapContent, bool isFocusable)
        {
            Text = caption;
            if (isCaption)
                FontAttributes = FontAttributes.Bold;
            // A wrapped label takes only its text's width; otherwise it fills the row.
            HorizontalOptions = isWrapContent ? LayoutOptions.Start : LayoutOptions.FillAndExpand;
            IsTabStop = isFocusable;
        }

        public void SetText(string s)
        {
            Text = s;
        }

        public void SetVisible(bool v)
        {
            IsVisible = v;
        }

        /// <summary>
        /// Implemented explicitly because the interface method has the same name as the Label
        /// property IsVisible.
        /// </summary>
        bool ILabelView.IsVisible() => IsVisible;

        public object GetView() => this;

        public void SetErrorColor(bool er)
        {
            // Color.Default brings back the platform colour rather than a fixed one.
            TextColor = er ? Color.Red : Color.Default;
        }

        /// <summary>
        /// Each call adds another tap recognizer, so calling twice runs both handlers on every tap.
        /// </summary>
        public void AddtOnClick(Action ev)
        {
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => ev();
            GestureRecognizers.Add(tap);
        }
    }
}
