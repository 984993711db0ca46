/*
 * Defines the pause action for timeshift playback. It accepts the bound play/pause key plus
 * separate play and pause media keys. It pauses the hybrid timeshift engine only while that engine
 * is enabled, and then reports a timeshift event to the OSD manager.
 */
using CPC.Customization;
using CPC.Engines;
using CPC.OSD;

namespace CPC.Actions
{
    /// <summary>
    /// Пауза
    /// </summary>
    class Pause : BaseAction
    {
        public Pause()
        {
            if (GlobalUI.CpcPlatform == ECpcPlatform.Android)
            {
                _BindKey_User = MyKeycode.MediaPlayPause;
            }
            else
            {
                _BindKey_OS = MyKeycode.MediaPlayPause;
                _BindKey_User = MyKeycode.Space;
            }
            _RcKey = "Pause";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_Pause");
        }
        public override EAction GetID()
        {
            return EAction.Pause;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.Playback;
        }
        public override string GetECommandString()
        {
            return "Pause";
        }

        public override bool IsGoodKeyCode(MyKeycode key)
        {
            // MediaPlay and MediaPause are accepted in addition to the bound key, so all three
            // keys run this action.
            if (base.IsGoodKeyCode(key) || key == MyKeycode.MediaPlay)
                return true;

            return key == MyKeycode.MediaPause;
        }
        public override void Execute(string prm)
        {
            // With timeshift disabled nothing happens, and no OSD timeshift event is raised.
            if (!HybridTimeShift._m.Enabled)
                return;

            HybridTimeShift._m.Pause();

            BaseOSDManager._mBase.OnTimeshiftEvent(false, EAction.None);
        }
    }
}
