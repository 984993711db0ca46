/*
 * Defines zoom-in together with the shared zoom helpers. Execute raises the video window's zoom by
 * ZoomStep, capped at ZoomMax. SetZoom checks the range, applies the value, notifies the OSD and
 * saves it on the channel. ZoomOut reuses ZoomStep, ZoomMin and SetZoom from here.
 */
using CPC.Customization;
using CPC.Engines;

namespace CPC.Actions
{
    public class ZoomIn : BaseAction
    {
        /// <summary>
        /// Zoom values are percentages, with a step of 2 and a range of 70 to 250. These fields are
        /// public static, so changing them also changes ZoomOut.
        /// </summary>
        public static int ZoomStep = 2;
        public static int ZoomMax = 250;
        public static int ZoomMin = 70;

        public ZoomIn()
        {
            _BindKey_User = GlobalUI.CpcPlatform == ECpcPlatform.Android ? MyKeycode.ZoomIn : MyKeycode.NumpadAdd;
            _BindKey_OS = MyKeycode.SoftLeft | MyKeycode.Back | MyKeycode.Num1 | MyKeycode.Num9 | MyKeycode.MediaClose | MyKeycode.CONTROL;
            _RcKey = "Zoom In";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_ZoomIn");
        }
        public override EAction GetID()
        {
            return EAction.ZoomIn;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.Video;
        }

        public override string GetECommandString()
        {
            return "ZoomIn";
        }

        public override void Execute(string prm)
        {
            var st = Main.GetCurrentState();
            // Zooming works only when the OSD is already in zoom mode or when playback or
            // buffering is running. Otherwise the key does nothing.
            if (!OSD.BaseOSDManager._mBase.IsZoom() && ((st == null) || !st.IsPlaybackOrBuffering))
                return;

            if (Main.g_IVideoWindow == null)
                return;

            int p = Main.g_IVideoWindow.IVideoWindow_GetZoom();
            p = p + ZoomStep;

            // Example: at 249 the step gives 251, which is clamped to 250. At 250 the result stays
            // 250, and SetZoom then skips the window update and the OSD notice because the value
            // is unchanged.
            p = System.Math.Min(ZoomMax, p);

            SetZoom(p);
        }

       public static bool SetZoom(int percent)
        {
            // Out-of-range values such as 60 or 300 return false without touching the window or
            // the channel.
            if (percent < ZoomMin || percent > ZoomMax)
                return false;

            Log.WriteLine("Zoom "+percent.ToString());

            if (Main.g_IVideoWindow != null)
            {
                // Only a real change reaches the window and OnZoomChanged. The channel list entry
                // is still updated and saved even when the value is unchanged.
                if (Main.g_IVideoWindow.IVideoWindow_GetZoom() != percent)
                {
                    Main.g_IVideoWindow.IVideoWindow_SetZoom(percent);
                    OSD.BaseOSDManager._mBase.OnZoomChanged();
                }
            }

            BaseTypes.Channel ch = Main.GetCurrentChannel();
            if (ch != null)
            {
                var chS = ChList.ChannelList._m.FindChannel(ch.m_ID);
                if (chS != null)
                {
                    chS.m_Zoom = percent;
                    ChList.ChannelList._m.TryQuickChannelSave(chS, chS.m_ID);
                }
            }

            return true;
        }

        /// <summary>
        /// Returns 100 when there is no video window.
        /// </summary>
        public static int GetZoom()
        {
            if (Main.g_IVideoWindow != null)
            {
                return Main.g_IVideoWindow.IVideoWindow_GetZoom();
            }

            return 100;
        }
    }
}
