using System;
using EngineStandIn;

namespace Example
{
    /// <summary>
    /// The option and information pages of the side menu are reached by taps on what the screen
    /// shows (main menu, UI Options, the page's row); this file adds what the engine stand-in
    /// received from them.
    /// </summary>
    public partial class Commands
    {
        partial void AddOptionPageCommands()
        {
            Add("engine-settings", "the settings the engine (stand-in) received: timeshift, records, codecs, audio, log", a => EngineSettings());
        }

        void EngineSettings()
        {
            EngineStandInApi e = _Host.Engine;
            Say(string.Format("timeshift {0} size {1}, mode {2} {3}", e.TimeshiftFile, e.TimeshiftSize, e.CustomMode, e.CustomParams));
            Say("records " + e.RecordPath);
            Say("codecs " + e.Codecs + (e.SavePictureFromPreviousChannel ? " (keeps the picture)" : ""));
            // the audio processor's settings as the engine received them (EnAPI_AP_SetSettings)
            Say(string.Format("audio language {0}, delay {1} ms, processor settings {2}, {3}, {4} ms, {5}, bands {6}",
                e.PreferredLanguage, e.AudioDelayMS, e.APEnabled ? "on" : "off", e.APEqualizerEnabled ? "on" : "off",
                e.APAgcPeriodMS, e.APAgcFirstPeriod ? "first period" : "every period", string.Join(",", e.EqualizerBands)));
            Say("log level " + e.LogLevel);
        }
    }
}
