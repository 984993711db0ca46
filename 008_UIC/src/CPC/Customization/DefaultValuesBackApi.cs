using CPC.Engines;
using CPC.Engines.ProgEngine;

namespace CPC.Customization
{
    /// <summary>
    /// Defaults the editions fall back on: the playback ways of the platform, the credits text,
    /// and the new version popup.
    /// </summary>
    public class DefaultValuesBackApi
    {
        public static DefaultValuesBackApi _m = new DefaultValuesBackApi();

        /// <summary>
        /// MPEG-2 and small H.264 play in the native engine; the heavy codecs use the device's
        /// hardware decoder where the platform has one.
        /// </summary>
        public virtual PlaybackWay.EWay GetDefault_PlaybackWay_Mpeg2()
        {
            return PlaybackWay.EWay.MeldaTraEngine;
        }

        public virtual PlaybackWay.EWay GetDefault_PlaybackWay_H264Low()
        {
            return PlaybackWay.EWay.MeldaTraEngine;
        }

        public virtual PlaybackWay.EWay GetDefault_PlaybackWay_H264HiRes()
        {
            return GlobalUI.IsOpenMAXPossible ? PlaybackWay.EWay.OpenMAX : PlaybackWay.EWay.MeldaTraEngine;
        }

        public virtual PlaybackWay.EWay GetDefault_PlaybackWay_H265()
        {
            return GlobalUI.IsOpenMAXPossible ? PlaybackWay.EWay.OpenMAX : PlaybackWay.EWay.MeldaTraEngine;
        }

        public virtual EnginesSettings.EVodPlaybackWay GetDefault_PlaybackWay_VOD()
        {
            return GlobalUI.IsExoplayerPossible ? EnginesSettings.EVodPlaybackWay.ExoPlayer : EnginesSettings.EVodPlaybackWay.MediaPlayer;
        }

        public virtual string GetCredits()
        {
            return Loc.GetString("Credits_Text");
        }

        /// <summary>
        /// Shows the "new version is available" popup for vp.
        /// </summary>
        public virtual void PopupDialogs_PopupNewVersionNotificator2_Do(ExchangeHub.AppUpdate.VersionParams vp)
        {
            UIC.PopupDialogs.DialogParams p = new UIC.PopupDialogs.DialogParams();
            p.vp = vp;
            UIC.UicApi.Owner.PopupBaseUIElemetsDlg(UIC.PopupDialogs.EUIElementsDialogID.VersionNotification, p);
        }
    }
}
