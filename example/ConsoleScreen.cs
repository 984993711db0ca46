using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FormsPlatformStandIn;
using ProgFTV.MainForm;
using ProgFTV.MyViews;
using Xamarin.Forms;

namespace Example
{
    /// <summary>
    /// The screen as text, read from the Xamarin.Forms element tree of the shell's main form: the
    /// title, the left panel (caption and rows), the video panel, the OSD and the open dialog. Each
    /// element that takes input is numbered ({N}: tap N, long N), the focused one is marked with
    /// ">", a switch shows as [x] or [ ], an entry as [text], a progress bar as [N%], a button as
    /// &lt;text&gt;, text in the error colour with "!". The controls of a horizontal layout share a
    /// line.
    /// </summary>
    public class ConsoleScreen
    {
        readonly PanelsLayoutManagerForms _Layout;
        readonly FormsFocus _Focus;
        string _Last = "";

        /// <summary>
        /// The elements that take input, in the order of their numbers on the last print.
        /// </summary>
        public readonly List<VisualElement> Targets = new List<VisualElement>();

        public ConsoleScreen(PanelsLayoutManagerForms layout, FormsFocus focus)
        {
            _Layout = layout;
            _Focus = focus;
        }

        /// <summary>
        /// The layer that takes the input now: the open dialog, else the left panel, else the OSD.
        /// </summary>
        public Layout<View> ActiveLayer
        {
            get
            {
                if (_Layout._DialogPanel.IsVisible)
                    return _Layout._DialogPanel;
                if (_Layout._LeftPanel.IsVisible)
                    return _Layout._LeftPanel;
                return _Layout._OsdParentPanel;
            }
        }

        static bool HasTap(VisualElement v)
        {
            return v is View && ((View)v).GestureRecognizers.OfType<TapGestureRecognizer>().Any();
        }

        public static bool IsTarget(VisualElement v)
        {
            return v is Button || v is Switch || v is Entry || v is IPlatformInput || HasTap(v);
        }

        /// <summary>
        /// The elements of the layer that take input, in the order of the tree.
        /// </summary>
        public static List<VisualElement> TargetsOf(Element layer)
        {
            List<VisualElement> l = new List<VisualElement>();
            foreach (Element e in new Element[] { layer }.Concat(layer.Descendants()))
            {
                VisualElement v = e as VisualElement;
                if (v != null && IsTarget(v) && FormsFocus.IsShown(v))
                    l.Add(v);
            }
            return l;
        }

        public string Render()
        {
            Targets.Clear();
            StringBuilder sb = new StringBuilder();
            Label title = _Layout._RootLayout.Children.OfType<Label>().FirstOrDefault(l => l.AutomationId == "title");
            if (title != null && title.IsVisible)
                sb.AppendLine("[title] " + title.Text);
            Section(sb, "[menu]", _Layout._LeftPanel);
            Section(sb, "[video " + UIC.UIManager.MainUIManager._m.IUIMainApi_VideoPanel_GetMode() + "]", _Layout._VideoPanel);
            Section(sb, "[osd]", _Layout._OsdParentPanel);
            Section(sb, "[dialog]", _Layout._DialogPanel);
            if (_Layout._Tooltip.IsVisible)
                sb.AppendLine("[tooltip] " + _Layout._Tooltip.Text);
            return sb.ToString();
        }

        void Section(StringBuilder sb, string name, View v)
        {
            if (!v.IsVisible)
                return;
            List<string> lines = new List<string>();
            Lines(v, lines);
            if (lines.Count == 0 && name.StartsWith("[osd"))
                return;
            sb.AppendLine(name);
            foreach (string l in lines)
                sb.AppendLine("  " + l);
        }

        /// <summary>
        /// The lines of an element: a vertical layout gives one line per child, a horizontal one
        /// and a control a single line.
        /// </summary>
        void Lines(Element e, List<string> lines)
        {
            VisualElement v = e as VisualElement;
            if (v != null && !v.IsVisible)
                return;
            StackLayout stack = e as StackLayout;
            bool oneLine = (stack != null && stack.Orientation == StackOrientation.Horizontal) || !(e is Layout) && !(e is ContentView);
            if (oneLine)
            {
                string s = Line(e);
                if (s.Trim().Length > 0)
                    lines.Add(s.Trim());
                return;
            }
            string mark = Mark(v);
            int first = lines.Count;
            foreach (Element c in ((IElementController)e).LogicalChildren)
                Lines(c, lines);
            if (mark.Length > 0 && lines.Count > first)
                lines[first] = mark + lines[first];
        }

        /// <summary>
        /// The number and focus mark of an element that takes a tap or a long press (a layout
        /// that only takes keys, as a list, has none).
        /// </summary>
        string Mark(VisualElement v)
        {
            if (v == null || !IsTarget(v) || (v is Layout && !HasTap(v)) || (v is Switch && HasTap(v.Parent as VisualElement)))
                return "";
            Targets.Add(v);
            return "{" + (Targets.Count - 1) + "}" + (v.IsFocused ? ">" : "");
        }

        /// <summary>
        /// The text an element shows, without numbers and marks.
        /// </summary>
        public string TextOf(Element e)
        {
            return Line(e, false);
        }

        /// <summary>
        /// The element on the screen that shows that text (else the first that shows it in its text).
        /// </summary>
        public VisualElement Find(string text)
        {
            VisualElement v = Targets.FirstOrDefault(t => TextOf(t).Trim('<', '>', ' ') == text);
            return v ?? Targets.FirstOrDefault(t => TextOf(t).Contains(text));
        }

        string Line(Element e, bool marks = true)
        {
            VisualElement v = e as VisualElement;
            if (v != null && !v.IsVisible)
                return "";
            string mark = marks ? Mark(v) : "";
            string s;
            if (e is Label)
            {
                Label l = (Label)e;
                s = string.IsNullOrEmpty(l.Text) ? "" : (l.TextColor == Color.Red ? "!" : "") + l.Text.Replace("\n", " / ");
            }
            else if (e is Button)
                s = "<" + ((Button)e).Text + ">";
            else if (e is Switch)
                s = ((Switch)e).IsToggled ? "[x]" : "[ ]";
            else if (e is Entry)
            {
                Entry en = (Entry)e;
                s = "[" + (en.IsPassword && !string.IsNullOrEmpty(en.Text) ? "****" : en.Text) + "]";
            }
            else if (e is ProgressBar)
                s = "[" + (int)Math.Round(((ProgressBar)e).Progress * 100) + "%]";
            else if (e is Image)
                s = "(image)";
            else
            {
                List<string> parts = new List<string>();
                foreach (Element c in ((IElementController)e).LogicalChildren)
                {
                    string p = Line(c, marks);
                    if (p.Length > 0)
                        parts.Add(p);
                }
                s = string.Join(" ", parts);
            }
            if (v != null && !v.IsEnabled && s.Length > 0)
                s = "(" + s + ")";
            return s.Length == 0 && mark.Length == 0 ? "" : mark + s;
        }

        /// <summary>
        /// Prints the screen when it changed since the last print.
        /// </summary>
        public void PrintIfChanged()
        {
            string s = Render();
            if (s == _Last)
                return;
            _Last = s;
            Console.Write(s);
        }

        public void Print()
        {
            _Last = Render();
            Console.Write(_Last);
        }
    }
}
