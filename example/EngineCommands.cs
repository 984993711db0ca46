using System;
using System.Collections.Generic;
using System.Globalization;
using BaseEngine;
using CPC.Actions;
using CPC.Engines;
using CPC.UI;
using Providers;
using Providers.Devices;
using UIC.UIManager;
using GraphPlaybackInfo = BaseEngineCP.GraphPlaybackInfo;

namespace Example
{
    /// <summary>
    /// The engine jobs: timeshift, volume, equalizer, tracks, stream information, recording
    /// and teletext, through the program's actions, pages and engine APIs. "air" puts a
    /// stream on the air of the engine stand-in (what its tuners and network would receive).
    /// </summary>
    public partial class Commands
    {
        void AddEngineCommands()
        {
            Add("air", "LINE: put a stream on the engine stand-in's air (dvb=KHZ|url=ADDRESS [sid=N] [audio=eng,ger:ac3] [sub=eng] [ttx] [radio] [dvr=S] [level=N quality=N] [desc=T] name=NAME)",
                a => Say(_Host.Engine.Air.Add(a) ? "on the air" : "no dvb= or url="));
            Add("ts", "back|fwd|start|live: a timeshift step on the OSD's timeshift bar, confirmed with OK", Timeshift);
            Add("vol", "up|down|mute: the volume actions", Volume);
            Add("eq", "[N]: the equalizer presets of what plays, or choose preset N", Equalizer);
            Add("audio", "[N]: the audio tracks of what plays, or switch to track N", a => Tracks(a, false));
            Add("subs", "[N|off]: the subtitles of what plays, or show N, or none", a => Tracks(a, true));
            Add("playing", "the channel that plays as the program holds it (with what its stream told)", a => Playing());
            Add("rec", "start [FILE]|stop|status|path FOLDER: recording of what plays", Record);
            Add("ttx", "on|PAGE [SUB]|next|prev|sub+|sub-|put PAGE SUB TEXT: teletext of what plays (put: a page the stream carries)", Teletext);
            Add("ac3way", "WAY: how AC3 audio the engine does not decode plays (AsUsual, MediaPlayer, MediaPlayerPlus, ExternalPlayer...)", a =>
            {
                EnginesSettings.Ac3PlaybackWay = (EnginesSettings.EAc3PlaybackWay)Enum.Parse(typeof(EnginesSettings.EAc3PlaybackWay), a, true);
                if (Main.Engine != null)
                    Main.Engine.Engine_ApplySettings();
                Say("AC3 plays " + EnginesSettings.Ac3PlaybackWay);
            });
        }

        void RunAction(string command)
        {
            ActionsManager._m.ExecuteCommandLine("/" + command, false);
            Settle();
        }

        /// <summary>
        /// What the engine told so far has reached the program.
        /// </summary>
        void Settle()
        {
            _Host.Engine.FlushEvents(2000);
            _Host.Ui.Pump(0);
        }

        static string Seconds(TimeSpan t)
        {
            return ((int)Math.Round(t.TotalSeconds)).ToString(CultureInfo.InvariantCulture) + "s";
        }

        void Timeshift(string a)
        {
            string cmd = a == "back" ? "PlaybackPrev" : a == "fwd" ? "PlaybackNext" : a == "start" ? "PlaybackFirst" : a == "live" ? "PlaybackLast" : null;
            if (cmd == null)
            {
                Say("ts back|fwd|start|live");
                return;
            }
            RunAction(cmd);
            bool toOS;
            MainUIManager._m.DispatchKeyEvent(MyKeycode.Enter, true, false, 0, null, out toOS);
            MainUIManager._m.DispatchKeyEvent(MyKeycode.Enter, false, false, 0, null, out toOS);
            _Host.Ui.Pump(0);
            GraphPlaybackInfo.UpdateStaticByTimer();
            HybridTimeShift ts = HybridTimeShift._m;
            Say("timeshift: " + Seconds(ts.UtcEndTime - ts.UtcViewTime) + " behind live, buffer " + Seconds(ts.UtcEndTime - ts.UtcBeginTime)
                + ", engine " + _Host.Engine.EnAPI_GetDebugState(0));
        }

        void Volume(string a)
        {
            RunAction(a == "up" ? "VolumeUp" : a == "down" ? "Down" : "Mute");
            Say("volume " + Audio._m.VolumeRaw + (Audio._m.bMute ? " (muted)" : "") + ", engine volume " + _Host.Engine.Volume);
        }

        void Equalizer(string a)
        {
            bool possible;
            IEqualizerImplementation eq = Main.GetEqualizer(false, out possible);
            if (eq == null)
            {
                Say("no equalizer");
                return;
            }
            short cur;
            List<BaseEngineCP.CommonEqPreset> l = eq.GetPressets(out cur);
            int i = Int(a, -1);
            if (i >= 0 && i < l.Count)
            {
                eq.SetPreset(l[i].ID);
                l = eq.GetPressets(out cur);
            }
            for (i = 0; i < l.Count; i++)
                Say(string.Format("{0}{1}. {2}", l[i].ID == cur ? "*" : " ", i, l[i].Name));
            Say("engine bands " + string.Join(",", _Host.Engine.EqualizerBands) + (_Host.Engine.APEqualizerEnabled ? "" : " (off)"));
        }

        void Tracks(string a, bool subtitles)
        {
            Settle();
            int cur;
            List<ProgDvbCommon.AudioTypes.Item> l = subtitles ? Main.CurrentGraph_GetSubtitles(out cur) : Main.CurrentGraph_GetAudioStreams(out cur);
            int i = Int(a, -1);
            if (subtitles && a == "off")
                SwitchAudioTrack.SetSubtitlesTrack(null);
            else if (i >= 0 && i < l.Count)
            {
                if (subtitles)
                    SwitchAudioTrack.SetSubtitlesTrack(l[i]);
                else
                    SwitchAudioTrack.SetAudioTrack(l[i]);
            }
            l = subtitles ? Main.CurrentGraph_GetSubtitles(out cur) : Main.CurrentGraph_GetAudioStreams(out cur);
            Say(l.Count + (subtitles ? " subtitles" : " audio tracks"));
            for (i = 0; i < l.Count; i++)
                Say(string.Format("{0}{1}. {2} (PID {3})", i == cur ? "*" : " ", i, l[i].Text, l[i].LngStream.m_Pid));
            EngineStandIn.StandInGraph g = _Host.Engine.CurrentGraph;
            if (g != null)
                Say(subtitles ? "engine subtitles " + (g.SubtitlesEnabled ? g.SubtitlesPid.ToString() : "off") : "engine audio PID " + g.AudioPid);
        }

        void Playing()
        {
            Settle();
            BaseTypes.Channel ch = Main.GetCurrentChannel();
            if (ch == null)
            {
                Say("nothing plays");
                return;
            }
            Say(string.Format("{0} ({1}), video PID {2}, {3} streams{4}", ch.m_Caption, ch.m_Url ?? "",
                ch.m_VideoPID, ch.m_LngStreams == null ? 0 : ch.m_LngStreams.Length,
                string.IsNullOrEmpty(ch.m_Description) ? "" : ": " + ch.m_Description));
            PlaybackState st = Main.GetCurrentState();
            if (st != null)
                Say("state " + (st.IsError ? "error" : st.IsBuffering ? "buffering" : st.IsPlaybackOrNone ? "playing" : "preparing"));
        }

        void Record(string a)
        {
            string rest;
            string c = First(a, out rest);
            if (c == "start")
                RunAction("StartRecord" + (rest.Length > 0 ? ":" + rest : ""));
            else if (c == "stop")
                RunAction("StopRecord");
            else if (c == "path")
            {
                EnginesSettings.SetValues2(EnginesSettings.UsedEngine, rest, EnginesSettings.TimeShiftMode, EnginesSettings.TimeShiftSize,
                    EnginesSettings.TimeShiftFolder, EnginesSettings.BufferingMS);
                if (Main.Engine != null)
                    Main.Engine.Engine_ApplySettings();
                Say("record path " + EnginesSettings.RecordPath);
                return;
            }
            BaseXtvGraph g = Main.GetCurrentGraph();
            RecordProcessID id = g == null ? null : g.IsAnyRecordingInGraph();
            if (id == null)
            {
                Say("not recording");
                return;
            }
            RecordStatus st = id.GetStatus();
            Say("recording " + st.m_FileName + " since " + st.m_UtcStartTime.ToLocalTime().ToString("HH:mm:ss") + ", " + st.m_FileSize + " bytes");
        }

        #region teletext

        ProgDvbCommon.TeletextRenderBase _Teletext;

        void Teletext(string a)
        {
            BaseXtvEngine en = Main.Engine;
            TeletextApi api = en == null ? null : en.Engine_GetTeletextAPI();
            if (api == null)
            {
                Say("no engine");
                return;
            }
            string rest;
            string c = First(a, out rest);
            if (_Teletext == null || c == "on")
            {
                _Teletext = new ProgDvbCommon.TeletextRenderBase(api);
                api.EnableParser(true, ProgDvbCommon.TeletextFunctions.GetCodePageByChannel(Main.GetCurrentChannel()));
            }
            int page = _Teletext.GetCurrentPageNumber(), sub = _Teletext.GetCurrentSubPageNumber();
            switch (c)
            {
                case "on":
                    break;
                case "put":
                    string t1, t2;
                    int p = Int(First(rest, out t1), 100), s = Int(First(t1, out t2), 0);
                    Say(_Host.Engine.Teletext.PutPage(p, s, t2) ? "page " + p + "/" + s + " in the stream" : "the parser is off");
                    return;
                case "next":
                case "prev":
                    bool[] pages = new bool[1000];
                    if (api.GetPresentPageArray(pages))
                    {
                        int d = c == "next" ? 1 : -1;
                        for (int i = 1; i < 900; i++)
                        {
                            int q = 100 + ((page - 100 + d * i) % 900 + 900) % 900;
                            if (pages[q])
                            {
                                page = q;
                                break;
                            }
                        }
                    }
                    sub = 0;
                    break;
                case "sub+":
                case "sub-":
                    bool[] subs = new bool[100];
                    if (api.GetPresentSubPageArray(page, subs))
                    {
                        int d = c == "sub+" ? 1 : -1;
                        for (int i = 1; i < subs.Length; i++)
                        {
                            int q = ((sub + d * i) % subs.Length + subs.Length) % subs.Length;
                            if (subs[q])
                            {
                                sub = q;
                                break;
                            }
                        }
                    }
                    break;
                default:
                    page = Int(c, page);
                    sub = Int(rest, 0);
                    break;
            }
            _Teletext.SetPageNumber(page, sub);
            _Teletext.UpdatePage();
            Say("teletext " + page + "/" + sub + ": " + (_Teletext.IsCurrentPagePressent() ? _Teletext.CurrentPageText : "not received"));
        }

        #endregion
    }
}
