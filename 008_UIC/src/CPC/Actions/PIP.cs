/*
 * Defines the picture-in-picture action. By default it is bound to the P key and to the "PIP"
 * remote-control name, and it reports a localized caption plus its PIP action identifiers. When
 * executed, it first runs the engines manager's limit check and only then asks the playback panel
 * to toggle PIP in check-on/off-only mode.
 */
using System;
using System.Text;
using ProgDvbCommon.Actions;
using CPC.Actions;
using ProgDvbCommon;
using ProgDvbCommon.MultiChannel;

namespace CPC.Actions
{
    public class PIP : BaseAction
    {
        public PIP()
        {
            _BindKey_User = MyKeycode.P;
            _RcKey = "PIP";
        }

        public override void SetBindUserKey(MyKeycode useKey, MyKeycode osKey, String rcKey)
        {
            base.SetBindUserKey(useKey, osKey, rcKey);
        }

        public override string GetCaption()
        {
            return CPC.Loc.GetString("Action_PIP");
        }

        public override EAction GetID()
        {
            return EAction.PIP;
        }

        public override EActionType GetActionType()
        {
            return EActionType.PIP;
        }

        public override string GetECommandString()
        {
            return "PIP";
        }

        public override void Execute(string prm)
        {
            // The toggle runs only when the limit check returns true; otherwise Execute does
            // nothing.
            if (CPC.Engines.CpcEnginesManager.Owner.CheckAndShowLimitMessage())
                UIC.UIManager.PlaybackPanelManager._m.ActionPipRealization(EPipToggleMode.CheckOnOffOnly);
        }
    }

}
