/*
 * Abstract factory for the platform views behind the option models. Each model's constructor calls
 * its matching Create method, passing itself so the view can call back into it, and keeps the
 * returned view interface. The concrete subclass decides how each view is built and placed in the
 * given group. The public fields carry shared parts: callbacks into the page owner, control over
 * the dialog buttons, and the root group that some rows are placed in.
 */
using CPC.UI;
using UIC.UIElemetModels.CheckBox;
using UIC.UIElemetModels.Folder;
using CPC.UI.MenuPanels;
using System;

using CPC;

using CPC.Engines;
using BaseEngine;
using Tools;
using UIC.LeftMenuPages;

using UIC.TVSources;
using UIC.UIElemetModels.Scanner;
using CPC.Actions;
using UIC.UIElemetModels.NumberUpDownPanel;
using UIC.UIElemetModels.DateTimePicker;

namespace UIC.UIElemetModels
{
    public abstract class UIElemetModelsViewCreator
    {
        /// <summary>
        /// Callbacks into the page owner, described by ILeftMenuPageOwnerApi; nothing here assigns
        /// it.
        /// </summary>
        public ILeftMenuPageOwnerApi LeftMenuPageOwnerApi;
        public interface IButtonsControl
        {
            /// <summary>
            /// Shows, hides or relabels one of the dialog buttons named by EMenuPanelDialogButton.
            /// </summary>
            void SetButtonVissible(EMenuPanelDialogButton btn, bool visible);
            void SetButtonText(EMenuPanelDialogButton btn, string text);
        }
        public IButtonsControl ButtonsControl = null;
        /// <summary>
        /// Group used by the folder rows for the logos, record and timeshift paths; it stays null
        /// until assigned.
        /// </summary>
        public IGroup RootGroup = null;
        public interface ILeftMenuPageOwnerApi
        {
            /// <summary>
            /// Covers three things: focus by index, a refresh after visibility changes, and adding
            /// the page's buttons to a panel for a given context.
            /// </summary>
            void ILeftMenuPageOwnerApi_SetFocus(int index);
            void ILeftMenuPageOwnerApi_UpdateAfterVisibleChange();
            void ILeftMenuPageOwnerApi_AddButtonsTo(LeftMenuPageModelContext context, IGroup panel);
        }
        public abstract ICheckPanelView CreateCheckPanelView(IGroup group, CheckBox.BaseModel model);
        public abstract IOptionsButtonView CreateButtonView(IGroup group, ButtonModel model);
        public abstract ILabelView CreateLabelTextView(IGroup group, LabelModel model, string caption, bool isCaption, bool isWrapContent, bool isFocusable);
        public abstract IOptionsUrlPanelView CreateUrlPanelView(IGroup group, UrlPanelModel model);
        public abstract ILabelView CreateStatusLineView(IGroup group, StatusLineModel model);
        public abstract IOptionsProgressBarView CreateProgressBarView(IGroup group, ProgressBarModel model);
        public abstract ITextBoxBaseView CreateTextBoxView(IGroup group, TextBoxBaseModel model);
        public abstract ITextBoxBaseView CreatePasswordView(IGroup group, TextBoxBaseModel model);
        public abstract ITextBoxBaseView CreateComboBoxView(IGroup group, TextBoxBaseModel model);
        public abstract IBindKeyItemView CreateBindKeyView(IGroup group, BindKeyItemModel model, BaseAction a);
        public abstract IFolderView CreateFolderView(IGroup group, Folder.BaseModel model);
        public abstract INumberUpDownPanelView CreateNumberUpDownPanelView(IGroup group, NumberUpDownPanel.BaseModel model);
        public abstract IDateTimePickerView CreateDateTimePicker(IGroup group, DateTimePickerModel model);
        /// <summary>
        /// Unlike the others, this takes a parent date-time picker view instead of a group, along
        /// with the picker type and a character limit.
        /// </summary>
        public abstract IMyNumberPicker CreateMyNumberPickerView(IDateTimePickerView parent, MyNumberPicker model, EMyNumberPickerType type, int maxChars);
        public abstract void CreateVerticalDivForButtonsView(IGroup group);
        public abstract IDivLineView CreateDivLiveView(IGroup group);
        public abstract IMyGroupView CreateMyGroupView(MyGroupModel model);
        public abstract UIC.TVSources.ITvSourcesMenuPanelItemView CreateTvSourcesMenuPanelItemView(IGroup group, TvSourcesMenuPanelItem model);
        /// <summary>
        /// Menu item views take the item, its index and a radio index instead of a group.
        /// </summary>
        public abstract IMenuItemPanelView CreateMenuItemPanelView(MenuItemModel model, MenuPanelItem item, int index, int radioIndexIndex);
        public abstract IChannelListViewBeforeCreate CreateChannelListView(ChannelListModel model, IGroup group, bool readOnly, ChannelListModel.EСolumnMode СolumnMode, bool needPackToGrid);
        public abstract IScannerLayoutView CreateScannerLayoutView(ScannerLayoutModel model);
        public abstract IVodCollectionModelView CreateVodCollectionModelView(VodCollectionModel model, IGroup group);
        public abstract ICoverImageView CreateCoverImageModelView(CoverImageModel model, IGroup group);
        public abstract IHorisontalGrid CreateMyHorisontalGrid();
        public abstract ITeletextLayoutView CreateITeletextLayoutView(TeletextLayoutModel model);
        public abstract ITeletextRenderView CreateTeletextRendererView(IGroup group, TeletextRenderModel model);
        public abstract IScanerRightLabelView CreateScanerRightLabelView(ScanerRightLabelModel model, IGroup place, String caption);
        public abstract IScanerSignalLevelView CreateScanerSignalLevelView(ScanerSignalLevelModel model, IGroup place, String caption);
        /// <summary>
        /// ScanerStateModel passes 2 as stepsCount and then sets values from 0 to 2.
        /// </summary>
        public abstract IScanerStateView CreateScanerStateView(ScanerStateModel model, IGroup place, int stepsCount);
    }
}
