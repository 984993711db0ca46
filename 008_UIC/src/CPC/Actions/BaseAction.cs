/*
 * Defines the common base for user actions: each action carries a user key binding, an OS key
 * binding and a remote-control name, and reports its type, id, command string and caption.
 * IsGoodKeyCode matches a key against either binding. BaseControlAction turns the navigation
 * actions (OK, Back and the four directions) into their system key, which is fed to the owner's
 * key processor. GetKeyCaption builds the display text for a key together with its modifier
 * prefixes.
 */
using System;
using System.Text;

using CPC;
using ChList;
using UIC;
using CPC.UI;
using CPC.Customization;
using CPC.Engines;
using ProgDvbCommon.Actions;

namespace CPC.Actions
{
    public abstract class BaseAction
    {		
        /// <summary>
        /// Subclasses assign this in their constructors. It has no initializer, so an action that
        /// never sets it holds the enum's zero value.
        /// </summary>
        protected MyKeycode _BindKey_User;

        public string RcKey { get { return _RcKey; } }

        public MyKeycode BindUserKey { get { return _BindKey_User; } }
        public MyKeycode BindKey_OS { get { return _BindKey_OS; } }
        /// <summary>
        /// Goes through the virtual SetBindUserKey, so overrides such as PageUp's also run.
        /// UpdateKeysCodes on the shared ActionsManager is called only after all three fields hold
        /// the new values.
        /// </summary>
        public void SetBindUserKeyAndUpdateCodes(MyKeycode userKey, MyKeycode osKey, string rc)
        {
            SetBindUserKey(userKey, osKey, rc);
            ActionsManager._m.UpdateKeysCodes();
        }

        public virtual void SetBindUserKey(MyKeycode useKey, MyKeycode osKey, string rcKey)
        {
            _BindKey_User = useKey;
            _BindKey_OS = osKey;
            _RcKey = rcKey;
        }
        /// <summary>
        /// Writes the fields directly. It skips the virtual SetBindUserKey and the manager refresh,
        /// so the static copies kept by PageUp and PageDown are not updated.
        /// </summary>
        public void SimpleSetBindUserKey(MyKeycode key, MyKeycode osKey, string rcKey)
        {
            _BindKey_User = key;
            _BindKey_OS = osKey;
            _RcKey = rcKey;
        }
        public abstract EActionType GetActionType();
		public abstract string GetECommandString();

        public virtual EAction GetID() { return EAction.None; }

        /// <summary>
        /// Compares the whole value, modifier bits included, against both bindings, so Ctrl plus a
        /// key does not match that key alone.
        /// </summary>
        public virtual bool IsGoodKeyCode(MyKeycode key)
        {
            return _BindKey_User == key || _BindKey_OS == key;
        }
        public abstract void Execute(string param);
        public abstract string GetCaption();

        /// <summary>
        /// With the default ToString, which returns the full type name, CPC.Actions.OkAction
        /// becomes OkAction. A name with no dot, or with only a leading one, is returned whole.
        /// </summary>
        public virtual string GetCaption2()
        {
            string s = ToString();
            int i = s.LastIndexOf('.');
            if (i > 0) s = s.Substring(i + 1);
            return s;
        }

        /// <summary>
        /// Splits off the modifier bits, names the key, then prepends Alt, then Shift, then Ctrl,
        /// so all three give Ctrl+Shift+Alt+key. Example: MediaRecord with Shift gives
        /// Shift+Record, and DpadUp gives Up. The length checks keep a name that is exactly Media
        /// or Dpad intact. Unknown gives an empty name, so a modifier alone yields for example
        /// Ctrl+.
        /// </summary>
        public static string GetKeyCaption(MyKeycode code)
        {
            MyKeycode mod = (code & MyKeycode.SYSKEYS);
            code &= MyKeycode.NOT_SYSKEY;
            string s = code.ToString();
            if (code == MyKeycode.Unknown) s = "";
            else
                if (code == MyKeycode.LeftDblClickButton) s = "DoubleClick";
                else if (s.Length > 5 && s.Substring(0, 5) == "Media") s = s.Substring(5);
                 else if (s.Length > 4 && s.Substring(0, 4) == "Dpad") s = s.Substring(4);

            if((mod & MyKeycode.ALT) != 0) s = "Alt+" + s;
            if ((mod & MyKeycode.SHIFT) != 0) s = "Shift+" + s;
            if ((mod & MyKeycode.CONTROL) != 0) s = "Ctrl+" + s;
            return s;
        }

		/// <summary>
		/// False by default; BaseControlAction and MainAppWindowFullscreen set it to true.
		/// </summary>
		public bool bGoodForNotPlayback = false;

        /// <summary>
        /// Until a subclass or SetBindUserKey assigns them, there is no OS key and the
        /// remote-control name is empty.
        /// </summary>
        protected MyKeycode _BindKey_OS = MyKeycode.Unknown;
        protected string _RcKey = String.Empty;
    }
    /// <summary>
    /// Navigation actions whose OS binding and execution both come from GetSysKey, classified as
    /// system actions.
    /// </summary>
    abstract class BaseControlAction : BaseAction
    {
        protected abstract MyKeycode GetSysKey();

        /// <summary>
        /// GetSysKey runs here in the base constructor, before the derived constructor body.
        /// Overrides must therefore return a constant and not depend on derived fields.
        /// </summary>
        public BaseControlAction()
        {
            _BindKey_OS = GetSysKey();
            bGoodForNotPlayback = true;
        }
        public override EActionType GetActionType()
        {
            return EActionType.SystemAction;
        }
        /// <summary>
        /// Replays the system key through the owner's key processor, once with true and then with
        /// false, so the action behaves as that key would. The parameter is ignored.
        /// </summary>
        public override void Execute(string prm)
        {
            MyKeycode k = GetSysKey();
            UIC.UicApi.Owner.MyKeyProcessor(k, true, 0);
            UIC.UicApi.Owner.MyKeyProcessor(k, false, 0);
        }
    }
    class OkAction : BaseControlAction
    {
       public OkAction()
        {
            // The user binding repeats the OS key Enter; the other control actions leave their
            // user binding unset.
            _BindKey_User = MyKeycode.Enter;
            _RcKey = "OK";
        }
       protected override MyKeycode GetSysKey() { return MyKeycode.Enter; }
       public override string GetCaption() { return Loc.GetString("Button_OK"); }

       public override EAction GetID() { return EAction.OK; }
	   public override string GetECommandString()
		{
            return "OK";
        }
    }
    class CancelAction : BaseControlAction
    {
        public CancelAction()
        {
            _RcKey = "Exit";
        }

       protected override MyKeycode GetSysKey() { return MyKeycode.Back; }
       public override string GetCaption() { return Loc.GetString("Button_Back"); }

       public override EAction GetID() { return EAction.Back; }
	   public override string GetECommandString()
		{
            return "Back";
        }
    }
    class UpAction : BaseControlAction
    {
        public UpAction()
        {
            _RcKey = "Up";
        }
       protected override MyKeycode GetSysKey() { return MyKeycode.DpadUp; }
       public override string GetCaption() { return Loc.GetString("Up"); }

       public override EAction GetID() { return EAction.Up; }
	   public override string GetECommandString()
		{
            return "Up";
        }		
    }
    class DownAction : BaseControlAction
    {
        public DownAction()
        {
            _RcKey = "Down";
        }
       protected override MyKeycode GetSysKey() { return MyKeycode.DpadDown; }
       public override string GetCaption() { return Loc.GetString("Down"); }

       public override EAction GetID() { return EAction.Down; }
	   public override string GetECommandString()
		{
            return "Down";
        }		
	}
    class LeftAction : BaseControlAction
    {
        public LeftAction()
        {
            _RcKey = "Left";
        }
       protected override MyKeycode GetSysKey() { return MyKeycode.DpadLeft; }
       public override string GetCaption() { return Loc.GetString("Left"); }

       public override EAction GetID() { return EAction.Left; }
	   public override string GetECommandString()
		{
            return "Left";
        }		
    }

    class RightAction : BaseControlAction
    {
        public RightAction()
        {
            _RcKey = "Right";
        }
       protected override MyKeycode GetSysKey() { return MyKeycode.DpadRight; }
       public override string GetCaption() { return Loc.GetString("Right"); }

       public override EAction GetID() { return EAction.Right; }
	   public override string GetECommandString()
		{
            return "Right";
        }		
    }
}
