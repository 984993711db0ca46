using System;
using System.Collections.Generic;
using System.Linq;
using CPC.Actions;
using FormsPlatformStandIn;
using ProgFTV.MyViews;
using UIC.UIManager;
using Xamarin.Forms;

namespace Example
{
    /// <summary>
    /// What a platform hands in: keys (to the program's key dispatch, and those it leaves to the
    /// focused view: a view of the shell takes them, else arrows move the focus, Enter taps, and
    /// letters and digits go into a focused entry), taps and long presses on the elements the
    /// screen numbers, text typed into the focused entry, and the buttons of a page or dialog.
    /// </summary>
    public partial class Commands
    {
        void AddInputCommands()
        {
            Add("key", "KEY [long|N]: press and release a key (MyKeycode; long: a long press; N: the repeat count)", Key);
            Add("tap", "N|TEXT: tap element {N} of the screen, or the one that shows TEXT", a => Tap(Target(a)));
            Add("long", "N|TEXT: long press on element {N} of the screen, or on the one that shows TEXT", a => { IPlatformInput v = Target(a) as IPlatformInput; if (v == null || !v.OnLongPress()) Say("no long press there"); });
            Add("type", "TEXT: type into the focused entry (its text becomes TEXT)", Type);
            Add("ok", "tap the OK button of the dialog or page", a => PressButton("OK"));
            Add("cancel", "tap the Cancel button of the dialog or page", a => PressButton("Cancel"));
            Add("custom", "tap the custom button of the dialog or page", a => PressButton("Custom"));
            Add("custom2", "tap the second custom button of the dialog or page", a => PressButton("SecondCustom"));
            Add("screen", "print the screen", a => _Host.Screen.Print());
        }

        /// <summary>
        /// The element {N} of the screen as it is now, or the one that shows the text.
        /// </summary>
        VisualElement Target(string a)
        {
            _Host.Screen.Render();
            int i;
            List<VisualElement> t = _Host.Screen.Targets;
            VisualElement v = int.TryParse(a, out i) ? (i >= 0 && i < t.Count ? t[i] : null) : _Host.Screen.Find(a);
            if (v == null)
                throw new ArgumentException("no element " + a + " on the screen");
            return v;
        }

        /// <summary>
        /// A touch is the user's activity for the program, as a platform tells it (the sleep timer).
        /// </summary>
        static bool Tap(VisualElement v)
        {
            bool done = TapView(v);
            MainUIManager._m.IUIMainApi_AnyEventForNotSleep();
            return done;
        }

        static bool TapView(VisualElement v)
        {
            if (v is Button)
                ((Button)v).SendClicked();
            else if (v is Switch)
                ((Switch)v).IsToggled = !((Switch)v).IsToggled;
            else if (v is Entry)
                v.Focus();
            else
            {
                View view = v as View;
                List<TapGestureRecognizer> taps = view == null ? new List<TapGestureRecognizer>() : view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                foreach (TapGestureRecognizer t in taps)
                    t.SendTapped(view);
                return taps.Count > 0;
            }
            return true;
        }

        void Key(string args)
        {
            string rest;
            MyKeycode k = ParseKey(First(args, out rest));
            bool longPress = rest == "long";
            int repeat = longPress ? 0 : Math.Max(0, Int(rest, 0));
            bool toOS;
            bool done = MainUIManager._m.DispatchKeyEvent(k, true, longPress, repeat, null, out toOS) || PlatformKey(k, true, repeat, longPress);
            _Host.Ui.Pump(0);
            if (!MainUIManager._m.DispatchKeyEvent(k, false, longPress, repeat, null, out toOS))
                PlatformKey(k, false, repeat, longPress);
            Say("key " + k + (done ? " handled" : " not handled") + (toOS ? " (left to the system)" : ""));
        }

        /// <summary>
        /// A key the program's dispatch left: to the focused view and its parents, else what a
        /// platform does by default.
        /// </summary>
        bool PlatformKey(MyKeycode k, bool isDown, int repeat, bool longPress)
        {
            VisualElement f = _Host.Focus.Focused;
            for (Element e = f; e != null; e = e.Parent)
                if (e is IPlatformInput && ((IPlatformInput)e).OnKey(k, isDown, repeat, longPress))
                    return true;
            if (!isDown)
                return false;
            switch (MyKeycodes.Update(k))
            {
                case MyKeycode.DpadDown:
                    return MoveFocus(1);
                case MyKeycode.DpadUp:
                    return MoveFocus(-1);
                case MyKeycode.Enter:
                    if (f is Entry)
                    {
                        ((Entry)f).SendCompleted();
                        return true;
                    }
                    return f != null && Tap(f);
            }
            Entry entry = f as Entry;
            if (entry != null && k >= MyKeycode.Num0 && k <= MyKeycode.Num9)
                entry.Text += (char)('0' + (k - MyKeycode.Num0));
            else if (entry != null && k >= MyKeycode.A && k <= MyKeycode.Z)
                entry.Text += (char)('a' + (k - MyKeycode.A));
            else
                return false;
            return true;
        }

        /// <summary>
        /// The focus goes to the next (or previous) element of the layer that takes input.
        /// </summary>
        bool MoveFocus(int d)
        {
            List<VisualElement> t = ConsoleScreen.TargetsOf(_Host.Screen.ActiveLayer);
            int i = -1;
            for (Element e = _Host.Focus.Focused; e != null && i < 0; e = e.Parent)
                i = t.IndexOf(e as VisualElement);
            for (int n = i + d; n >= 0 && n < t.Count; n += d)
                if (t[n].Focus())
                    return true;
            return false;
        }

        void Type(string text)
        {
            Entry e = _Host.Focus.Focused as Entry;
            if (e == null)
            {
                Say("no entry has the focus");
                return;
            }
            e.Text = text;
        }

        void PressButton(string role)
        {
            Button b = _Host.Screen.ActiveLayer.Descendants().OfType<Button>().LastOrDefault(x => x.AutomationId == role && FormsFocus.IsShown(x));
            if (b == null)
                Say("no " + role + " button");
            else
                Tap(b);
        }
    }
}
