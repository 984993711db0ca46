/*
 * Base for video panels. Its lifecycle hooks are empty, and its back, menu and transparency
 * queries return false unless a subclass overrides them.
 */
using CPC;
using CPC.UI;

namespace UIC.UIManager
{
	public class BaseVideoPanel
	{
		public virtual void AfterCreatePanel()
		{
		}

		public virtual bool OnBackPressed(EBackType bt, bool isHardwareKey) { return false; }
		public virtual bool OnMenuButton() { return false; }
		public virtual void SendVideoPanelCommand(EVideoPanelsCommands cmd) { }
		public virtual void OnBeforeDestoryView() { }
		public virtual void OnAfterDestoryView() { }
		public virtual void OnSuspend() { }
		public virtual void OnResume() { }
		public virtual bool IsNotTransparent() { return false; }
	}
}
