/*
 * Builds a collapsible block of extra options for a custom list provider. At first only the
 * "Addition options" button is visible, and every option control is created hidden. Clicking the
 * button hides it and reveals the controls, choosing which to show from the provider's device ID
 * and the mode flag passed in, then asks the page owner to lay the page out again. SetParameters
 * copies each control's value back, whether or not the block was ever opened.
 */
using Providers;


namespace UIC.TVSources
{
    class AdditionIptvOptionsPanel
    {
        UIElemetModels.ButtonModel _AdditionOptionsButton;
        UIElemetModels.ComboBox.ProviderEpgShift _ProviderEpgShift;
        UIElemetModels.NumberUpDownPanel.IntervalOfUpdates _IntervalOfUpdates;
        UIElemetModels.CheckBox.MergeChannelsWithSameName _MergeChannelsWithSameName;
        UIElemetModels.CheckBox.ImportChannelsAsRadio _ImportChannelsAsRadio;
        UIElemetModels.TextBoxModel _UserAgent;
        UIElemetModels.ComboBox.ArchiveApiType _ArchiveApiType;

        CustomListProvider _CustomListProvider;
        /// <summary>
        /// When true, ShowAdditionOptions hides the user-agent and archive API controls after the
        /// other rules may have shown them.
        /// </summary>
        bool _bEdemMode = false;

        UIElemetModels.DivLiveModel _ButtonView;
        UIElemetModels.UIElemetModelsViewCreator _Creator;

        public AdditionIptvOptionsPanel(LeftMenuPages.LeftMenuPageModelContext c, CustomListProvider CustomListProvider, bool bEdemMode)
        {
            _CustomListProvider = CustomListProvider;
            _Creator = c.Creater;
            _bEdemMode = bEdemMode;
            // ShowAdditionOptions is the click handler, so the controls below stay hidden until
            // the button is pressed.
            _AdditionOptionsButton = new UIElemetModels.ButtonModel(c, c.Creater.RootGroup, CPC.Loc.GetString("Addition options"), null, ShowAdditionOptions);
            _MergeChannelsWithSameName = new UIElemetModels.CheckBox.MergeChannelsWithSameName(c, CustomListProvider);
            _MergeChannelsWithSameName.SetVisible(false);
            _IntervalOfUpdates = new UIElemetModels.NumberUpDownPanel.IntervalOfUpdates(c, CustomListProvider, c.Creater.RootGroup);
            _IntervalOfUpdates.SetVisible(false);

            _ProviderEpgShift = new UIElemetModels.ComboBox.ProviderEpgShift(c, CustomListProvider.GetBaseNetProviderType());
            _ProviderEpgShift.SetVisible(false);
           
            _ImportChannelsAsRadio = new UIElemetModels.CheckBox.ImportChannelsAsRadio(c, CustomListProvider);
            _ImportChannelsAsRadio.SetVisible(false);

            // Seeded from ProviderParams.m_UserAgent, the same field SetParameters writes back.
            _UserAgent = new UIElemetModels.TextBoxModel(c, c.Creater.RootGroup, "User-agent", CustomListProvider.ProviderParams.m_UserAgent, "UserAgent");
            _UserAgent.SetVisible(false);

            _ArchiveApiType = new UIElemetModels.ComboBox.ArchiveApiType(c, CustomListProvider);
            _ArchiveApiType.SetVisible(false);

            _ButtonView = new UIElemetModels.DivLiveModel(c, c.Creater.RootGroup);
            _ButtonView.SetVisible(false);
        }

        void ShowAdditionOptions(object sender, System.EventArgs ev)
        {
            _AdditionOptionsButton.SetVisible(false);


            BaseTypes.DeviceID di = _CustomListProvider.GetDeviceID();

            // True for every device whose net base differs from the g_EdemTv base ID. Only then
            // are the radio-import checkbox and the user-agent box shown.
            bool bIsIptv = !di.IsSameNetBase(Providers.Devices.NetProviders.g_EdemTv.m_BaseDeviceID.m_ID);
            bool IsUserAgentSignificant = bIsIptv; // из-за того что в настройках есть название листа отдельно все несколько терйяет смысл

            _MergeChannelsWithSameName.SetVisible(true);
            _IntervalOfUpdates.SetVisible(true);
            if (bIsIptv) _ImportChannelsAsRadio.SetVisible(true);

            _ButtonView.SetVisible(true);

            if (IsUserAgentSignificant) _UserAgent.SetVisible(true);
            _ProviderEpgShift.SetVisible(true);
            _ArchiveApiType.SetVisible(true);
            // This check runs last so that it overrides the SetVisible(true) calls made just above
            // for these two controls.
            if (_bEdemMode)
            {
                _UserAgent.SetVisible(false);
                _ArchiveApiType.SetVisible(false);
            }
            // The page owner is told about the visibility changes before focus moves to the first
            // revealed control.
            _Creator.LeftMenuPageOwnerApi.ILeftMenuPageOwnerApi_UpdateAfterVisibleChange();
            _MergeChannelsWithSameName.RequestForcus();
        }

        public void SetParameters(CustomListProvider CustomListProvider)
        {
            // The user-agent is written into the provider passed here, while the other controls
            // write to the provider they were given at construction.
            _IntervalOfUpdates.OnOK();
            _MergeChannelsWithSameName.OnOK();
            _ImportChannelsAsRadio.OnOK();
            _ProviderEpgShift.OnOK();
            CustomListProvider.ProviderParams.m_UserAgent = _UserAgent.GetValueFromUI();
            _ArchiveApiType.OnOK();
        }
    }
}
