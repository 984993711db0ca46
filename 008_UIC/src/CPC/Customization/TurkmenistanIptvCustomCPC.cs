/*
 * Plays MPEG-2 in the UiSw way, prefers the Android PIP window, and takes the record path from the
 * first directory under /storage whose name contains a hyphen. The log mode depends on that path:
 * debug logging is on only when a Logs.on file exists there, and any failure leaves logging off.
 */
using System;
using System.Linq;

using CPC.UI;
using CPC.Engines;
using BaseEngineCP;
using CPC.Customization;
using CPC.Engines.ProgEngine;
using BaseTypes;
using System.IO;

namespace CPC.Customization
{
    class TurkmenistanIptvCustomCPC : CpcEnginesBaseCustom
    {
        public override CPC.Engines.ProgEngine.PlaybackWay.EWay GetDefault_PlaybackWay_Mpeg2()
        {
            return PlaybackWay.EWay.UiSw;
        }

        public override string GetDefault_RecordPath()
        {
            try
            {
                // With several matches the first returned entry wins; no match, or any exception,
                // yields an empty string.
                var drives = Directory.GetDirectories("/storage", "*-*");
                if (drives != null && drives.Count() > 0)
                {
                    return drives[0];
                }
            }
            catch { }

            return "";
        }

        public override bool GetDefault_BoolValue(ECpcBool v)
        {
            switch (v)
            {
                case ECpcBool.UsePipWindowOnAndroidIfPossible: return true;
            }
            return base.GetDefault_BoolValue(v);
        }

        public override ELogMode GetDefault_LogMode()
        {
            try
            {
                var exists = false;
                string fullName = GetDefault_RecordPath();
                // An empty record path leaves exists false, so logging stays off without touching
                // the file system.
                if (!String.IsNullOrEmpty(fullName))
                {
                    fullName += "/Logs.on";
                    exists = File.Exists(fullName);
                }
                return exists ? ELogMode.Debug : ELogMode.OFF; // USB flash drive must have Logs.on to turn Debug Log on.
            }
            catch
            {
                return ELogMode.OFF;
            }
        }
    }
}
