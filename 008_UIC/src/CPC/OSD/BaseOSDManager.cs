/*
 * Declares the abstract on-screen display contract: tap modes, pause and resume, back, info and
 * zoom panels, timeshift, message text and key presses. _mBase holds one shared implementation
 * that callers reach through the base type.
 */
using CPC.Engines;
using CPC.UI;

namespace CPC.OSD
{
    public abstract class BaseOSDManager
    {
        public static BaseOSDManager _mBase = null;

        public abstract bool SwitchTapMode(VideoTapMode.EVideoTapModeOSD mode);
        public abstract VideoTapMode.EVideoTapModeOSD GetCurrentTapMode();

        public abstract void OnResume();
        public abstract void OnPause();
        public abstract bool OnBackPressed();

        public abstract bool OnManualShowInfoPanel(CPC.Actions.EAction initAction);
        public abstract void OnTimeshiftEvent(bool manual, CPC.Actions.EAction initAction);
        public abstract void OnZoomChanged();

        public abstract void ShowMsgInfoTextIfPossible(string text);

        public abstract void ShowNetInfoTextIfPossible(string text);
        public abstract void OnFilePlayback();

        public abstract bool IsZoom();
        public abstract void ShowZoomInfoPanel(bool manual);

        /// <summary>
        /// ProcessByGui is passed by reference so an implementation can return a second flag
        /// besides the result.
        /// </summary>
        public abstract bool OsdOnKeypress(CPC.Actions.MyKeycode key, bool isDown, ref bool ProcessByGui);

    }

}
