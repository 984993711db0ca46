/*
 * Implements the base view creator for Xamarin.Forms: each Create method builds the view for one
 * model, puts it in a stack layout through Add and hands it back as the model's view interface.
 * The same object serves the base class as owner API and as button control, so focus requests and
 * button changes come back here. Buttons made by AddButtons are kept by role so later calls can
 * show, hide or rename them, and their taps go to the callback given at construction.
 */
using System;
using System.Collections.Generic;
using CPC.Actions;
using CPC.UI;
using CPC.UI.MenuPanels;
using ProgFTV.UIElements.Scaner;
using ProgFTV.UIElements.Teletext;
using UIC.LeftMenuPages;
using UIC.TVSources;
using UIC.UIElemetModels;
using UIC.UIElemetModels.CheckBox;
using UIC.UIElemetModels.DateTimePicker;
using UIC.UIElemetModels.Folder;
using UIC.UIElemetModels.NumberUpDownPanel;
using UIC.UIElemetModels.Scanner;
using Xamarin.Forms;
using GroupHelper = ProgFTV.UIElements.Scaner.ScannerLayoutView.GroupHelper;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// Makes the Xamarin.Forms views of the element models of one page or dialog: each view goes
    /// into the stack layout of its group (the page's own stack when the model names none), and
    /// the page's buttons go where the page asks, else under its views.
    /// </summary>
    public class UIElemetModelsViewCreatorForms : UIElemetModelsViewCreator, UIElemetModelsViewCreator.ILeftMenuPageOwnerApi, UIElemetModelsViewCreator.IButtonsControl
    {
        /// <summary>
        /// The page's own stack: it is the root group, the target of focus by index, and the place
        /// of the teletext layout.
        /// </summary>
        readonly StackLayout _Page;
        /// <summary>
        /// Holds only the buttons that got a caption; a later button of the same role replaces the
        /// earlier entry.
        /// </summary>
        readonly Dictionary<EMenuPanelDialogButton, Button> _Buttons = new Dictionary<EMenuPanelDialogButton, Button>();
        readonly Action<EMenuPanelDialogButton> _OnButton;

        /// <summary>
        /// The page's views go into page; a tap on one of its buttons goes to onButton.
        /// </summary>
        public UIElemetModelsViewCreatorForms(StackLayout page, Action<EMenuPanelDialogButton> onButton)
        {
            _Page = page;
            _OnButton = onButton;
            // Setting these three makes the base class send views, owner calls and button calls
            // back to this object.
            RootGroup = new GroupHelper(page);
            LeftMenuPageOwnerApi = this;
            ButtonsControl = this;
        }

        /// <summary>
        /// The buttons of the page exist (the page placed them itself, or AddButtons did).
        /// </summary>
        public bool IsButtonsAdded
        {
            // True once at least one button was made; a page whose captions were all null stays
            // false.
            get { return _Buttons.Count > 0; }
        }

        /// <summary>
        /// Into the group's stack layout; no group: the page's own stack.
        /// </summary>
        T Add<T>(IGroup group, T view) where T : View
        {
            ((Layout<View>)(group ?? RootGroup).IGroup_GetParent()).Children.Add(view);
            // Returns the view itself so each Create method can add and return in one expression;
            // the group's parent must be a Layout<View>, or the cast throws.
            return view;
        }

        /// <summary>
        /// OK, Cancel and the custom buttons of the page, those that it has a caption for (a page
        /// without an OK caption has the default one, a dialog has none).
        /// </summary>
        public void AddButtons(LeftMenuPageModelContext context, IGroup group)
        {
            // The row is added to the group even when no button ends up in it.
            StackLayout row = Add(group, new StackLayout() { Orientation = StackOrientation.Horizontal });
            string ok = context.GetOKButtomCaptionOrNull();
            // The OK caption works like this: NO_OK_BUTTON gives no OK button, and a caption gives
            // an OK button with that caption. A null caption gives the localized default, except
            // in a popup dialog context, which then gets no OK button.
            if (ok != LeftMenuPageModelContext.NO_OK_BUTTON && (ok != null || !(context is UIC.PopupDialogs.PopupUIElemetsBaseContext)))
                AddButton(row, EMenuPanelDialogButton.OK, ok ?? CPC.Loc.GetString("Button_OK"));
            // Cancel and both custom buttons appear only when their caption is not null, since
            // AddButton returns on null.
            AddButton(row, EMenuPanelDialogButton.Cancel, context.GetCancelCaption());
            AddButton(row, EMenuPanelDialogButton.Custom, context.GetCustomButtomCaptionOrNull());
            AddButton(row, EMenuPanelDialogButton.SecondCustom, context.GetSecondCustomButtomCaptionOrNull());
        }

        void AddButton(StackLayout row, EMenuPanelDialogButton role, string caption)
        {
            if (caption == null)
                return;
            // The role's name becomes the AutomationId, for example "Cancel".
            Button b = new Button() { Text = caption, AutomationId = role.ToString() };
            b.Clicked += (s, e) => _OnButton(role);
            // The role is recorded so that SetButtonVissible and SetButtonText can find the
            // button.
            _Buttons[role] = b;
            row.Children.Add(b);
        }

        #region ILeftMenuPageOwnerApi, IButtonsControl

        /// <summary>
        /// The view at that place of the page (dividers count) takes the focus.
        /// </summary>
        public void ILeftMenuPageOwnerApi_SetFocus(int index)
        {
            // The index counts only the direct children of the page stack, so views inside groups
            // or rows have no index of their own; an index outside the range does nothing.
            if (index >= 0 && index < _Page.Children.Count)
                _Page.Children[index].Focus();
        }

        /// <summary>
        /// Xamarin.Forms lays the page out again by itself.
        /// </summary>
        public void ILeftMenuPageOwnerApi_UpdateAfterVisibleChange()
        {
        }

        public void ILeftMenuPageOwnerApi_AddButtonsTo(LeftMenuPageModelContext context, IGroup panel)
        {
            AddButtons(context, panel);
        }

        /// <summary>
        /// A role without a button is ignored, as in SetButtonText.
        /// </summary>
        public void SetButtonVissible(EMenuPanelDialogButton btn, bool visible)
        {
            Button b;
            if (_Buttons.TryGetValue(btn, out b))
                b.IsVisible = visible;
        }

        public void SetButtonText(EMenuPanelDialogButton btn, string text)
        {
            Button b;
            if (_Buttons.TryGetValue(btn, out b))
                b.Text = text;
        }

        #endregion

        public override ICheckPanelView CreateCheckPanelView(IGroup group, UIC.UIElemetModels.CheckBox.BaseModel model) => Add(group, new CheckPanelView(model));
        public override IOptionsButtonView CreateButtonView(IGroup group, ButtonModel model) => Add(group, new OptionsButtonView(model));
        public override ILabelView CreateLabelTextView(IGroup group, LabelModel model, string caption, bool isCaption, bool isWrapContent, bool isFocusable) => Add(group, new LabelView(caption, isCaption, isWrapContent, isFocusable));
        public override IOptionsUrlPanelView CreateUrlPanelView(IGroup group, UrlPanelModel model) => Add(group, new UrlPanelView(model));
        public override ILabelView CreateStatusLineView(IGroup group, StatusLineModel model) => Add(group, new StatusLineView());
        public override IOptionsProgressBarView CreateProgressBarView(IGroup group, ProgressBarModel model) => Add(group, new OptionsProgressBarView());
        public override ITextBoxBaseView CreateTextBoxView(IGroup group, TextBoxBaseModel model) => Add(group, new TextBoxView(model, false));
        public override ITextBoxBaseView CreatePasswordView(IGroup group, TextBoxBaseModel model) => Add(group, new TextBoxView(model, true));
        public override ITextBoxBaseView CreateComboBoxView(IGroup group, TextBoxBaseModel model) => Add(group, new ComboBoxView(model));
        /// <summary>
        /// The view shows the caption of the bound action.
        /// </summary>
        public override IBindKeyItemView CreateBindKeyView(IGroup group, BindKeyItemModel model, BaseAction a) => Add(group, new BindKeyItemView(model, a.GetCaption()));
        public override IFolderView CreateFolderView(IGroup group, UIC.UIElemetModels.Folder.BaseModel model) => Add(group, new FolderView(model));
        public override INumberUpDownPanelView CreateNumberUpDownPanelView(IGroup group, UIC.UIElemetModels.NumberUpDownPanel.BaseModel model) => Add(group, new NumberUpDownPanelView(model));
        public override IDateTimePickerView CreateDateTimePicker(IGroup group, DateTimePickerModel model) => Add(group, new DateTimePickerView(model));
        /// <summary>
        /// A picker goes into its date and time picker view, not into a group; the parent must be a
        /// DateTimePickerView that this class made, or the cast throws.
        /// </summary>
        public override IMyNumberPicker CreateMyNumberPickerView(IDateTimePickerView parent, MyNumberPicker model, EMyNumberPickerType type, int maxChars) => ((DateTimePickerView)parent).AddPicker(new MyNumberPickerView(model, maxChars));
        /// <summary>
        /// An empty box 8 units high serves as a gap.
        /// </summary>
        public override void CreateVerticalDivForButtonsView(IGroup group) => Add(group, new BoxView() { HeightRequest = 8 });
        public override IDivLineView CreateDivLiveView(IGroup group) => Add(group, new DivLineView());
        /// <summary>
        /// Group views, menu items and the two-column grid always go into the page's own stack.
        /// </summary>
        public override IMyGroupView CreateMyGroupView(MyGroupModel model) => Add(null, new MyGroupView());
        public override ITvSourcesMenuPanelItemView CreateTvSourcesMenuPanelItemView(IGroup group, TvSourcesMenuPanelItem model) => Add(group, new TvSourcesMenuPanelItemView(model));
        public override IMenuItemPanelView CreateMenuItemPanelView(MenuItemModel model, MenuPanelItem item, int index, int radioIndexIndex) => Add(null, new MenuItemPanelView(item, index, radioIndexIndex));
        /// <summary>
        /// Without a group, the channel list is returned without being added anywhere; with a
        /// group, it goes into that group.
        /// </summary>
        public override IChannelListViewBeforeCreate CreateChannelListView(ChannelListModel model, IGroup group, bool readOnly, ChannelListModel.EСolumnMode СolumnMode, bool needPackToGrid) => group == null ? new ChannelListView(model) : Add(group, new ChannelListView(model));
        /// <summary>
        /// The scanner layout is also returned without being added anywhere.
        /// </summary>
        public override IScannerLayoutView CreateScannerLayoutView(ScannerLayoutModel model) => new ScannerLayoutView();
        public override IVodCollectionModelView CreateVodCollectionModelView(VodCollectionModel model, IGroup group) => Add(group, new VodCollectionView(model));
        public override ICoverImageView CreateCoverImageModelView(CoverImageModel model, IGroup group) => Add(group, new CoverImageView(model));
        public override IHorisontalGrid CreateMyHorisontalGrid() => Add(null, new HorisontalGridView());
        /// <summary>
        /// The teletext layout gets the page stack itself.
        /// </summary>
        public override ITeletextLayoutView CreateITeletextLayoutView(TeletextLayoutModel model) => new TeletextLayoutView(_Page, model);
        /// <summary>
        /// The renderer gets the group's stack directly, so the group must not be null and its
        /// parent must be a StackLayout.
        /// </summary>
        public override ITeletextRenderView CreateTeletextRendererView(IGroup group, TeletextRenderModel model) => new TeletextRenderView2((StackLayout)group.IGroup_GetParent(), model);
        public override IScanerRightLabelView CreateScanerRightLabelView(ScanerRightLabelModel model, IGroup place, string caption) => Add(place, new ScanerRightLabelView(caption));
        public override IScanerSignalLevelView CreateScanerSignalLevelView(ScanerSignalLevelModel model, IGroup place, string caption) => Add(place, new ScanerSignalLevelView(caption));
        /// <summary>
        /// The state view is given the number of steps.
        /// </summary>
        public override IScanerStateView CreateScanerStateView(ScanerStateModel model, IGroup place, int stepsCount) => Add(place, new ScanerStateView(stepsCount));
    }
}
