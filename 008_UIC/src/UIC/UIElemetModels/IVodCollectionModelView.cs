using System.Collections.Generic;
using System.Linq;

using VOD;

namespace UIC.UIElemetModels
{
    /// <summary>
    /// View side of a VOD collection; the page drives it through this lifecycle.
    /// </summary>
    public interface IVodCollectionModelView
    {

        /// <summary>
        /// All UI elements created, Page can start requesting from Provider
        /// </summary>
        void IVodCollectionModelView_AfterInitPanel();

        /// <summary>
        /// Last chance to save it in viewstate
        /// </summary>
        void IVodCollectionModelView_BeforeDestroy();

        /// <summary>
        /// Called before each request to the provider.
        /// </summary>
        void IVodCollectionModelView_BeforeRequest();


        /// <summary>
        /// After request fired (maybe few requests from pandel, one from provider)
        /// </summary>
        /// <param name="list"></param>
        void IVodCollectionModelView_ApplyList(List<VodBaseItem> list);


        int IVodCollectionModelView_GetCount();
        /// <summary>
        /// Index is in the range 0 to GetCount() - 1 of the most recently applied list.
        /// </summary>
        void IVodCollectionModelView_SetFocusItem(int index);
        int IVodCollectionModelView_GetFocusIndex();
        void IVodCollectionModelView_RequestFucus();
        VOD.VodBaseItem IVodCollectionModelView_GetItem(int index);

    }

}
