/*
 * Builds a proxy sub-panel for a custom list provider: an enable checkbox plus host and port boxes
 * seeded from the provider. SetParameters writes all three back, with the port text converted by
 * SafeToInt.
 */
using Providers;


namespace UIC.TVSources
{
    class UDPProxySubPanel
    {
        UIElemetModels.CheckBox.M3uEnableProxy _EnabledProxyCheckBox; // Enable 
        UIElemetModels.TextBoxModel _ProxyHost;
        UIElemetModels.TextBoxModel _ProxyPort;

        public UDPProxySubPanel(LeftMenuPages.LeftMenuPageModelContext c, CustomListProvider CustomListProvider)
        {
            _EnabledProxyCheckBox = new UIElemetModels.CheckBox.M3uEnableProxy(c, CustomListProvider);
            _ProxyHost = new UIElemetModels.TextBoxModel(c, c.Creater.RootGroup, CPC.Loc.GetString("Host"), CustomListProvider.m_ProxyHost, "Options_Host");
            _ProxyPort = new UIElemetModels.TextBoxModel(c, c.Creater.RootGroup, CPC.Loc.GetString("Port"), CustomListProvider.m_ProxyPort.ToString(), "Options_Port");
            // The checkbox receives host and port: hidden while it is off (also as the page
            // opens), shown or hidden as it toggles.
            _EnabledProxyCheckBox.SetHostPort(_ProxyHost, _ProxyPort);
        }

        public void SetParameters(CustomListProvider CustomListProvider)
        {
            // Host and port are written even when the checkbox is off, because the boxes keep
            // their values while hidden.
            CustomListProvider.m_bProxyEnable = _EnabledProxyCheckBox.GetValueFromUI();
            CustomListProvider.m_ProxyHost = _ProxyHost.GetValueFromUI();
            CustomListProvider.m_ProxyPort = Tools.MyStrings.SafeToInt(_ProxyPort.GetValueFromUI());
        }
    }
}
