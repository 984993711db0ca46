/*
 * Base for pages shown in the left menu panel. Subclasses must supply a caption and may override
 * the lifecycle, command and key hooks. Every default does nothing or returns false.
 */
using BaseTypes;
using CPC;
using CPC.Actions;
using CPC.Customization;
using CPC.UI;
using UIC.UIElemetModels;

namespace UIC.UIManager
{
	public abstract class BaseLeftPage
	{
		public abstract string GetCaption();
		public virtual void OnSaveInstanceState(MyBundle state) { }
		public virtual void OnVideoPanelChanged(EVideoPanelMode mode, ChList.Node node) { }
		public virtual void OnUpdateOfParameter(MenuPanelInitParams imps) { }
		public virtual void AfterAddView() { }
		public virtual void OnAfterShowAnimation() { }
		public virtual void OnBeforeDestroy() { }
		public virtual void OnDestroy() { }
		public virtual void ContainerOnDestroy() { }
		public virtual bool SendMenuPanelCommand(EMenuPanelCommands cmd) { return false; }

		protected virtual bool OnDialogButton(EMenuPanelDialogButton btn, bool isHardwareKey)
		{
			return false;
		}
		/// <summary>
		/// An Unknow button is turned into Cancel when IsCancelBackButton is true, and into OK
		/// otherwise, then passed to OnDialogButton. A false result means the page did not take the
		/// back press.
		/// </summary>
		public bool OnBackPressed(EMenuPanelDialogButton btn, bool isHardwareKey)
		{
			if (btn == EMenuPanelDialogButton.Unknow)
			{
				btn = IsCancelBackButton() ? EMenuPanelDialogButton.Cancel : EMenuPanelDialogButton.OK; //for dialogs
			}
			return OnDialogButton(btn, isHardwareKey);
		}
		public virtual bool OnMenuButton() { return false; }
		public virtual bool IsReservThisKey(MyKeycode key) { return false; }
		protected virtual bool IsCancelBackButton() { return false; }
	}
}
