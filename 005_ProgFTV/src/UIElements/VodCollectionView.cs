using System.Collections.Generic;
using CPC.Actions;
using ProgFTV.MyViews;
using UIC.UIElemetModels;
using VOD;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A VOD listing as a column of rows: a film shows its caption, a folder (genre) its name. A
    /// tap or Enter opens the item through the page, a long press asks for its menu; the up and
    /// down keys move the focus along the rows.
    /// </summary>
    class VodCollectionView : StackLayout, IVodCollectionModelView, IPlatformInput
    {
        /// <summary>
        /// One row: a tap opens its item, a long press asks for the item's menu, keys go to the
        /// list.
        /// </summary>
        class Row : Label, IPlatformInput
        {
            readonly VodCollectionView _List;

            public Row(VodCollectionView list, string caption)
            {
                _List = list;
                Text = caption;
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => _List.OnRowTap(_List.Children.IndexOf(this));
                GestureRecognizers.Add(tap);
            }

            public bool OnKey(MyKeycode key, bool isDown, int repeatCount, bool longPress) => _List.OnKey(key, isDown, repeatCount, longPress);

            public bool OnLongPress()
            {
                _List._Model._Owner.IVodFilmsCollectionViewOwner_OnLockPress(_List._Items[_List.Children.IndexOf(this)]);
                return true;
            }
        }

        readonly VodCollectionModel _Model;
        List<VodBaseItem> _Items = new List<VodBaseItem>();
        int _Focused = -1;

        public VodCollectionView(VodCollectionModel model)
        {
            _Model = model;
        }

        static string GetCaption(VodBaseItem item)
        {
            VodFilm film = item as VodFilm;
            if (film != null)
                return film.GetCaption();
            IRequestPathItem folder = item as IRequestPathItem;
            return folder != null ? folder.IRequestPathItem_GetCaption() : "";
        }

        /// <summary>
        /// isSame: the row was the focused one before the tap.
        /// </summary>
        void OnRowTap(int i)
        {
            if (i < 0 || i >= _Items.Count)
                return;
            _Model._Owner.IVodFilmsCollectionViewOwner_OnClick(_Items[i], i == _Focused);
            IVodCollectionModelView_SetFocusItem(i);
        }

        public void IVodCollectionModelView_AfterInitPanel()
        {
        }

        public void IVodCollectionModelView_BeforeDestroy()
        {
        }

        public void IVodCollectionModelView_BeforeRequest()
        {
            _Items.Clear();
            Children.Clear();
            _Focused = -1;
        }

        public void IVodCollectionModelView_ApplyList(List<VodBaseItem> list)
        {
            _Items = new List<VodBaseItem>(list ?? new List<VodBaseItem>());
            Children.Clear();
            foreach (VodBaseItem item in _Items)
                Children.Add(new Row(this, GetCaption(item)));
            if (_Focused >= _Items.Count)
                _Focused = -1;
        }

        public int IVodCollectionModelView_GetCount() => _Items.Count;

        public void IVodCollectionModelView_SetFocusItem(int index)
        {
            _Focused = index;
            if (index >= 0 && index < Children.Count)
                Children[index].Focus();
        }

        public int IVodCollectionModelView_GetFocusIndex() => _Focused;

        /// <summary>
        /// The focused row, else the first one.
        /// </summary>
        public void IVodCollectionModelView_RequestFucus()
        {
            if (_Focused >= 0 && _Focused < Children.Count)
                Children[_Focused].Focus();
            else if (Children.Count > 0)
                Children[0].Focus();
        }

        public VodBaseItem IVodCollectionModelView_GetItem(int index) => index >= 0 && index < _Items.Count ? _Items[index] : null;

        public bool OnKey(MyKeycode key, bool isDown, int repeatCount, bool longPress)
        {
            switch (MyKeycodes.Update(key))
            {
                case MyKeycode.DpadUp:
                    if (isDown && _Items.Count > 0)
                        IVodCollectionModelView_SetFocusItem(System.Math.Max(0, _Focused - 1));
                    return true;
                case MyKeycode.DpadDown:
                    if (isDown && _Items.Count > 0)
                        IVodCollectionModelView_SetFocusItem(System.Math.Min(_Items.Count - 1, _Focused + 1));
                    return true;
                case MyKeycode.Enter:
                    if (_Focused < 0 || _Focused >= _Items.Count)
                        return false;
                    if (isDown)
                        OnRowTap(_Focused);
                    return true;
            }
            return false;
        }

        public bool OnLongPress() => false;
    }
}
