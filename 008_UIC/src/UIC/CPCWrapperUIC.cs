/*
 * Serves the UI requests of the CPC layer by forwarding each one to a UI singleton or helper:
 * MainUIManager._m, PlaybackPanelManager._m, UicApi.Owner or PopupDialogs.MessageBox. The class
 * keeps no state of its own, so every answer reflects those objects at the moment of the call.
 */
using BaseTypes;
using CPC;
using CPC.UI;
using UIC.PopupDialogs;
using UIC.UIManager;

namespace UIC
{
    /// <summary>
    /// The UI services the CPC layer asks for (CpcApi.UICOwner), done by this UI layer.
    /// </summary>
    public class CPCWrapperUIC : CpcApi.ICpcUICApi
    {
        public IUIMainApi GetMainActivityApi()
        {
            return MainUIManager._m;
        }

        public void MessageBox_Error(string caption, string text)
        {
            DialogParams dp = new DialogParams();
            // An empty or null caption is replaced with the localized "Caption_Error" text.
            dp.Caption = string.IsNullOrEmpty(caption) ? Loc.GetString("Caption_Error") : caption;
            dp.Text = text;
            // The error box goes through the generic dialog popup with no callback, unlike
            // MessageBox_Dlg, which passes its handler to PopupDialogs.MessageBox.
            UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.MessageBox, dp);
        }

        public void MessageBox_Dlg(string caption, string text, CpcApi.SimpleHandler ev)
        {
            PopupDialogs.MessageBox.ShowMessageBox(caption, text, ev);
        }

        public void MessageBox_Tooltip(string text)
        {
            UicApi.Owner.MessageBox_Tooltip(text);
        }

        public bool PlaybackUI_IsPlayback()
        {
            // Reads the playback panel's state directly, so the answer is only as current as
            // PlaybackPanelManager._m.
            return PlaybackPanelManager._m.IsPlayback;
        }

        public EVideoPanelMode PlaybackUI_LastPanelMode()
        {
            return PlaybackPanelManager._m.LastPanelMode;
        }

        public void CloseDialog_Show()
        {
            PopupDialogs.MessageBox.CloseApplicationDialog();
        }

        public void PopupChannelProperties_Show(Channel channel)
        {
            DialogParams dp = new DialogParams();
            dp.Channel = channel;
            UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.ChannelProperties, dp);
        }

        /// <summary>
        /// Opens the scanner page for the blind search of that provider.
        /// </summary>
        public bool IptvBlindSearchScanDlg(Providers.BlindSearchIPTVProvider prov)
        {
            MenuPanelInitParams imps = new MenuPanelInitParams();
            imps.Provider = prov;
            // Switches the left panel to channel searching with video panel mode NoneNone, handing
            // over the provider in the init params. It always returns true, whatever the switch
            // does.
            MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelSearching, EVideoPanelMode.NoneNone, imps);
            return true;
        }
    }
}
