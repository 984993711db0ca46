using System.IO;
using ProgFTV.MyViews;
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// The cover of a film; a tap goes to the model.
    /// </summary>
    class CoverImageView : Image, ICoverImageView
    {
        public CoverImageView(CoverImageModel model)
        {
            TapGestureRecognizer tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => model.OnClick();
            GestureRecognizers.Add(tap);
        }

        public void IVodCollectionModelView_AfterInitPanel()
        {
        }

        /// <summary>
        /// The bytes when there are any, else the file.
        /// </summary>
        public void IVodCollectionModelView_SetImage(string fname, byte[] streamImage)
        {
            if (streamImage != null)
                Source = ImageSource.FromStream(() => new MemoryStream(streamImage));
            else if (!string.IsNullOrEmpty(fname))
                Source = ImageSource.FromFile(fname);
            else
                Source = null;
        }

        public void IVodCollectionModelView_EnableLeftMardin(bool en)
        {
            Margin = new Thickness(en ? Dimentions.LeftRightBorder : 0, 0, 0, 0);
        }
    }
}
