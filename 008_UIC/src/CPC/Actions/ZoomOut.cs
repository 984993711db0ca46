/*
 * Defines zoom-out as the mirror of ZoomIn, sharing its step, minimum and SetZoom helper.
 */
using CPC.Engines;
using CPC.Customization;

namespace CPC.Actions
{
    class ZoomOut : BaseAction
    {
        public ZoomOut()
        {
            _BindKey_User = GlobalUI.CpcPlatform == ECpcPlatform.Android ? MyKeycode.ZoomOut : MyKeycode.NumpadSubtract;

            _BindKey_OS = MyKeycode.Back | MyKeycode.Num1 | MyKeycode.Num9 | MyKeycode.MediaClose | MyKeycode.CONTROL;
            _RcKey = "Zoom out";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_ZoomOut");
        }
        public override EAction GetID()
        {
            return EAction.ZoomOut;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.Video;
        }
        public override string GetECommandString()
        {
            return "ZoomOut";
        }
        public override void Execute(string prm)
        {
            var st = Main.GetCurrentState();
            // Uses the same gate as ZoomIn: the OSD must be in zoom mode, or playback or buffering
            // must be active.
            if (!OSD.BaseOSDManager._mBase.IsZoom() && ((st == null) || !st.IsPlaybackOrBuffering))
                return;

            if (Main.g_IVideoWindow == null)
                return;

            int p = Main.g_IVideoWindow.IVideoWindow_GetZoom();
            p = p - ZoomIn.ZoomStep;
            // Example: at 71 the step gives 69, which is raised to ZoomMin 70. SetZoom accepts 70,
            // so the minimum is reached exactly and is never rejected as out of range.
            p = System.Math.Max(ZoomIn.ZoomMin, p);

            ZoomIn.SetZoom(p);
        }
    }
}
