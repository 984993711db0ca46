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
            Add("scan", "dvb LIST | sat SATELLITE | satip HOST SATELLITE | iptv FROM TO PORT: the DVB-T tuner's page with its transponder list LIST (as its Terristeral field offers it), the DVB-S tuner's converter page with its satellite, the SAT>IP server's page with its host and the satellite of its first input, or the IPTV blind search page with that range, then Scan, the scanner page until it has finished, and OK", Scan);
            Add("transponders", "[LIST]: the transponder lists the DVB-T tuner's page offers (its Terristeral field); with LIST that one is chosen and kept (OK)", Transponders);
        }

        /// <summary>
        /// The row of a source on the TV sources page that shows the text, tapped.
        /// </summary>
        void OpenSource(string row)
        {
            OpenSources();
            TapShown(row);
        }

        void Scan(string a)
        {
            string rest;
            string kind = First(a, out rest);
            string[] f = rest.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (kind == "dvb" && rest.Length > 0)
            {
                OpenSource("DVB-T");
                TapShown("Terristeral");
                TapShown(rest);
            }
            else if (kind == "sat" && rest.Length > 0)
            {
                OpenSource("DVB-S");
                // a new satellite tuner: the first tap only tells that it asks for its setup
                TapText("DVB-S");
                // the converter on the tuner's first port, its page and its satellite
                TapShown("#1");
                TapShown("Satellite");
                TapShown(rest);
            }
            else if (kind == "satip" && f.Length > 1)
            {
                // the SAT>IP server's page: its host and the satellite of its first input
                OpenSource("SAT>IP");
                Fill("Host", f[0]);
                TapShown("Satellite");
                TapShown(rest.Substring(rest.IndexOf(' ') + 1).Trim());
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
                Say("scan dvb LIST | scan sat SATELLITE | scan satip HOST SATELLITE | scan iptv FROM TO PORT");
                return;
            }
            PressButton("Custom");
            Show();
            // the scanner page, each screen it shows, until its caption tells the end
            string finished = CPC.Loc.GetString("Scanner_Finished");
            DateTime end = DateTime.UtcNow.AddSeconds(60);
            while (MenuCaption() != finished && DateTime.UtcNow < end)
            {
                _Host.Ui.PumpFor(20);
                _Host.Screen.PrintIfChanged();
            }
            PressButton("OK");
            Show();
        }

        void Transponders(string list)
        {
            OpenSource("DVB-T");
            TapShown("Terristeral");
            if (list.Length == 0)
            {
                Key("Back");
                Show();
                return;
            }
            TapShown(list);
            PressButton("OK");
            Show();
        }
    }
}
