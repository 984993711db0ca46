/*
 * User interface options page grouping language, skin and colour settings, right-menu and
 * channel-info options, auto-hide delays and, when a main app window exists, topmost options. The
 * skin, colour scheme, high-contrast focus and OSD transparency controls are handed to one another
 * after creation. A language change is applied immediately through the change handler rather than
 * on apply. ApplyOptions defers to the base class.
 */
using System.Text;
using UIC.UIElemetModels.Folder;
using UIC.UIElemetModels;
using CPC.UI;
using CPC;
using UIC.LeftMenuPages;
using UIC.UIElemetModels.ComboBox;
using UIC.UIElemetModels.CheckBox;
using UIC.UIElemetModels.NumberUpDownPanel;
using static UIC.UicApi;

namespace UIC.OptionsPages
{
    public class UiPageOptions : LeftMenuPageModelContext
    {
        #region -- Vars  --

        UIC.UIElemetModels.ComboBox.Localization _LocalizationComboxPanel;
        UIC.UIElemetModels.CheckBox.RightMenuOptions _RightMenuOptionsCheckBoxPanel;
        Is24HTimeFormatOptions _Is24HTimeFormatOptions;
        ColorScheme _ColorScheme;
        HiContrastFocusOptions _HiContrastFocusOptions;
        OsdTransparency _OsdTransparency;
        FontSize _FontSizeNumberUpDownPanel;
        TimeshiftBarInChannelInfo _TimeshiftBarInChannelInfo;
        AnimationOptions _AnimationOptions;
        ChannelInfoAutoHideDelay _ChannelInfoAutoHideDelay;
        MenuAutoHideDelay _MenuAutoHideDelay;
        ShowChannelInfoAfterSelectFromList _ShowChannelInfoAfterSelectFromListCheckBoxPanel;
        AlwaysToShowTime _AlwaysToShowTime;






        SkinComboBox _Skin = null;

        ExitDialog _ExitDialog = null;


        TopmostOptions _TopmostOptions = null;
        #endregion

        #region --  Factory  --

        public UiPageOptions( object parentView, MyBundle state, UIElemetModelsViewCreator cr )
            : base( state, cr )
        {

            //языки
            _LocalizationComboxPanel = new UIC.UIElemetModels.ComboBox.Localization(this);

            Creater.CreateDivLiveView(Creater.RootGroup);

            _Skin = new SkinComboBox(this);


            _ColorScheme = new ColorScheme(this);



            _HiContrastFocusOptions = new HiContrastFocusOptions(this);

            _OsdTransparency = new OsdTransparency(this, Creater.RootGroup);

            // The transparency control must exist before it is passed to the colour scheme, which
            // is why it is created first.
            _ColorScheme.SetOsdTransparency(_OsdTransparency);

            _FontSizeNumberUpDownPanel = new FontSize(this, Creater.RootGroup);

            _AnimationOptions = new AnimationOptions(this);

            if (_Skin!=null)
                _Skin.SetControls(_ColorScheme,_HiContrastFocusOptions,_OsdTransparency);


            Creater.CreateDivLiveView(Creater.RootGroup);


            //правое меню
            _RightMenuOptionsCheckBoxPanel = new RightMenuOptions(this);

            _TimeshiftBarInChannelInfo = new TimeshiftBarInChannelInfo(this);

            _AlwaysToShowTime = new AlwaysToShowTime(this);

            //всплывающая информация

            _ShowChannelInfoAfterSelectFromListCheckBoxPanel = new ShowChannelInfoAfterSelectFromList(this);

            _Is24HTimeFormatOptions = new Is24HTimeFormatOptions(this);

            _ExitDialog = new ExitDialog(this);



            _ChannelInfoAutoHideDelay = new ChannelInfoAutoHideDelay(this, Creater.RootGroup);
            _MenuAutoHideDelay = new MenuAutoHideDelay(this, Creater.RootGroup);



            // Topmost options and their divider appear only when a main application window is
            // present.
            if (UIC.UIManager.MainUIManager.AppMainWindow.IAppMainWindow_IsPressent())
            {
                Creater.CreateDivLiveView(Creater.RootGroup);
                _TopmostOptions = new TopmostOptions(this);
            }

            _LocalizationComboxPanel.ValueChanged += _LocalizationComboxPanel_ValueChanged;

        }

        void _LocalizationComboxPanel_ValueChanged(string name)
        {
            // The new language is set at once, and the base page is then told to refresh its
            // localized texts.
            Owner.Localization_Set(name);
            base.AfterChangeLocalization();
        }
        #endregion

        #region -- Overrides  --

        public override string GetCaption()
        {
            return Loc.GetString( "Options_UserInterface" );
        }

        public override bool ApplyOptions()
        {
            // The base result is ignored, so the page always reports success.
            base.ApplyOptions();
            return true;

        }
        #endregion
    }

}
