/*
 * Hides the left menu panel after a period with no key events while playback is shown, and feeds
 * the same idle clock to a SleepTimerManager. Start creates a one-second timer and Stop destroys
 * it. OnKeyEvent resets the clock. Each tick runs under lock(this) off the UI thread and decides
 * whether to hide. The actual mode switch is posted to the UI thread.
 */
using CPC.Helpers;
using CPC.UI;
using static CPC.UIOptions;
using System;
using NoPCL;

namespace UIC.UIManager
{
	public class AutoHideMenuPanel
	{
		Timer _Timer;
		SleepTimerManager _SleepTimerManager = new SleepTimerManager();
		DateTime _LastEventTime;
		public DateTime LastEventTime
		{
			get { return _LastEventTime; }
		}
		public void Start()
		{
			// A second Start does nothing. The clock is reset only when the timer is created, so
			// the delay counts from the start.
			if (_Timer == null)
			{
				_LastEventTime = DateTime.UtcNow;
				_Timer = API.Owner.Timer_Create(1000, OnTimer, 0);
			}
		}
		public void Stop()
		{
			if (_Timer != null)
			{
				API.Owner.Timer_Destroy(_Timer);
				_Timer = null;
			}
		}
		public void OnKeyEvent()
		{ 
			_LastEventTime = DateTime.UtcNow;
			_SleepTimerManager.OnAnyEvent();
		}
		void OnTimer()
		{
			lock (this)
			{
				// When there is no video in the app, TimeSpan.MaxValue can never be exceeded, so
				// nothing hides, but the sleep timer is still ticked.
				TimeSpan testSpan = CPC.Engines.Main.IsVideoInApp ? MenuAutoHideDelay : TimeSpan.MaxValue;
				DateTime now = DateTime.UtcNow;

				_SleepTimerManager.OnTimer(_LastEventTime, now);

				// While the virtual keyboard is visible, the clock is held at now, so the hide
				// delay starts counting only after the keyboard closes.
				if (UicApi.Owner.GetOSDepended().VirtKeyboard_IsVisible())
						_LastEventTime = now;
				else if ((now - _LastEventTime) > testSpan)
				{
					EVideoPanelMode vm = MainUIManager._m.IUIMainApi_VideoPanel_GetMode();
					bool needHide = CPC.Engines.Main.IsAnyPlayback() && (vm == EVideoPanelMode.Video2 || vm == EVideoPanelMode.NoneExt);
					if (needHide)
					{
						// Only these left panel modes may be auto-hidden. Any other mode cancels
						// the hide.
						switch(MainUIManager.LeftMenuPanelManager.LeftPanelMode)
						{
							case ELeftPanelMode.ChannelList_TvRadio:
							case ELeftPanelMode.ChannelList_History:
							case ELeftPanelMode.ChannelList_Undelete:
							case ELeftPanelMode.Menu:
							case ELeftPanelMode.UpdatingStatus:
								break;
							default:
								needHide = false;
								break;
						}
					}
					if (needHide && MainUIManager.PanelsLayout.IsMouseInMenuPanel())
						needHide = false;
					if (needHide)
					{
						// Resetting the clock before posting stops the next tick from firing again
						// while the UI action is still pending. It also notifies the sleep timer.
						OnKeyEvent();
						UicApi.Owner.Threads_UIRun(() =>
						{
							// In search mode, the search is closed instead and the panel stays
							// open.
							if (MainUIManager._m.IUIMainApi_IsSearchMode())
							{
								MainUIManager.ChannelSearchManager.OnCloseByTimer();
								_LastEventTime = now;
								return;
							}
							
							EVideoPanelMode newVM = MainUIManager._m.IUIMainApi_VideoPanel_GetMode();
							// The radio layouts, and left panels that are already none, are left
							// alone. Otherwise the panel switches to None with full video and a
							// fade.
							if (vm != EVideoPanelMode.RadioOnRight
							 && vm != EVideoPanelMode.RadioOnTop2
							 && MainUIManager.LeftMenuPanelManager.LeftPanelMode != ELeftPanelMode.None
							 && !LeftPanelMode.IsNone(MainUIManager.LeftMenuPanelManager.LeftPanelMode))
								MainUIManager._m.IUIMainApi_SwitchMode(ELeftPanelMode.None, EVideoPanelMode.Video2, new MenuPanelInitParams(CPC.UI.AnimationManager.EEffect.Fade));
						});
					}
				}
			}
		}
	}
}
