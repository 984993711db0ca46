/*
 * Plays H.264 at both low and high resolution in the UiSw way, buffers 1000 ms by default, and
 * picks the MPEG-2 playback way by display format.
 */
using BaseEngine;
using BaseEngineCP;
using BaseTypes;

using CPC;
using CPC.UI;
using CPC.Customization;
using CPC.Engines;
using CPC.Engines.ProgEngine;

using EngineWrapper;


using UIC.Engines;

using UIC.UIManager;


namespace UIC.Customization
{
    #region ICustomizations

    public class PelroFenCustomCPC : CpcEnginesBaseCustom
    {
        public override PlaybackWay.EWay GetDefault_PlaybackWay_H264Low()
        {
            return PlaybackWay.EWay.UiSw;
        }

        public override PlaybackWay.EWay GetDefault_PlaybackWay_H264HiRes()
        {
            return PlaybackWay.EWay.UiSw;
        }
        public override PlaybackWay.EWay GetDefault_PlaybackWay_Mpeg2()
        {
            // Only the TV display format gets accelerated MPEG-2 playback; every other format
            // falls back to UiSw.
            if (DisplayState.DisplayFormat == EDisplayFormat.TV)
                return PlaybackWay.EWay.UiAccelerated;

            return PlaybackWay.EWay.UiSw;
        }


        public override int GetDefault_BufferingMS()
        {
            return 1000;
        }
    }

    #endregion



}
