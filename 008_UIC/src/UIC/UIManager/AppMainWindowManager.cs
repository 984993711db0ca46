/*
 * Decides whether the application header is shown and builds the main window title. Header
 * visibility combines a caller-set need flag, the fullscreen state and the global
 * GlobalUI.bNeedApplicationWindowHeader setting. Each change is pushed to the window
 * implementation held in _IAppMainWindowFormsImp, and OnVisibleAppHeaderChanged is raised only
 * when that implementation returns true. One shared instance is exposed as _m, and
 * EmptyAppMainWindow forwards its caption requests to it.
 */
using BaseTypes;
using CPC;
using CPC.Customization;

namespace UIC.UIManager
{
	public class AppMainWindowManager
	{
		public interface IAppMainWindowFormsImp
		{
			bool IAppMainWindowFormsImp_UpdateAppHeaderState(bool v);
			void IAppMainWindowFormsImp_SetTitle(string s);
		}

		private bool _bNeedAppHeader = false;
		private bool _bFullscreen = false;

		/// <summary>
		/// All three conditions must hold. For example, needed=true and fullscreen=true gives false
		/// whatever the global setting is.
		/// </summary>
		public bool bVisibleAppHeader { get { return _bNeedAppHeader && !_bFullscreen && GlobalUI.bNeedApplicationWindowHeader; } }
		public void OnFullscreen(bool en)
		{
			// A repeated value returns here, so the implementation and listeners are not called
			// again for a state that has not changed.
			if (_bFullscreen == en)
				return;
			_bFullscreen = en;

			// With no implementation registered, the new flag is still stored, and the next change
			// reports the combined value.
			if (_IAppMainWindowFormsImp != null)
				if (_IAppMainWindowFormsImp.IAppMainWindowFormsImp_UpdateAppHeaderState(bVisibleAppHeader))
					if (OnVisibleAppHeaderChanged != null) OnVisibleAppHeaderChanged(bVisibleAppHeader);
		}

		public void SetNeedAppHeader(bool en)
		{
			if (_bNeedAppHeader == en)
				return;
			_bNeedAppHeader = en;
			if (_IAppMainWindowFormsImp != null)
				if (_IAppMainWindowFormsImp.IAppMainWindowFormsImp_UpdateAppHeaderState(bVisibleAppHeader))
					if (OnVisibleAppHeaderChanged != null) OnVisibleAppHeaderChanged(bVisibleAppHeader);
		}

		public delegate void SimpleBoolEventHandler(bool headerVisible);
		public SimpleBoolEventHandler OnVisibleAppHeaderChanged = null;

		public string _LastAppCaption = "";
		/// <summary>
		/// An empty fname falls back to the channel caption. For example, fname "a.ts" gives
		/// OrigenalAppName + " [a.ts]". If both are empty, the result is the bare app name. The
		/// result is kept in _LastAppCaption even when no window is registered.
		/// </summary>
		public string SetAppCaption(Channel ch, string fname)
		{
			if (string.IsNullOrEmpty(fname) && ch != null)
				fname = ch.m_Caption;
			string s = Manager.OrigenalAppName;
			s+= string.IsNullOrEmpty(fname) ? "" : " [" + fname + "]";
			_LastAppCaption = s;
			if (_IAppMainWindowFormsImp != null)
				_IAppMainWindowFormsImp.IAppMainWindowFormsImp_SetTitle(s);
			return s;
		}
		public IAppMainWindowFormsImp _IAppMainWindowFormsImp = null;

		public static AppMainWindowManager _m = new AppMainWindowManager();
	}

	class EmptyAppMainWindow : IAppMainWindow
	{
		public void IAppMainWindow_SetAppCaption(Channel ch, string fname)
		{
			AppMainWindowManager._m.SetAppCaption(ch, fname);
		}
		/// <summary>
		/// Apart from the caption, every member is a fixed answer or a no-op.
		/// </summary>
		public bool IAppMainWindow_IsFullscreenMode() { return true; }
		public void IAppMainWindow_SetFullscreenMode(bool en) { }
		public void IAppMainWindow_DoMimization() { }
		public bool IAppMainWindow_IsPressent() { return false; }
		public void IAppMainWindow_DragMove() { }
		public void IAppMainWindow_SetTopmost(bool en) { }
	}
}
