using System;
using System.Collections.Generic;
using System.Text;
using CPC.Actions;
using CPC.UI.MenuPanels;
using UIC.TVSources;
using UIC.UIElemetModels;
using UIC.UIElemetModels.CheckBox;
using UIC.UIElemetModels.DateTimePicker;
using UIC.UIElemetModels.Folder;
using UIC.UIElemetModels.NumberUpDownPanel;
using UIC.UIElemetModels.Scanner;
using VOD;

namespace Example
{
    /// <summary>
    /// The views of the program's element models as lines of text: each view keeps what the model
    /// sets (caption, value, visibility) and the page prints its views in order. Menu items keep
    /// their item so that "select N" can click them.
    /// </summary>
    public class ConsoleViewCreator : UIElemetModelsViewCreator, UIElemetModelsViewCreator.ILeftMenuPageOwnerApi, UIElemetModelsViewCreator.IButtonsControl
    {
        readonly List<ConsoleView> _Views = new List<ConsoleView>();
        public readonly List<MenuPanelItem> MenuItems = new List<MenuPanelItem>();

        public ConsoleViewCreator()
        {
            RootGroup = new ConsoleGroup();
            LeftMenuPageOwnerApi = this;
            ButtonsControl = this;
        }

        // a page's buttons are the console's commands (ok, cancel, custom), always at hand
        public void ILeftMenuPageOwnerApi_SetFocus(int index) { }
        public void ILeftMenuPageOwnerApi_UpdateAfterVisibleChange() { }
        public void ILeftMenuPageOwnerApi_AddButtonsTo(UIC.LeftMenuPages.LeftMenuPageModelContext context, IGroup panel) { }
        public void SetButtonVissible(CPC.UI.EMenuPanelDialogButton btn, bool visible) { }
        public void SetButtonText(CPC.UI.EMenuPanelDialogButton btn, string text) { }

        /// <summary>
        /// A new page: the views of the last one are dropped.
        /// </summary>
        public UIElemetModelsViewCreator BeginPage()
        {
            _Views.Clear();
            MenuItems.Clear();
            return this;
        }

        T Add<T>(T v) where T : ConsoleView
        {
            _Views.Add(v);
            return v;
        }

        public List<string> RenderLines()
        {
            List<string> l = new List<string>();
            foreach (ConsoleView v in _Views)
            {
                string s = v.Visible ? v.Line() : null;
                if (!string.IsNullOrEmpty(s))
                    l.Add(s);
            }
            return l;
        }

        public string RenderText()
        {
            return string.Join(" / ", RenderLines());
        }

        public override ICheckPanelView CreateCheckPanelView(IGroup group, UIC.UIElemetModels.CheckBox.BaseModel model) { return Add(new CheckView()); }
        public override IOptionsButtonView CreateButtonView(IGroup group, ButtonModel model) { return Add(new ButtonView()); }
        public override ILabelView CreateLabelTextView(IGroup group, LabelModel model, string caption, bool isCaption, bool isWrapContent, bool isFocusable)
        {
            LabelView v = Add(new LabelView());
            v.Caption = caption;
            return v;
        }
        public override IOptionsUrlPanelView CreateUrlPanelView(IGroup group, UrlPanelModel model) { return Add(new UrlView()); }
        public override ILabelView CreateStatusLineView(IGroup group, StatusLineModel model) { return Add(new LabelView()); }
        public override IOptionsProgressBarView CreateProgressBarView(IGroup group, ProgressBarModel model) { return Add(new ProgressView()); }
        public override ITextBoxBaseView CreateTextBoxView(IGroup group, TextBoxBaseModel model) { return Add(new TextView()); }
        public override ITextBoxBaseView CreatePasswordView(IGroup group, TextBoxBaseModel model) { return Add(new TextView() { Password = true }); }
        public override ITextBoxBaseView CreateComboBoxView(IGroup group, TextBoxBaseModel model) { return Add(new TextView()); }
        public override IBindKeyItemView CreateBindKeyView(IGroup group, BindKeyItemModel model, BaseAction a) { return Add(new BindKeyView()); }
        public override IFolderView CreateFolderView(IGroup group, UIC.UIElemetModels.Folder.BaseModel model) { return Add(new FolderView()); }
        public override INumberUpDownPanelView CreateNumberUpDownPanelView(IGroup group, UIC.UIElemetModels.NumberUpDownPanel.BaseModel model) { return Add(new NumberView()); }
        public override IDateTimePickerView CreateDateTimePicker(IGroup group, DateTimePickerModel model) { return Add(new DateTimeView()); }
        public override IMyNumberPicker CreateMyNumberPickerView(IDateTimePickerView parent, MyNumberPicker model, EMyNumberPickerType type, int maxChars) { return new NumberPickerView(); }
        public override void CreateVerticalDivForButtonsView(IGroup group) { }
        public override IDivLineView CreateDivLiveView(IGroup group) { return Add(new DivView()); }
        public override IMyGroupView CreateMyGroupView(MyGroupModel model) { return new ConsoleGroup(); }
        public override ITvSourcesMenuPanelItemView CreateTvSourcesMenuPanelItemView(IGroup group, TvSourcesMenuPanelItem model) { return Add(new SourceView()); }
        public override IMenuItemPanelView CreateMenuItemPanelView(MenuItemModel model, MenuPanelItem item, int index, int radioIndexIndex)
        {
            MenuItemView v = Add(new MenuItemView(MenuItems.Count, item));
            MenuItems.Add(item);
            return v;
        }
        public override IChannelListViewBeforeCreate CreateChannelListView(ChannelListModel model, IGroup group, bool readOnly, ChannelListModel.EСolumnMode СolumnMode, bool needPackToGrid) { return Add(new ChannelListView(model)); }
        public override IScannerLayoutView CreateScannerLayoutView(ScannerLayoutModel model) { return new ScannerLayoutView(); }
        public override IVodCollectionModelView CreateVodCollectionModelView(VodCollectionModel model, IGroup group) { return Add(new VodView()); }
        public override ICoverImageView CreateCoverImageModelView(CoverImageModel model, IGroup group) { return new CoverView(); }
        public override IHorisontalGrid CreateMyHorisontalGrid() { return new GridView(); }
        public override ITeletextLayoutView CreateITeletextLayoutView(TeletextLayoutModel model) { return new TeletextLayoutView(); }
        public override ITeletextRenderView CreateTeletextRendererView(IGroup group, TeletextRenderModel model) { return Add(new TeletextView(model)); }
        public override IScanerRightLabelView CreateScanerRightLabelView(ScanerRightLabelModel model, IGroup place, string caption) { return Add(new ScanLabelView() { Caption = caption }); }
        public override IScanerSignalLevelView CreateScanerSignalLevelView(ScanerSignalLevelModel model, IGroup place, string caption) { return Add(new ScanLabelView() { Caption = caption }); }
        public override IScanerStateView CreateScanerStateView(ScanerStateModel model, IGroup place, int stepsCount) { return Add(new ScanStateView()); }
    }

    /// <summary>
    /// What a view shows; Line() is its text (null: nothing to show).
    /// </summary>
    public abstract class ConsoleView
    {
        public string Caption = "";
        public string Value = "";
        public string Tooltip = "";
        public bool Visible = true;
        public bool Enabled = true;

        public abstract string Line();

        protected string Named(string v)
        {
            return string.IsNullOrEmpty(Caption) ? v : Caption + ": " + v;
        }
    }

    public class ConsoleGroup : IGroup, IMyGroupView, IHorisontalGrid
    {
        public object IGroup_GetParent() { return this; }
        public int GetChildCount() { return 0; }
        public IGroup IMyGroupView_GetGroup() { return this; }
        public void IMyGroupView_RemoveAll() { }
        public IGroup IGroup_GetLeftParent() { return this; }
        public IGroup IGroup_GeRightParent() { return this; }
    }

    class GridView : ConsoleGroup { }

    class LabelView : ConsoleView, ILabelView
    {
        Action _Click;
        public void SetText(string s) { Caption = s ?? ""; }
        public void SetVisible(bool v) { Visible = v; }
        public bool IsVisible() { return Visible; }
        public object GetView() { return this; }
        public void SetErrorColor(bool er) { Value = er ? "(!)" : ""; }
        public void AddtOnClick(Action ev) { _Click = ev; }
        public override string Line() { return Caption + (Value.Length > 0 ? " " + Value : ""); }
    }

    class CheckView : ConsoleView, ICheckPanelView
    {
        bool _Checked;
        public void ICheckPanelView_SetText(string caption) { Caption = caption ?? ""; }
        public void ICheckPanelView_SetValue(bool v) { _Checked = v; }
        public void ICheckPanelView_Enable(bool v) { Enabled = v; }
        public bool ICheckPanelView_GetValue() { return _Checked; }
        public void ICheckPanelView_SetToolTip(string s) { Tooltip = s ?? ""; }
        public void ICheckPanelView_SetVisible(bool v) { Visible = v; }
        public void ICheckPanelView_RequestFocus() { }
        public override string Line() { return (_Checked ? "[x] " : "[ ] ") + Caption; }
    }

    class ButtonView : ConsoleView, IOptionsButtonView
    {
        public void IOptionsButtonView_SetCaption(string c) { Caption = c ?? ""; }
        public void IOptionsButtonView_SetTooltip(string tt) { Tooltip = tt ?? ""; }
        public void IOptionsButtonView_SetVisible(bool v) { Visible = v; }
        public void IOptionsButtonView_SetTooltipVisible(bool v) { }
        public override string Line() { return "<" + Caption + ">"; }
    }

    class UrlView : ConsoleView, IOptionsUrlPanelView
    {
        public void IOptionsUrlPanelView_SetValue(string s) { Value = s ?? ""; }
        public string IOptionsUrlPanelView_GetValue() { return Value; }
        public void IOptionsUrlPanelView_SetCaption(string s) { Caption = s ?? ""; }
        public void IOptionsUrlPanelView_SetDescription(string s) { Tooltip = s ?? ""; }
        public void IOptionsUrlPanelView_SetEnabled(bool en) { Enabled = en; }
        public void IOptionsUrlPanelView_DoEnterText() { }
        public void IOptionsUrlPanelView_SetMinWidthID(ESetMinWidthIDParam param) { }
        public override string Line() { return Named(Value); }
    }

    class ProgressView : ConsoleView, IOptionsProgressBarView
    {
        int _Value, _Max = 100;
        public void SetValue(int v) { _Value = v; }
        public void SetVisible(bool v) { Visible = v; }
        public void SetMax(int v) { _Max = v; }
        public override string Line() { return string.Format("[{0}/{1}]", _Value, _Max); }
    }

    class TextView : ConsoleView, ITextBoxBaseView
    {
        public bool Password;
        public void SetCaption(string s) { Caption = s ?? ""; }
        public void SetValue(string s) { Value = s ?? ""; }
        public string GetValue() { return Value; }
        public void SetTooltip(string s) { Tooltip = s ?? ""; }
        public void SetEnabled(bool en) { Enabled = en; }
        public void SetVisible(bool en) { Visible = en; }
        public void SetMinWidthID(ESetMinWidthIDParam param) { }
        public void ITextBox_EnableChangedEvent() { }
        public void ITextBox_SetDoneAndNextEventFromKeybaord(CPC.CpcApi.SimpleHandler ev) { }
        public void ITextBox_RequestFocusOnEditor() { }
        public void ComboBox_CreatePropertiesButton(CPC.CpcApi.SimpleHandler ev) { }
        public override string Line() { return Named(Password && Value.Length > 0 ? "****" : Value); }
    }

    class BindKeyView : ConsoleView, IBindKeyItemView
    {
        readonly string[] _Values = new string[3];
        public void SetCaption(string s) { Caption = s ?? ""; }
        public void SetValue(int index, string s) { if (index >= 0 && index < _Values.Length) _Values[index] = s; }
        public override string Line() { return Named(string.Join(" | ", _Values)); }
    }

    class FolderView : ConsoleView, IFolderView
    {
        public void SetCaption(string s) { Caption = s ?? ""; }
        public void SetTooltip(string s) { Tooltip = s ?? ""; }
        public void SetValue(string s) { Value = s ?? ""; }
        public string GetValue() { return Value; }
        public void SetEnabled(bool en) { Enabled = en; }
        public override string Line() { return Named(Value); }
    }

    class NumberView : ConsoleView, INumberUpDownPanelView
    {
        int _Number;
        public void SetCaption(string s) { Caption = s ?? ""; }
        public void SetToolTip(string s) { Tooltip = s ?? ""; }
        public void SetValue(int v) { _Number = v; }
        public int GetValue() { return _Number; }
        public void SetVisible(bool v) { Visible = v; }
        public void SetEnabled(bool en) { Enabled = en; }
        public void SetMinWidthID(ESetMinWidthIDParam param) { }
        public void RequestFocus() { }
        public override string Line() { return Named(_Number.ToString()); }
    }

    class DateTimeView : ConsoleView, IDateTimePickerView
    {
        public void SetCaption(string s) { Caption = s ?? ""; }
        public void SetValue(string s) { Value = s ?? ""; }
        public string GetValue() { return Value; }
        public void SetTooltip(string s) { Tooltip = s ?? ""; }
        public void SetEnabled(bool en) { Enabled = en; }
        public void SetVisible(bool en) { Visible = en; }
        public void SetMinWidthID(ESetMinWidthIDParam param) { }
        public void Leave() { }
        public override string Line() { return Named(Value); }
    }

    class NumberPickerView : IMyNumberPicker
    {
        public string Value = "";
        public void IMyNumberPicker_SetValue(string s) { Value = s ?? ""; }
        public void IMyNumberPicker_HideKeyboardRequestFocus() { }
    }

    class DivView : ConsoleView, IDivLineView
    {
        public void IDivLineView_SetVisible(bool v) { Visible = v; }
        public override string Line() { return "----"; }
    }

    class SourceView : ConsoleView, ITvSourcesMenuPanelItemView
    {
        bool _Checked;
        public void ITvSourcesMenuPanelItemView_SetCaption(string s) { Caption = s ?? ""; }
        public void ITvSourcesMenuPanelItemView_SetDesription(string s) { Value = s ?? ""; }
        public void ITvSourcesMenuPanelItemView_SetChecked(bool v) { _Checked = v; }
        public bool ITvSourcesMenuPanelItemView_GetChecked() { return _Checked; }
        public void ITvSourcesMenuPanelItemView_SetTextColor(bool isError) { Tooltip = isError ? "(!)" : ""; }
        public override string Line() { return (_Checked ? "[x] " : "[ ] ") + Caption + (Value.Length > 0 ? " - " + Value : "") + Tooltip; }
    }

    class MenuItemView : ConsoleView, IMenuItemPanelView
    {
        readonly int _Index;
        readonly MenuPanelItem _Item;
        public MenuItemView(int index, MenuPanelItem item) { _Index = index; _Item = item; }
        public void SetVisible(bool en) { Visible = en; }
        public bool IsVisible() { return Visible; }
        public override string Line()
        {
            if (_Item == null)
                return null;
            return string.Format("{0}. {1}{2}", _Index, _Item.IsCheckable ? (_Item.Checked ? "[x] " : "[ ] ") : "", _Item.Caption);
        }
    }

    /// <summary>
    /// The channel list shows the nodes of its model.
    /// </summary>
    class ChannelListView : ConsoleView, IChannelListViewBeforeCreate, IChannelListView
    {
        readonly ChannelListModel _Model;
        int _Focused = -1;
        public ChannelListView(ChannelListModel model) { _Model = model; }
        public object GetViewObject() { return this; }
        public IChannelListView GetChannelListView() { return this; }
        public void AfterCreate() { }
        public bool IsNeedAdditionRefreshAfterCreateList() { return false; }
        public int GetSpanCountOrOne() { return 1; }
        public void ScrollToPosition(int index, bool smooth) { _Focused = index; }
        public int GetPageUpDownCount() { return 10; }
        public bool FocusSearch(bool toLeft) { return false; }
        public void RefreshGuideTimer() { }
        public void RequestFocus() { }
        public void EnableEditMode(bool en) { }
        public void EnableFocusable(bool v) { }
        public void MyNotifyItemChanged(int index) { }
        public void MyNotifyDataSetChanged(int newFocused) { _Focused = newFocused; }
        public void MyNotifyItemMoved(int fromPosition, int toPosition) { }
        public void MyNotifyItemRemoved(int index) { }
        public void ScrollTo(int index) { _Focused = index; }
        public int GetFocusedIndex() { return _Focused; }
        public void SetFocusedIndexValue(int index, bool withUpdate) { _Focused = index; }
        public void OnDestory2() { }
        public void UpdateChannelLogo(BaseTypes.ChannelID id) { }
        public void SetNodes(int selected, bool focusable, bool isLogoPresent, bool isDescrPressent, CPC.UIOptions.EChListStyleForLogos logoStyle, bool progressNeed) { _Focused = selected; }
        public void SetSpecialItemMark(int index) { }
        public void UpdateListEditMode() { }
        public override string Line()
        {
            StringBuilder sb = new StringBuilder();
            int n = _Model.GetItemCount();
            for (int i = 0; i < n; i++)
            {
                ChList.Node node = _Model.GetNode(i);
                if (node == null)
                    continue;
                if (sb.Length > 0)
                    sb.Append(Environment.NewLine).Append("  ");
                sb.Append(i == _Focused ? "* " : "  ").Append(Commands.NodeText(node));
            }
            return sb.Length == 0 ? "(empty list)" : sb.ToString();
        }
    }

    class ScannerLayoutView : ConsoleGroup, IScannerLayoutView
    {
        public IGroup IScannerLayoutView_GetLeftPanelGroup() { return this; }
        public IGroup IScannerLayoutView_GetRightPanelGroup() { return this; }
        public void IScannerLayoutView_SetLeftVisible(bool v) { }
        public object GetViewObjectForListMode() { return this; }
    }

    class ScanLabelView : ConsoleView, IScanerRightLabelView, IScanerSignalLevelView
    {
        public void SetValueText(string s) { Value = s ?? ""; }
        public void SetVisible(bool v) { Visible = v; }
        public void SetValue(int value, int lockedOrMinus, bool visble) { Value = value + (lockedOrMinus > 0 ? " locked" : ""); Visible = visble; }
        public override string Line() { return Named(Value); }
    }

    class ScanStateView : ConsoleView, IScanerStateView
    {
        int _Step;
        public void SetValue(int step) { _Step = step; }
        public override string Line() { return "scan state " + _Step; }
    }

    class VodView : ConsoleView, IVodCollectionModelView
    {
        List<VodBaseItem> _List = new List<VodBaseItem>();
        int _Focus = -1;
        public void IVodCollectionModelView_AfterInitPanel() { }
        public void IVodCollectionModelView_BeforeDestroy() { }
        public void IVodCollectionModelView_BeforeRequest() { _List = new List<VodBaseItem>(); }
        public void IVodCollectionModelView_ApplyList(List<VodBaseItem> list) { _List = list ?? new List<VodBaseItem>(); }
        public int IVodCollectionModelView_GetCount() { return _List.Count; }
        public void IVodCollectionModelView_SetFocusItem(int index) { _Focus = index; }
        public int IVodCollectionModelView_GetFocusIndex() { return _Focus; }
        public void IVodCollectionModelView_RequestFucus() { }
        public VodBaseItem IVodCollectionModelView_GetItem(int index) { return index >= 0 && index < _List.Count ? _List[index] : null; }
        public override string Line() { return _List.Count + " items"; }
    }

    class CoverView : ICoverImageView
    {
        public void IVodCollectionModelView_AfterInitPanel() { }
        public void IVodCollectionModelView_SetImage(string fname, byte[] streamImage) { }
        public void IVodCollectionModelView_EnableLeftMardin(bool en) { }
    }

    class TeletextLayoutView : ITeletextLayoutView
    {
        readonly ConsoleGroup _Group = new ConsoleGroup();
        public IGroup ITeletextLayoutView_GetMenuGroup() { return _Group; }
        public IGroup ITeletextLayoutView_GetVideoRendererGroup() { return _Group; }
        public IGroup ITeletextLayoutView_GetStatusGroupAfterAll() { return _Group; }
    }

    /// <summary>
    /// Teletext is shown as the page text the engine gives.
    /// </summary>
    class TeletextView : ConsoleView, ITeletextRenderView
    {
        readonly ProgDvbCommon.TeletextRenderBase _Render;
        public TeletextView(TeletextRenderModel model) { _Render = new ProgDvbCommon.TeletextRenderBase(model.API); }
        public ProgDvbCommon.TeletextRenderBase ITeletextRenderView_GetRenderer() { return _Render; }
        public void ITeletextRenderView_Invalidate() { }
        public void OnDestory() { }
        public void AfterCreate() { }
        public override string Line()
        {
            return "teletext " + _Render.GetCurrentPageNumber() + (_Render.IsCurrentPagePressent() ? ": " + _Render.CurrentPageText : " (no page)");
        }
    }
}
