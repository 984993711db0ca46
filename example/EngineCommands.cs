using System;
using System.Collections.Generic;
using System.Linq;
using CPC.Actions;
using CPC.Engines;
using CPC.UI;
using Providers;
using Providers.Devices;
using UIC.UIManager;
using Xamarin.Forms;
using GraphPlaybackInfo = BaseEngineCP.GraphPlaybackInfo;

namespace Example
{
    /// <summary>
    /// The engine jobs as a user does them: the keys of the actions (as the key bindings hold
    /// them), the channel context menu (the menu key over the video), the OSD's panels, the option
    /// pages and the teletext panel; the screen shows what they did. What the engine stand-in holds
    /// (its volume, tracks, recording) is the platform's side and is printed from it. "air" puts a
    /// stream on the air of the engine stand-in (what its tuners and network would receive).
    /// </summary>
    public partial class Commands
    {
        void AddEngineCommands()
        {
            Add("air", "LINE: put a stream on the engine stand-in's air (dvb=KHZ|url=ADDRESS [sid=N] [audio=eng,ger:ac3] [sub=eng] [ttx] [radio] [dvr=S] [level=N quality=N] [desc=T] name=NAME)",
                a => Say(_Host.Engine.Air.Add(a) ? "on the air" : "no dvb= or url="));
            Add("ts", "back|fwd|start|live: the key of a timeshift action, then OK on the OSD's timeshift bar", Timeshift);
            Add("vol", "up|down|mute: the key of a volume action", a => PressAction(a == "up" ? "VolumeUp" : a == "down" ? "VolumeDown" : "Mute"));
            Add("eq", "[N]: the equalizer of the channel menu (menu key, Eq_Caption), then preset N on the OSD", Equalizer);
            Add("audio", "[N]: the audio streams menu (the key of ChangeAudio), then its row N", a => { PressAction("ChangeAudio"); TapMenuRow(a); });
            Add("subs", "[N]: the subtitles of the channel menu (menu key, Subtitles), then its row N (0: none)", a => { ChannelMenu("Subtitles"); TapMenuRow(a); });
            Add("playing", "the channel that plays as the program holds it (with what its stream told)", a => Playing());
            Add("rec", "start|stop|status|path FOLDER: the key of StartRecord (else of Record), of Record (it stops), what the engine records, or the folder typed on the Record options page", Record);
            Add("ttx", "on|next|prev|sub|home|PAGE|put PAGE SUB TEXT: teletext of what plays: the key of the Teletext action, the page number's arrows (to PAGE), the subpage and home buttons of its panel (put: a page the stream carries)", Teletext);
            Add("ac3way", "CAPTION: how AC3 audio the engine does not decode plays, chosen on the Playback options page (e.g. MediaPlayer: the console's media player)", a =>
            {
                OptionsPage("Options_Playback");
                TapShown("Playback way for AC3 channels");
                TapShown(a);
                PressButton("OK");
                Leave();
            });
        }

        /// <summary>
        /// What the engine told so far has reached the program.
        /// </summary>
        void Settle()
        {
            _Host.Engine.FlushEvents(2000);
            _Host.Ui.Pump(0);
        }

        static BaseAction FindAction(string command)
        {
            foreach (BaseAction a in ActionsManager._m.ActionsList)
                if (a.GetECommandString().Equals(command, StringComparison.OrdinalIgnoreCase))
                    return a;
            return null;
        }

        /// <summary>
        /// Presses the key that the bindings give the action (its user key, else its system key).
        /// </summary>
        bool PressAction(string command)
        {
            BaseAction a = FindAction(command);
            MyKeycode k = a == null ? MyKeycode.Unknown : a.BindUserKey != MyKeycode.Unknown ? a.BindUserKey : a.BindKey_OS;
            if (k == MyKeycode.Unknown)
            {
                Say("no key for " + command);
                return false;
            }
            Key(k.ToString());
            Settle();
            return true;
        }

        /// <summary>
        /// The menu key over the video (the channel context menu), then its item, in the submenu
        /// sub when the item stands there (the menu folds its audio and playback items into one
        /// submenu each when they are several).
        /// </summary>
        void ChannelMenu(string item, string sub = null)
        {
            if (MainUIManager._m.IUIMainApi_GetMenuMode() != ELeftPanelMode.None)
                Key("Back");
            PressAction("ShowOSDMainMenu");
            _Host.Screen.Render();
            if (sub != null && _Host.Screen.Find(item) == null && _Host.Screen.Find(sub) != null)
                TapShown(sub);
            TapShown(item);
            Settle();
        }

        /// <summary>
        /// The rows of the left panel's page (not its caption bar).
        /// </summary>
        List<VisualElement> MenuRows()
        {
            _Host.Screen.Render();
            string[] caption = { "Back", "Menu", "Search" };
            return ConsoleScreen.TargetsOf(_Host.Layout._LeftPanel).Where(v => !caption.Contains(v.AutomationId) && !(v is Entry)).ToList();
        }

        void TapMenuRow(string a)
        {
            int i = Int(a, -1);
            List<VisualElement> rows = MenuRows();
            if (a.Length == 0)
                return;
            if (i < 0 || i >= rows.Count)
            {
                Say("no row " + a);
                return;
            }
            Tap(rows[i]);
            Settle();
        }

        /// <summary>
        /// Back to what played before the menu (the menu history), closing the menu over video.
        /// </summary>
        void Leave()
        {
            for (int i = 0; i < 3 && MainUIManager._m.IUIMainApi_GetMenuMode() != ELeftPanelMode.None && Main.IsAnyPlayback(); i++)
                Key("Back");
            Settle();
        }

        void Timeshift(string a)
        {
            string cmd = a == "back" ? "PlaybackPrev" : a == "fwd" ? "PlaybackNext" : a == "start" ? "PlaybackFirst" : a == "live" ? "PlaybackLast" : null;
            if (cmd == null)
            {
                Say("ts back|fwd|start|live");
                return;
            }
            if (PressAction(cmd))
                Key("Enter");
            // the bar follows the engine on the OSD's timer
            _Host.Ui.PumpFor(600);
        }

        void Equalizer(string a)
        {
            ChannelMenu("Eq_Caption", "Options_Audio");
            if (a.Length == 0)
                return;
            _Host.Screen.Render();
            Layout<View> panel = _Host.Layout._OsdParentPanel.Descendants().OfType<Layout<View>>().FirstOrDefault(v => v.AutomationId == "equalizer");
            List<VisualElement> rows = panel == null ? new List<VisualElement>() : ConsoleScreen.TargetsOf(panel);
            int i = Int(a, -1);
            if (i < 0 || i >= rows.Count)
                Say("no preset " + a);
            else
                Tap(rows[i]);
            EngineStandIn.EngineStandInApi e = _Host.Engine;
            Say("engine bands " + string.Join(",", e.EqualizerBands) + (e.APEqualizerEnabled ? "" : " (off)"));
        }

        /// <summary>
        /// The channel that plays, and its tracks as the engine (stand-in) has them.
        /// </summary>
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
            EngineStandIn.StandInGraph g = _Host.Engine.CurrentGraph;
            if (g != null)
                Say("engine audio PID " + g.AudioPid + ", subtitles " + (g.SubtitlesEnabled ? g.SubtitlesPid.ToString() : "off"));
        }

        void Record(string a)
        {
            string rest;
            string c = First(a, out rest);
            BaseAction start = FindAction("StartRecord");
            if (c == "start")
                PressAction(start != null && start.BindUserKey != MyKeycode.Unknown ? "StartRecord" : "Record");
            else if (c == "stop")
                PressAction("Record");
            else if (c == "path")
            {
                OptionsPage("Options_Record");
                _Host.Screen.Render();
                Tap(ConsoleScreen.TargetsOf(_Host.Layout._LeftPanel).OfType<Entry>().First());
                Type(rest);
                PressButton("OK");
                Leave();
                return;
            }
            EngineStandIn.StandInRecord r = _Host.Engine.CurrentRecord;
            Say(r == null ? "not recording" : "recording " + r.FileName);
        }

        /// <summary>
        /// The search of the channel list (the search key), the name typed into it; a single
        /// channel found plays, else the row that shows the name is tapped.
        /// </summary>
        void PlayFromList(string name)
        {
            OpenChannelList();
            Tap(_Host.Screen.Targets.First(v => v.AutomationId == "Search"));
            _Host.Ui.Pump(0);
            Type(name);
            Settle();
            BaseTypes.Channel ch = Main.GetCurrentChannel();
            if (ch == null || ch.m_Caption != name)
            {
                VisualElement v = MenuRows().FirstOrDefault(x => _Host.Screen.TextOf(x).Trim() == name);
                if (v == null)
                    Say("no channel " + name + " found");
                else
                    Tap(v);
            }
            Settle();
            Leave();
        }

        /// <summary>
        /// The main menu's Channel list.
        /// </summary>
        void OpenChannelList()
        {
            ToMainMenu();
            TapShown("Channel list");
            _Host.Screen.Render();
        }

        /// <summary>
        /// The OpenURL item of the channel list, the address typed into its dialog, OK.
        /// </summary>
        void PlayAddress(string url)
        {
            OpenChannelList();
            for (int i = 0; i < 4; i++)
            {
                _Host.Screen.Render();
                if (_Host.Screen.Find("OpenURL") != null)
                    break;
                Key("Back");
            }
            TapShown("OpenURL");
            _Host.Ui.Pump(0);
            _Host.Screen.Render();
            Tap(_Host.Screen.Targets.First(v => v is Entry && _Host.Layout._DialogPanel.IsVisible));
            Type(url);
            PressButton("OK");
            Settle();
        }

        /// <summary>
        /// Stop of the channel menu.
        /// </summary>
        void StopPlayback()
        {
            if (Main.GetCurrentChannel() == null && Main.GetPlaybackFileName() == null)
            {
                Say("nothing plays");
                return;
            }
            ChannelMenu("Stop", "Options_Playback");
            Settle();
        }

        #region teletext

        /// <summary>
        /// The teletext panel: the Teletext action's key opens it; the page number's arrows go to
        /// the next or previous page received (a page number is reached by them), its subpage
        /// button to the next subpage and its home button to page 100.
        /// </summary>
        void Teletext(string a)
        {
            string rest;
            string c = First(a, out rest);
            if (c == "put")
            {
                string afterPage, text;
                int p = Int(First(rest, out afterPage), 100), s = Int(First(afterPage, out text), 0);
                Say(_Host.Engine.Teletext.PutPage(p, s, text) ? "page " + p + "/" + s + " in the stream" : "the parser is off");
                // the panel asks the engine for new pages on its timer
                _Host.Ui.PumpFor(700);
                return;
            }
            if (c == "on")
                PressAction("Teletext");
            else if (c == "sub")
                TapShown("Teletext_Subpage");
            else if (c == "home")
                TapShown("Teletext_Home");
            else if (c == "next" || c == "prev")
                Tap(PageArrow(c == "next"));
            else
            {
                int page = Int(c, -1);
                for (int i = 0; i < 20 && page > 0 && PageNumber() != page; i++)
                {
                    int before = PageNumber();
                    Tap(PageArrow(page > before));
                    _Host.Ui.Pump(0);
                    if (PageNumber() == before)
                        break;
                }
                if (PageNumber() != page)
                    Say("page " + c + " is not among the pages received");
            }
            _Host.Ui.PumpFor(600);
        }

        /// <summary>
        /// The arrow of the teletext panel's page number (the row of the page number shows "&lt;",
        /// the number and "&gt;").
        /// </summary>
        VisualElement PageArrow(bool next)
        {
            return MenuRows().OfType<Button>().First(b => b.Text == (next ? ">" : "<"));
        }

        int PageNumber()
        {
            Button b = (Button)PageArrow(true);
            StackLayout row = b.Parent as StackLayout;
            Label l = row == null ? null : row.Children.OfType<Label>().LastOrDefault(x => Int(x.Text, -1) > 0);
            return l == null ? -1 : Int(l.Text, -1);
        }

        #endregion
    }
}
