/*
 * Backs a cover-image element. Its view is created by the context's creator for the given group,
 * image and margin calls are forwarded to that view, and clicks reported back run the handler
 * supplied at construction. A null handler makes clicks do nothing.
 */
using NoPCL;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels
{
    public class CoverImageModel : UIElemetBaseModel
    {
        ICoverImageView _View;
        SimpleEventHandler _Click;

        public CoverImageModel(LeftMenuPageModelContext context, IGroup group, SimpleEventHandler click)
            : base(context)
        {
            _Click = click;
            _View = context.Creater.CreateCoverImageModelView(this, group);
    }

        public void SetImage(string fname, byte[] streamImage)
    {
            _View.IVodCollectionModelView_SetImage(fname, streamImage);
    }

        public void EnableLeftMardin(bool en)
    {
            _View.IVodCollectionModelView_EnableLeftMardin(en);
    }

        public void OnClick()
        {
            if (_Click != null)
                _Click();
        }
    }
}
