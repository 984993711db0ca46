/*
 * Keeps the engines' base defaults and only changes the default VOD playback way to
 * BaseNativeAndroid42.
 */
using CPC.Engines;
using CPC.Customization;

using BaseTypes; 
using static CPC.Engines.EnginesSettings;

namespace CPC.Customization
{
    class InfinityCustomCPC : CpcEnginesBaseCustom
    {
        public InfinityCustomCPC()
        {
        }

        public override EVodPlaybackWay GetDefault_PlaybackWay_VOD()
        {
            return EVodPlaybackWay.BaseNativeAndroid42;
        }

    }

}
