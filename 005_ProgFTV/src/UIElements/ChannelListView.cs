using BaseTypes;
using ChList;
using CPC.Actions;
using ProgFTV.MyViews;
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// A channel list as a column of rows, one a node of the model: a channel shows its number
    /// (when it has one) and its name, any other node its text. The focused row is the model's
    /// current one; taps, long presses and keys go to the model.
    /// </summary>
    class ChannelListView : StackLayout, IChannelListViewBeforeCreate, IChannelListView, IPlatformInput
    {
        /// <summary>
        /// One row: a tap clicks its node, a long press opens the node's menu, keys go to the list.
        /// </summary>
        class Row : Label, IPlatformInput
        {
            readonly ChannelListView _List;

            public Row(ChannelListView list)
            {
                _List = list;
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => _List._Model.OnClick(_List.Children.IndexOf(this));
                GestureRecognizers.Add(tap);
            }

            public bool OnKey(MyKeycode key, bool isDown, int repeatCount, bool longPress) => _List.OnKey(key, isDown, repeatCount, longPress);

            public bool OnLongPress()
            {
                _List._Model.OnLongClick(_List.Children.IndexOf(this));
                return true;
            }
        }

        readonly ChannelListModel _Model;
        int _Focused = -1;
        int _Marked = -1;
        bool _Focusable = true;
        bool _NodesFocusable = true;

        public ChannelListView(ChannelListModel model)
        {
            _Model = model;
        }

        void Rebuild()
        {
            Children.Clear();
            for (int i = 0; i < _Model.GetItemCount(); i++)
            {
                Children.Add(new Row(this));
                UpdateRow(i);
            }
        }

        void UpdateRow(int i)
        {
            if (i < 0 || i >= Children.Count || i >= _Model.GetItemCount())
                return;
            Node n = _Model.GetNode(i);
            string text = n is ChannelTree ? ((ChannelTree)n).GetTreeCaption() : n.Text;
            if (n.Type == Node.EType.Channel && n.Channel != null && n.Channel.m_ChannelNumber > 0)
                text = n.Channel.m_ChannelNumber + " " + text;
            Label row = (Label)Children[i];
            row.Text = text;
            row.FontAttributes = i == _Marked ? FontAttributes.Bold : FontAttributes.None;
        }

        public object GetViewObject() => this;

        public IChannelListView GetChannelListView() => this;

        public void AfterCreate()
        {
        }

        public bool IsNeedAdditionRefreshAfterCreateList() => false;

        public int GetSpanCountOrOne() => 1;

        public void ScrollToPosition(int index, bool smooth)
        {
            SetFocusedIndexValue(index, true);
        }

        public int GetPageUpDownCount() => 10;

        public bool FocusSearch(bool toLeft) => false;

        public void RefreshGuideTimer()
        {
        }

        /// <summary>
        /// The focused row, else the first one.
        /// </summary>
        public void RequestFocus()
        {
            if (_Focused >= 0 && _Focused < Children.Count)
                Children[_Focused].Focus();
            else if (Children.Count > 0)
                Children[0].Focus();
        }

        public void EnableEditMode(bool en)
        {
        }

        public void EnableFocusable(bool v)
        {
            _Focusable = v;
        }

        public void MyNotifyItemChanged(int index)
        {
            UpdateRow(index);
        }

        public void MyNotifyDataSetChanged(int newFocused)
        {
            Rebuild();
            SetFocusedIndexValue(newFocused, true);
        }

        public void MyNotifyItemMoved(int fromPosition, int toPosition)
        {
            View row = Children[fromPosition];
            Children.RemoveAt(fromPosition);
            Children.Insert(toPosition, row);
        }

        public void MyNotifyItemRemoved(int index)
        {
            Children.RemoveAt(index);
            if (_Focused >= Children.Count)
                _Focused = Children.Count - 1;
        }

        public void ScrollTo(int index)
        {
            SetFocusedIndexValue(index, true);
        }

        public int GetFocusedIndex() => _Focused;

        /// <summary>
        /// With withUpdate the row takes the focus, unless the list is not focusable now.
        /// </summary>
        public void SetFocusedIndexValue(int index, bool withUpdate)
        {
            _Focused = index;
            if (withUpdate && _Focusable && _NodesFocusable && index >= 0 && index < Children.Count)
                Children[index].Focus();
        }

        public void OnDestory2()
        {
        }

        public void UpdateChannelLogo(ChannelID id)
        {
        }

        /// <summary>
        /// Logos, descriptions and progress are not shown; focusable false (the search mode) keeps
        /// the focus off the rows.
        /// </summary>
        public void SetNodes(int selected, bool focusable, bool isLogoPresent, bool isDescrPressent, CPC.UIOptions.EChListStyleForLogos logoStyle, bool progressNeed)
        {
            _NodesFocusable = focusable;
            Rebuild();
            SetFocusedIndexValue(selected, true);
        }

        /// <summary>
        /// The marked row is shown in bold.
        /// </summary>
        public void SetSpecialItemMark(int index)
        {
            int old = _Marked;
            _Marked = index;
            UpdateRow(old);
            UpdateRow(index);
        }

        public void UpdateListEditMode()
        {
        }

        public bool OnKey(MyKeycode key, bool isDown, int repeatCount, bool longPress) => _Model.OnKeyPress(key, isDown, repeatCount, longPress);

        public bool OnLongPress() => false;
    }
}
