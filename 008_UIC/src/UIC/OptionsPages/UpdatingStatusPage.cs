/*
 * Shows the progress of background update tasks run by TaskManager. It displays the current task's
 * caption, URL and progress bar, a report from TaskReportManager, and the queued tasks under
 * "After that". A timer polls on the UI thread, and TryUpdateFromManager redraws each part only
 * when its data differs from the last drawn copy. The Cancel button appears while any process is
 * present and cancels the current task; BeforeDestory stops polling and resets the last-finish
 * time.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using UIC.PopupDialogs;
using UIC.UIElemetModels;
using UIC.LeftMenuPages;
using NoPCL;
using TTimer = NoPCL.Timer;

using BaseTypes;
using ChList;

using ProvidersEngine;
using ProvidersEngine.Scheduler;

using CPC;
using CPC.UI;
using UIC.UIManager;
using CPC.Engines;
using CPC.Actions;
using CPC.Customization;


using ExchangeHub;

namespace UIC.OptionsPages
{
	class UpdatingStatusPage : LeftMenuPageModelContext
	{
		/// <summary>
		/// Set in BeforeDestory so that a tick already queued to the UI thread does nothing after
		/// teardown.
		/// </summary>
		bool _bIsClosing = false;

		public UpdatingStatusPage(object parentView, MyBundle state, UIElemetModelsViewCreator cr) : base(state,cr)
		{
			_Caption = new LabelModel(this, Creater.RootGroup, "",	true, true);
			_Url = new LabelModel(this, Creater.RootGroup, "", false, true);
			_ProgressBar = new ProgressBarModel(this, Creater.RootGroup);
			_ProgressBar.SetVisible(false);

			Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);
			_ReportLabel = new LabelModel(this, Creater.RootGroup, Loc.GetString("Report"), false, true);

			_ReportGroup = new MyGroupModel(this);

			Creater.CreateVerticalDivForButtonsView(Creater.RootGroup);

			_AfterThatLabel = new LabelModel(this, Creater.RootGroup, Loc.GetString("After that"), false, true);
			_AfterThatGroup = new MyGroupModel(this);

			TryUpdateFromManager();
			// The timer created with 300 drives polling; the call above fills the page before the
			// first tick.
			_Timer = API.Owner.Timer_Create(300, _Timer_Elapsed);
		}

		private void _Timer_Elapsed()
		{
			// Ticks are moved onto the UI thread before any model is touched.
			UicApi.Owner.Threads_UIRun(() =>
			{
				TryUpdateFromManager();
			});
		}

		public override string GetOKButtomCaptionOrNull() { return null; }
		public override string GetCancelCaption() { return Loc.GetString("Button_Skip"); }

		public override bool IsNoSleep()
		{
			return true;
		}

		public override string GetCaption()
		{
			return Loc.GetString("Updating");
		}


		List<string> _LastTaskList = null;
		private void UpdateTaskList(StateInfo state)
		{
			// check, what task list is not equal
			bool bEq = _LastTaskList==null || (_LastTaskList.Count != state.m_Stack.Count) ;

			if (!bEq)
			{
			// Only entries from index 1 on are compared, the same entries that are listed under
			// "After that".
			for (int j = 1; j < state.m_Stack.Count; ++j)
			{
					if (_LastTaskList[j] != state.m_Stack[j])
					{
						bEq = true;
						break;
					}
				}
			}

			if(!bEq)
			return;

			_LastTaskList = new List<string>();
			_LastTaskList.AddRange(state.m_Stack);

			// Entry 0 is never listed, so with one entry or none the section is hidden.
			if (state.m_Stack.Count <= 1)
			{
				_AfterThatLabel.SetVisible(false);
				_AfterThatGroup.RemoveAll();
				return;
			}

			_AfterThatLabel.SetVisible(true);
			//-- fill the list again --//
				_AfterThatGroup.RemoveAll();
				for (int i = 1; i < _LastTaskList.Count; ++i)
				{
					LabelModel itemText = new LabelModel(this, _AfterThatGroup.GetGroup(), _LastTaskList[i], true, true);
				}
		}

		List<TaskReport> _LastReports = null;
		private void UpdateReportList(List<TaskReport> report, bool bIsAnyPrcoessIsPresent)
		{
			// Same test as for tasks: true means the group is rebuilt.
			bool bEq = _LastReports == null || (_LastReports.Count != report.Count);
			if (!bEq)
			{
				for (int j = 1; j < report.Count; ++j)
				{
					if (_LastReports[j].GetText() != report[j].GetText())
					{
						bEq = true;
						break;
					}
				}
			}

			if (!bEq)
				return;

			// With an empty report, the "EmptyReport" line is shown only when nothing is running.
			// While a process runs, the heading is hidden and the existing items are left in
			// place.
			if (report.Count <= 0)
			{
				if (!bIsAnyPrcoessIsPresent)
				{
				_ReportGroup.RemoveAll();
					LabelModel itemText = new LabelModel(this, _ReportGroup.GetGroup(), Loc.GetString("EmptyReport"), true, true);
				}
				else
				{	// there are something processing, so hide.
					_ReportLabel.SetVisible(false);
				}
				return;
			}

			_ReportLabel.SetVisible(true);
				_ReportGroup.RemoveAll();
			foreach (TaskReport itera in report)
				{
					LabelModel itemText = new LabelModel(this, _ReportGroup.GetGroup(), itera.GetText(), true, true);
					// Failed tasks are drawn in the error colour.
					if (itera.m_IsError)
						itemText.SetErrorColor();
				}
		}

		public void TryUpdateFromManager()
		{
			if (_bIsClosing)
				return;

			// at first check Task manager
			StateInfo state = TaskManager._m.GetState();

			// Caption, URL, progress, downloaded size and the process flag are cached, so
			// UpdateCaption runs only when one of them changes.
			if (oldCapation != state.CurrentCaption || oldUrl != state.SafeCurrentUrl || oldProgress != state.Progress100||
					oldDownloadSize != state.DownloadedSize || oldAnyProcessesPresent != state.bAnyProcessesPresent)
			{
				UpdateCaption(state);
				oldProgress = state.Progress100;
				oldUrl = state.SafeCurrentUrl;
				oldCapation = state.CurrentCaption;
				oldDownloadSize = state.DownloadedSize;
				oldAnyProcessesPresent = state.bAnyProcessesPresent;
			}

			UpdateTaskList(state);
			UpdateReportList(TaskReportManager._m.GetCopyReports(), state.bAnyProcessesPresent);

			// Cancel is visible only while a process exists.
			Creater.ButtonsControl.SetButtonVissible(EMenuPanelDialogButton.Cancel, state.bAnyProcessesPresent);
		}

		void UpdateCaption(StateInfo state)
		{
			//-- task itself--
			if (state.CurrentCaption != "")
			{
				_Caption.SetText(state.CurrentCaption);
				_Caption.SetVisible(true);
				_ProgressBar.SetValue(state.Progress100);
				_ProgressBar.SetVisible(true);
			}
			else
			{	// no task is running!
				_Caption.SetVisible(false);
				_ProgressBar.SetVisible(false);
			}

			// update only captin of Url
			bool bHideUrl = ChListOptions.g_ParentControl.IsParentControlRequested() ||
				CPC.Customization.Manager.Current.IsHide(CPC.Customization.BaseCustom.EHideFlags.UrlsInReport);
			// An empty caption means no task, so the URL is blanked. With parental control
			// requested or URLs hidden by customization, it shows "..." instead.
			string url = string.IsNullOrEmpty(state.CurrentCaption) ? "" : (bHideUrl ? "..." : state.SafeCurrentUrl);
			_Url.SetVisible(!string.IsNullOrEmpty(url));
			_Url.SetText(url);
		}

		public override bool OnCancel()
		{
			TaskManager._m.CancelCurrentTask();
			return true;
		}

		public override void BeforeDestory()
		{
			API.Owner.Timer_Destroy(_Timer);
			_bIsClosing = true;

			// DateTime.MaxValue marks that no finish time is pending; any other value is reset as
			// the page closes.
			if (TaskManager._m.statusTimeOfLastFinishOrMax !=DateTime.MaxValue)	// finished task was not reset yet
			{
				TaskManager._m.statusResetTimeOfLastFinish();
			}

			base.BeforeDestory();
		}

		LabelModel _Caption;
		LabelModel _Url;

		ProgressBarModel _ProgressBar;

		LabelModel _AfterThatLabel;
		MyGroupModel _AfterThatGroup;

		LabelModel _ReportLabel;
		MyGroupModel _ReportGroup;

		TTimer _Timer;
		long oldDownloadSize;
		//-- update state data --//
		int oldProgress = -1;
		string oldUrl = "";
		string oldCapation = "";
		bool oldAnyProcessesPresent = false;
	}
}
