/*
 * Gives each edition's defaults to the engines layer through virtual getters that a derived class
 * overrides. The four playback-way defaults come from DefaultValuesBackApi._m. Buffering, the
 * record folder, logging and switches are constants here: 2000 ms, an empty folder, logging off,
 * and false for every ECpcBool value.
 */
using CPC.Engines;
using CPC.Engines.ProgEngine;

namespace CPC.Customization
{
    /// <summary>
    /// The defaults an edition gives the engines layer (playback ways, buffering, record folder,
    /// log, switches); an edition overrides what it changes.
    /// </summary>
    public class CpcEnginesBaseCustom
    {
        public virtual PlaybackWay.EWay GetDefault_PlaybackWay_Mpeg2()
        {
            return DefaultValuesBackApi._m.GetDefault_PlaybackWay_Mpeg2();
        }

        public virtual PlaybackWay.EWay GetDefault_PlaybackWay_H264Low()
        {
            return DefaultValuesBackApi._m.GetDefault_PlaybackWay_H264Low();
        }

        public virtual PlaybackWay.EWay GetDefault_PlaybackWay_H264HiRes()
        {
            return DefaultValuesBackApi._m.GetDefault_PlaybackWay_H264HiRes();
        }

        public virtual EnginesSettings.EVodPlaybackWay GetDefault_PlaybackWay_VOD()
        {
            return DefaultValuesBackApi._m.GetDefault_PlaybackWay_VOD();
        }

        public virtual int GetDefault_BufferingMS()
        {
            return 2000;
        }

        public virtual string GetDefault_RecordPath()
        {
            // An empty folder here makes EnginesSettings.RecordPath fall back to Records in the
            // data folder.
            return "";
        }

        public virtual ELogMode GetDefault_LogMode()
        {
            return ELogMode.OFF;
        }

        /// <summary>
        /// Every switch is off by default, whichever ECpcBool value is asked for.
        /// </summary>
        public virtual bool GetDefault_BoolValue(ECpcBool v)
        {
            return false;
        }
    }
}
