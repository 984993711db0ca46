using System;
using System.Linq;
using Xamarin.Forms;

namespace Example
{
    /// <summary>
    /// The scan jobs as a user does them: the TV sources page, the tuner's row, its settings page
    /// (the transponder list, the blind search range) and its Scan button, the scanner page (each
    /// screen it shows while it scans) and its OK, which puts the channels found into the lists.
    /// </summary>
    public partial class Commands
    {
        partial void AddScanCommands()
        {
            Add("scan", "dvb LIST | sat SATELLITE | iptv FROM TO PORT: the DVB-T tuner's page with its transponder list LIST (as its Terristeral field offers it), the DVB-S tuner's converter page with its satellite, or the IPTV blind search page with that range, then Scan, the scanner page until it has finished, and OK", Scan);
            Add("transponders", "[LIST]: the transponder lists the DVB-T tuner's page offers (its Terristeral field); with LIST that one is chosen and kept (OK)", Transponders);
        }

        /// <summary>
        /// One step of the user, as typed, and the screen after it.
        /// </summary>
        void Step(string line)
        {
            Say(". " + line);
            Run(line);
            _Host.Ui.Pump(0);
            _Host.Screen.PrintIfChanged();
        }

        bool Shows(string text)
        {
            _Host.Screen.Render();
            return _Host.Screen.Find(text) != null;
        }

        /// <summary>
        /// The row of a source on the TV sources page (back to the main menu and to that page
        /// first where it is not shown).
        /// </summary>
        void OpenSource(string row)
        {
            for (int i = 0; i < 5 && !Shows(row); i++)
                Step(Shows("TV Sources") ? "tap TV Sources" : "key Back");
            Step("tap " + row);
        }

        void Scan(string a)
        {
            string rest;
            string kind = First(a, out rest);
            string[] f = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (kind == "dvb" && rest.Length > 0)
            {
                OpenSource("DVB-T");
                Step("tap Terristeral");
                Step("tap " + rest);
            }
            else if (kind == "sat" && rest.Length > 0)
            {
                OpenSource("DVB-S");
                // a new satellite tuner: the first tap only tells that it asks for its setup
                if (Shows("DVB-S"))
                    Step("tap DVB-S");
                // the converter on the tuner's first port, its page and its satellite
                Step("tap #1");
                Step("tap Satellite");
                Step("tap " + rest);
            }
            else if (kind == "iptv" && f.Length == 3)
            {
                OpenSource("IPTV blind search");
                Fill("Scanner_Blind_FromAddr", f[0]);
                Fill("Scanner_Blind_ToAddr", f[1]);
                Fill("Scanner_Blind_FromPort", f[2]);
                Fill("Scanner_Blind_ToPort", f[2]);
            }
            else
            {
                Say("scan dvb LIST | scan sat SATELLITE | scan iptv FROM TO PORT");
                return;
            }
            Step("custom");
            // the scanner page, each screen it shows, until its caption tells the end
            string finished = CPC.Loc.GetString("Scanner_Finished");
            DateTime end = DateTime.UtcNow.AddSeconds(60);
            while (MenuCaption() != finished && DateTime.UtcNow < end)
            {
                _Host.Ui.PumpFor(20);
                _Host.Screen.PrintIfChanged();
            }
            Step("ok");
        }

        void Transponders(string list)
        {
            OpenSource("DVB-T");
            Step("tap Terristeral");
            if (list.Length == 0)
            {
                Step("key Back");
                return;
            }
            Step("tap " + list);
            Step("ok");
        }
    }
}
