/*
 * View contract for setting a cover image from a file name and bytes, and for toggling its left
 * margin.
 */
using System;

namespace UIC.UIElemetModels
{
    public interface ICoverImageView
    {
        void IVodCollectionModelView_AfterInitPanel();
        void IVodCollectionModelView_SetImage(string fname, Byte[] streamImage);
        void IVodCollectionModelView_EnableLeftMardin(bool en);
    }

}
