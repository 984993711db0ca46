/*
 * Base for channel search input. It holds the search mode and a timer that opens the first
 * matching channel once typing stops. Subclasses supply the view through SwitchSearchModeView and
 * GetText, and call OnTextChanged, which passes the text to State.OnSearchOrNull and arms the
 * timer when the result is not a number. The constructor subscribes to State.OnStopSearchMode and
 * OnDestroy unsubscribes, so OnDestroy must be called before the instance is dropped.
 */
using CPC;
using System;
using CPC.Actions;
using CPC.UI;
using NoPCL;
using CPC.UI.UIChList;

namespace UIC.UIManager
{
	public class ChannelSearchManager
	{
		public enum ESearchMode
		{
			Disabled = 0,
			RcChannelNumbers,
			RcCharsByNumbers,
			NormalChars
		}
		#region constructor and destructor

		public ChannelSearchManager()
		{
			// Because this virtual call runs from the base constructor, a subclass override runs
			// before the subclass constructor body.
			SwitchSearchModeView(ESearchMode.Disabled, MyKeycode.Unknown);
			State.OnStopSearchMode += State_OnStopSearchMode;
		}
		#endregion

		#region public method
		public virtual bool IsSeachModeVisible() { return false; }
		public virtual void OnClosePanel() {}
		public virtual void OnDestroy()
		{
			State.OnStopSearchMode -= State_OnStopSearchMode;
			_SearchMode = ESearchMode.Disabled;
		}
		NoPCL.Timer _MyTimer;
		/// <summary>
		/// AutoHideMenuPanel calls this on idle in search mode. It opens the strict match or the
		/// first item.
		/// </summary>
		public void OnCloseByTimer()
		{
			if (_SearchMode != ESearchMode.Disabled)
				MainUIManager._m.IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.OpenStrictByMaskOrFirstItem);
		}

		private void State_OnStopSearchMode()
		{
			SwitchSearchModeView(ESearchMode.Disabled, MyKeycode.Unknown);
		}
		#endregion

		#region protected method

		public virtual void SwitchSearchModeView(ESearchMode mode, MyKeycode key) {}

		public virtual void OnSearchButton2(MyKeycode key, object KeyEvent){}

        protected virtual string GetText() { return ""; }
		#endregion

		/// <summary>
		/// Returns true to consume the back key only when a search was active, and also leaves
		/// search mode.
		/// </summary>
		public bool BackPressed()
		{
			if (_SearchMode != ESearchMode.Disabled)
			{
				SwitchSearchModeView(ESearchMode.Disabled, MyKeycode.Unknown);
				return true;}
			return false;
		}
		protected void OnTextChanged()
		{
			MainUIManager._m.IUIMainApi_AnyEventForNotSleep();
			bool bIsNumber;
			// The numeric flag is true only in RcChannelNumbers mode.
			State.OnSearchOrNull(GetText(), _SearchMode == ESearchMode.RcChannelNumbers, out bIsNumber);
			if (bIsNumber == false)
				StartTimerForSetFirstChannel();
		}


		protected ESearchMode _SearchMode = ESearchMode.Disabled;

		DateTime _LastPustTime;

		protected void StartTimerForSetFirstChannel()
		{
			// Only these two modes arm the timer. Each call restamps the last key time, but the
			// timer is created only once.
			if (_SearchMode == ESearchMode.RcChannelNumbers || _SearchMode == ESearchMode.NormalChars)
			{
				_LastPustTime = DateTime.UtcNow;
				if (_MyTimer == null)
				{
					_MyTimer = API.Owner.Timer_Create(CPC.UIOptions.DeleyForAutomaticOpenFirstChannelInSearchListMS, _MyTimer_Elapsed, 0);
				}
			}
		}

		/// <summary>
		/// Every key pressed during a search pushes back the auto-open deadline.
		/// </summary>
		public void OnAnyKey()
		{
			if (_SearchMode == ESearchMode.Disabled) 
			    return;
		    _LastPustTime = DateTime.UtcNow;
		}
		void _MyTimer_Elapsed()
		{
			
			// With a delay of 1000 ms, a tick that comes 700 ms after the last key sees 700 < 1000
			// and returns, leaving the timer in place.
			if (_SearchMode != ESearchMode.RcChannelNumbers) return;
			if ((DateTime.UtcNow - _LastPustTime).TotalMilliseconds < CPC.UIOptions.DeleyForAutomaticOpenFirstChannelInSearchListMS) return;
			if (_MyTimer != null)
			{
				API.Owner.Timer_Destroy(_MyTimer);
				_MyTimer = null;
			}
			// Mode and text are checked again on the UI thread because they can change before the
			// action runs. Empty text sends nothing.
			UicApi.Owner.Threads_UIRun(() =>
			{
				if (_SearchMode != ESearchMode.Disabled && !String.IsNullOrEmpty(GetText()))
					MainUIManager._m.IUIMainApi_SendMenuPanelCommand(EMenuPanelCommands.OpenStrictByMaskOrFirstItem);
			});
		}
	}
}
