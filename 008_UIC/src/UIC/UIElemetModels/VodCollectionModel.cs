/*
 * Wraps the view that lists VOD items. The view is created by the context's creator for the given
 * group. List, focus and lifecycle calls are forwarded one-to-one to that view, and an owner
 * receives the item callbacks.
 */
using System.Collections.Generic;
using UIC.LeftMenuPages;
using VOD;

namespace UIC.UIElemetModels
{
    public class VodCollectionModel : UIElemetBaseModel
    {
        /// <summary>
        /// Receives item clicks, long presses and film update requests through
        /// IVodFilmsCollectionViewOwner.
        /// </summary>
        public IVodFilmsCollectionViewOwner _Owner;
        IVodCollectionModelView _View;

        public VodCollectionModel(LeftMenuPageModelContext context, IGroup group, IVodFilmsCollectionViewOwner own)
            : base(context)
        {
            // The view is created before _Owner is assigned.
            _View = context.Creater.CreateVodCollectionModelView(this, group);
            _Owner = own;
        }

        public void AfterInitPanel()
        {
            _View.IVodCollectionModelView_AfterInitPanel();
        }

        public void IVodCollectionModelView_BeforeDestroy()
        {
            _View.IVodCollectionModelView_BeforeDestroy();
        }

        public void BeforeRequest()
        {
            _View.IVodCollectionModelView_BeforeRequest();
        }

        public void ApplyList(List<VodBaseItem> list)
        {
            _View.IVodCollectionModelView_ApplyList(list);
        }

        public int IVodCollectionModelView_GetCount()
        {
            return _View.IVodCollectionModelView_GetCount();
        }

        public void IVodCollectionModelView_SetFocusItem(int index)
        {
            _View.IVodCollectionModelView_SetFocusItem(index);
        }

        public int IVodCollectionModelView_GetFocusIndex()
        {
            return _View.IVodCollectionModelView_GetFocusIndex();
        }

        public void IVodCollectionModelView_RequestFucus()
        {
            _View.IVodCollectionModelView_RequestFucus();
        }

        public VodBaseItem IVodCollectionModelView_GetItem(int index)
        {
            return _View.IVodCollectionModelView_GetItem(index);
        }

        /// <summary>
        /// UICVodLeftMenuPageModel implements this. It routes clicks to navigation or the info
        /// page, long presses to its context menu, and update requests to the VOD manager
        /// synchronously.
        /// </summary>
        public interface IVodFilmsCollectionViewOwner
        {
            void IVodFilmsCollectionViewOwner_OnClick(VodBaseItem item, bool isSame);
            void IVodFilmsCollectionViewOwner_OnLockPress(VodBaseItem item);
            void IVodFilmsCollectionViewOwner_RequestUpdateOfFilm(VodBaseItem item);                
        }
    }
}
