using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ExchangeHub;
using Providers.Devices;
using Xamarin.Forms;

namespace Example
{
    /// <summary>
    /// The TV source jobs as a user does them: the main menu's TV Sources page, the row of a
    /// source ticked (or tapped again), the fields of its properties page filled and confirmed;
    /// the program then saves the sources and updates them through its task manager, whose
    /// reports are printed when it is idle again.
    /// </summary>
    public partial class Commands
    {
        readonly HashSet<TaskReport> _Reported = new HashSet<TaskReport>();

        partial void AddSourceCommands()
        {
            Add("source", "PLAYLIST [GUIDE]: the IPTV source's page (TV Sources, row IPTV): the playlist (file, file:// or http:// M3U, XSPF, W3U) and the guide (XMLTV file/zip/gz, JTV folder/zip) typed in, OK (a source set up before: its Update button first)", Source);
            Add("itv", "URL: the internet TV list at URL (the address an edition gives), switched on on the Internet TV page and updated by the program", a => Itv(a, ""));
            Add("update", "the main menu's Update: every source and guide through the task manager", a => MainMenuUpdate());
            Add("sources", "the TV sources page (main menu, TV Sources)", a => OpenSources());
            Add("field", "LABEL[+N] TEXT: tap the entry after the label (+N: on the Nth line below it) and type the text", Field);
            Add("sources-save", "FOLDER: the Export and Import page's Export (the settings with the TV sources tree, and the channels)", a => ExportImport(a, "Custom"));
            Add("sources-load", "FOLDER: the Export and Import page's Import", a => ExportImport(a, "SecondCustom"));
        }

        #region the screen as a user reads it

        /// <summary>
        /// The row of a source on the TV sources page (its switch and caption).
        /// </summary>
        VisualElement SourceRow(string caption)
        {
            return Shown("[ ] " + caption) ?? Shown("[x] " + caption);
        }

        /// <summary>
        /// The number of the entry that stands after the label on its line (skip: lines below that
        /// line, for a second entry without a label of its own); -1 when none.
        /// </summary>
        int EntryAfter(string label, int skip = 0)
        {
            string[] lines = _Host.Screen.Render().Split('\n');
            for (int i = 0; i < lines.Length; i++)
                if (Regex.IsMatch(lines[i], @"^\s*(\{\d+\}>?)?" + Regex.Escape(label) + @" \{\d+\}"))
                {
                    Match m = i + skip < lines.Length ? Regex.Match(lines[i + skip], @"\{(\d+)\}>?\[") : Match.Empty;
                    return m.Success ? int.Parse(m.Groups[1].Value) : -1;
                }
            return -1;
        }

        /// <summary>
        /// Taps the entry after the label and types the text into it; false when the page has no
        /// such entry (or it is disabled).
        /// </summary>
        bool Fill(string label, string text, int skip = 0)
        {
            int n = EntryAfter(label, skip);
            if (n < 0 || !_Host.Screen.Targets[n].IsEnabled)
                return false;
            Tap(_Host.Screen.Targets[n]);
            Type(text);
            Show();
            return true;
        }

        /// <summary>
        /// A choice box of the page (its caption, then the value): its list opens and the choice
        /// that shows the text is tapped.
        /// </summary>
        bool Choose(string caption, string choice)
        {
            _Host.Screen.Render();
            VisualElement box = _Host.Screen.Targets.FirstOrDefault(t => _Host.Screen.TextOf(t).StartsWith(caption + " "));
            if (box == null)
                return false;
            Tap(box);
            Show();
            TapShown(choice);
            return true;
        }

        /// <summary>
        /// A playlist or guide as the user types it: an address as it is, a file with its full
        /// path.
        /// </summary>
        static string Typed(string s)
        {
            return s.Length == 0 || s.Contains("://") ? s : Path.GetFullPath(s);
        }

        void Field(string args)
        {
            string text;
            string label = First(args, out text);
            int skip = 0;
            int plus = label.LastIndexOf('+');
            if (plus > 0)
            {
                skip = Int(label.Substring(plus + 1), 0);
                label = label.Substring(0, plus);
            }
            if (!Fill(label, text, skip))
                Say("no entry after " + label);
        }

        #endregion

        #region the TV sources page

        /// <summary>
        /// The main menu (the Menu key, pressed again while the menu does not show), then its TV
        /// Sources entry.
        /// </summary>
        void OpenSources()
        {
            MainMenu("TV Sources");
        }

        /// <summary>
        /// The page of a source: its row on the TV sources page is tapped (a row not ticked yet
        /// adds the source, a ticked one opens the source set up before). True when the row was
        /// ticked before.
        /// </summary>
        bool OpenSourcePage(string caption)
        {
            OpenSources();
            VisualElement row = SourceRow(caption);
            if (row == null)
                throw new ArgumentException("no row " + caption + " on the TV sources page");
            bool had = _Host.Screen.TextOf(row).StartsWith("[x]");
            Tap(row);
            Show();
            return had;
        }

        /// <summary>
        /// OK on the source's page, then OK on the TV sources page: the program saves the sources
        /// and updates the new ones.
        /// </summary>
        void ConfirmSource()
        {
            PressButton("OK");
            Show();
            if (MenuCaption() == "TV Sources")
                PressButton("OK");
            Show();
            WaitTasks();
        }

        /// <summary>
        /// Lets the program run until its task manager has been idle for a while, or a page shows
        /// an error (60 s at most), then prints the task reports that came since the last print.
        /// </summary>
        void WaitTasks()
        {
            DateTime end = DateTime.UtcNow.AddSeconds(60);
            int idle = 0;
            bool error = false;
            while (idle < 8 && !error && DateTime.UtcNow < end)
            {
                _Host.Ui.Pump(50);
                idle = TaskManager._m.GetState().TaskCount == 0 ? idle + 1 : 0;
                // a page that shows an error waits for the user
                error = Regex.IsMatch(_Host.Screen.Render(), @"\n\s*!");
            }
            Show();
            if (idle < 8 && !error)
                Say("tasks still running");
            foreach (TaskReport r in TaskReportManager._m.GetCopyReports())
                if (_Reported.Add(r))
                    Say("  " + (r.m_IsError ? "error: " : "") + r.m_TaskCaption + ": " + r.GetText());
        }

        void Source(string args)
        {
            string guide;
            string list = First(args, out guide);
            bool had = OpenSourcePage("IPTV");
            Fill("UrlLabel", Typed(list));
            Fill("GuideUrlLabel", Typed(guide));
            if (had)
            {
                // the source was there: its page's Update takes the new playlist now
                PressButton("Custom");
                WaitTasks();
            }
            ConfirmSource();
            ListTrees();
        }

        /// <summary>
        /// The internet TV lists come from the addresses the edition gives (the host's setting);
        /// the lists with an address are switched on on the source's page.
        /// </summary>
        void Itv(string tv, string radio)
        {
            NetProviders.m_ItvTvUrl = Typed(tv);
            NetProviders.m_ItvRadioUrl = Typed(radio);
            OpenSourcePage(NetProviders.g_InternetTV.m_Caption);
            foreach (string l in new string[] { tv.Length > 0 ? "InternetTV_ListCaption" : null, radio.Length > 0 ? "InternetRadio_ListCaption" : null })
                if (l != null && Shown("[ ] " + l) != null)
                    TapShown("[ ] " + l);
            ConfirmSource();
            ListTrees();
        }

        void MainMenuUpdate()
        {
            MainMenu("Update");
            WaitTasks();
            // the page of the update shows its report until OK
            if (MenuCaption() == "Updating")
                PressButton("OK");
            Show();
            ListTrees();
        }

        /// <summary>
        /// The main menu's UI Options, Export and Import: the folder typed in, then its Export
        /// (Custom) or Import (SecondCustom) button; the page tells when it is done.
        /// </summary>
        void ExportImport(string folder, string button)
        {
            MainMenu("UI Options");
            TapShown("Export and Import");
            _Host.Screen.Render();
            VisualElement entry = _Host.Screen.Targets.FirstOrDefault(t => t is Entry);
            if (entry == null)
                throw new InvalidOperationException("the page has no folder to type");
            Tap(entry);
            Type(Path.GetFullPath(folder));
            PressButton(button);
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            while (!_Host.Screen.Render().Contains("Completed") && !_Host.Screen.Render().Contains("!") && DateTime.UtcNow < end)
                _Host.Ui.Pump(50);
            Show();
            // the page's Cancel leaves it
            PressButton("Cancel");
            Show();
        }

        #endregion
    }
}
