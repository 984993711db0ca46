/*
 * Builds the scheduler's left-menu page from fixed action items: a new task, clearing all tasks,
 * opening the program guide and, when playback is running at construction, going back to the
 * channel. Clicks either open dialogs or switch the UI mode. SendMenuPanelCommand lets the panel
 * show or hide the clear-all item as tasks appear or vanish.
 */
using System;
using System.Text;

using UIC.UIElemetModels;
using UIC.LeftMenuPages;
using UIC.PopupDialogs;

using CPC;
using CPC.UI;
using CPC.UI.MenuPanels;
using UIC.UIManager;
using CPC.Engines;
using CPC.Actions;
using CPC.Customization;
using BaseTypes;
using ProvidersEngine.Scheduler;

namespace UIC.OptionsPages
{
	public class SchedulerCommandsPage : LeftMenuPageModelContext
	{
		public SchedulerCommandsPage(object parentView, MyBundle state, UIElemetModelsViewCreator cr) : base(state, cr)
		{
			_NewTask = new MenuItemModel(this, 0, new MenuPanelItem(Loc.GetString("Scheduler_new_task"), NewTaskClick));
			_ClearAll = new MenuItemModel(this, 1, new MenuPanelItem(Loc.GetString("Clear all tasks"), ClearAllTaskClick));
			_EPG = new MenuItemModel(this, 2, new MenuPanelItem(Manager.Current.GetGuideMenuCaption(), GuideClick));

			// Checked only once, so this item is not added or removed later when playback starts
			// or stops.
			if (PlaybackPanelManager._m.IsPlayback)
				_BackToChannel = new MenuItemModel(this, 3, new MenuPanelItem(Loc.GetString("Back to channel"), ()=> 
					{ LastChannel.BackToChannelClick(); }));
		}


		public override string GetCaption()
		{
			return Loc.GetString("Scheduler");
		}

		public override bool IsNeedButtons()
		{
			return false;
		}



		void ClearAllTaskClick()
		{
			// SchedulerProcessor.Clear runs only from the confirmation callback.
			MessageBox.ShowMessageBox(Loc.GetString("Caption_Confirmation"), Loc.GetString("Do you wish to clear all tasks"),
				() => ProvidersEngine.Scheduler.SchedulerProcessor.Clear());
		}

		void GuideClick()
		{
			MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.ChannelList_EPG, EpgGridSettings.EpgMode);
		}

		private void NewTaskClick()
		{
			SchedulerItem item = new SchedulerItem();
			// The new task starts now, in UTC, and is set to record below.
			item.m_UtcStartTime = DateTime.UtcNow;

			SetChannelParams p = CPC.Engines.Main.GetLastNotStopedPlaybackParams();
			// Preselects the channel of the last playback if that playback was a channel
			// operation; otherwise a default ChannelID is used.
			item.m_ChannelID = ((p != null && p.Opeation == CPC.Engines.SetChannelParams.EOpeation.Channel) ? p.Channel.m_ID : new ChannelID());

			item.m_Type = EType.Record;

			DialogParams par = new DialogParams();
			par.SchedulerItem = item;
			par.isNew = true;
			UicApi.Owner.PopupBaseUIElemetsDlg(EUIElementsDialogID.ScheduelrTask, par);
		}

		public override bool SendMenuPanelCommand(EMenuPanelCommands cmd)
		{
			switch (cmd)
			{
				case EMenuPanelCommands.NoTasks:
					// A visibility change needs a layout refresh through the page owner.
					_ClearAll._View.SetVisible(false);
					Creater.LeftMenuPageOwnerApi.ILeftMenuPageOwnerApi_UpdateAfterVisibleChange();
					return true;
				case EMenuPanelCommands.AnyTasks:
					_ClearAll._View.SetVisible(true);
					Creater.LeftMenuPageOwnerApi.ILeftMenuPageOwnerApi_UpdateAfterVisibleChange();
					return true;

				case EMenuPanelCommands.BackFocusToMenuPanel:
					// Focus goes to item 0, the new-task entry.
					Creater.LeftMenuPageOwnerApi.ILeftMenuPageOwnerApi_SetFocus(0);
					return true;
			}
			return base.SendMenuPanelCommand(cmd);
		}

		MenuItemModel _NewTask;
		MenuItemModel _ClearAll;
		MenuItemModel _EPG;
		MenuItemModel _BackToChannel = null;
	}


}
