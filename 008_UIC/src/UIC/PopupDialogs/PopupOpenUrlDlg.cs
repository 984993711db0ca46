/*
 * Asks for a URL or file location and plays it as the current channel, optionally adding it to the
 * channel list. The checkbox choice is stored through AddChannelToList and copied into
 * OpenUrlManager's current flag before the channel is set.
 */
using System.Text;
using UIC.UIElemetModels.ComboBox;
using UIC.LeftMenuPages;
using CPC.UI;
using CPC;
using CPC.Engines;
using UIC.UIElemetModels;
using UIC.UIElemetModels.CheckBox;


namespace UIC.PopupDialogs
{
	class PopupOpenURLDlg : PopupUIElemetsBaseContext
	{

		UrlPanelModel _UrlPanetl;
		AddChannelToList _AddChannel;

		public PopupOpenURLDlg(DialogParams p)
		{
		}

		public override string GetCaption()
		{
			return Loc.GetString("Please enter url or file location");
		}

		public override void InitElemets(MyBundle state, UIElemetModelsViewCreator cr, IPopupPopupUIElemetsContextOwner owner)
		{
			base.InitElemets(state, cr, owner);

            string tooltip1 = Loc.GetString("OpenUrl_ToolTip1");
			_UrlPanetl = new UrlPanelModel(this, Creater.RootGroup, "", "", tooltip1, "OpenURL", null);
			_AddChannel = new AddChannelToList(this);
		}

		public override LeftMenuPageModelContext.EResult DoSelfOK(bool isHardwareKey)
		{

			string url = _UrlPanetl.GetValueFromUI();

			// This reads OpenUrlManager.bAddChannelToList before _AddChannel.OnOK runs, so the
			// history is reset when the box is checked while the stored setting was off.
			if (_AddChannel.GetValueFromUI() && !OpenUrlManager.bAddChannelToList)
			{
				ProgDvbCommon.EngineFunctions.ResetChannelTextInfoHistory();
			}
			_AddChannel.OnOK();
			OpenUrlManager.bCurrentAddChannelToList = OpenUrlManager.bAddChannelToList;
			_PopupOwner.IPopupPopupUIElemetsContextOwner_Close();

			SetChannelParams p = SetChannelParams.PlaybackAnyUrl(url);

            if (p.Channel != null)
            {
                BaseTypes.Channel rch = ChList.ChannelList._m.FindChannel(p.Channel.m_ID);
                // A channel not already in the list gets the internet TV user device ID.
                if (rch == null)
                {
                    p.Channel.m_ID.m_DevID = Providers.Devices.VirtualDevID.g_InternetTVUserDeviceID.m_ID;
                }
            }
			Main.SetCurrentChannel(p);

			return LeftMenuPageModelContext.EResult.NoClose;
		}

	}

}
