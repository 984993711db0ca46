/*
 * Adds two console commands to Commands. hold sends a key down, lets the UI thread run for the
 * given time, then sends the key up. pelrofen stores the service host, then walks the main menu's
 * servers entry as a user would: it opens the PelroFen row if needed, fills Login and Password,
 * optionally picks Server and Bitrate, confirms, and lists the trees.
 */
using System;
using CPC.Actions;
using Providers;
using UIC.UIManager;

namespace Example
{
    /// <summary>
    /// The remaining jobs as a user does them: the PelroFen source of its edition (the main menu's
    /// servers entry, its row, login and password typed in, OK).
    /// </summary>
    public partial class Commands
    {
        partial void AddRestCommands()
        {
            Add("pelrofen", "HOST LOGIN PASSWORD [SERVER [BITRATE]]: the PelroFen service at HOST (the platform's address of it); the edition's servers entry of the main menu (its PelroFen row, while the source is not set up), Login and Password typed in, the server and bitrate chosen as their lists show them, OK", PelroFen);
            Add("hold", "KEY MS: a key held down for MS milliseconds, then released (MyKeycode; the platform sends no repeats of it)", Hold);
        }

        void Hold(string args)
        {
            string rest;
            MyKeycode k = ParseKey(First(args, out rest));
            bool toOS;
            // The down event goes to MainUIManager first, and PlatformKey gets it only when
            // MainUIManager does not handle it; done records either outcome.
            bool done = MainUIManager._m.DispatchKeyEvent(k, true, false, 0, null, out toOS) || PlatformKey(k, true, 0, false);
            // A time below 1 is raised to 1 ms, so "hold KEY 0" still pumps once.
            _Host.Ui.PumpFor(Math.Max(1, Int(rest, 1000)));
            // The release follows the same order as the press: the UI manager first, the platform
            // only as a fallback.
            if (!MainUIManager._m.DispatchKeyEvent(k, false, false, 0, null, out toOS))
                PlatformKey(k, false, 0, false);
            Say("key " + k + " held" + (done ? "" : " (not handled)"));
            Show();
        }

        void PelroFen(string args)
        {
            string[] f = args.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // Fewer than three words throws with the usage text.
            if (f.Length < 3)
                throw new ArgumentException("pelrofen HOST LOGIN PASSWORD [SERVER [BITRATE]]");
            // the platform names the service's address (the edition names none)
            PelroFenProvider.g_ApiHost = f[0];
            MainMenu("Cервера");
            // The row is tapped only when the opened page is the TV Sources list; otherwise the
            // fields are filled on the page the menu entry opened.
            if (MenuCaption() == "TV Sources")
                TapShown("PelroFen");
            Fill("Login", f[1]);
            Fill("Password", f[2]);
            // The fourth word is the server and the fifth the bitrate, so "pelrofen h u p S1"
            // chooses only Server S1.
            if (f.Length > 3)
                Choose("Server", f[3]);
            if (f.Length > 4)
                Choose("Bitrate", f[4]);
            ConfirmSource();
            ListTrees();
        }
    }
}
