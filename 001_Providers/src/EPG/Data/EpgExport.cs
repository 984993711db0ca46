/*
 * Writes a chosen set of channels' EPG either as an HTML table file or as XMLTV text, holding the
 * storage object's lock while events are read. The HTML writer emits one row per channel and one
 * cell per event, with the local start, duration and default-language caption and description. The
 * XMLTV writer lists channel elements first and then programme elements, with a title and
 * description per language. Both skip nothing in HTML but skip channels with empty captions in
 * XMLTV. The file-writing variants swallow exceptions, while the StringBuilder variant rethrows
 * them to its caller.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

namespace EPG.Data
{
    public class EpgExport
    {
        /// <summary>
        /// Cuts the text one character before its first '|' and trims trailing spaces, then escapes
        /// quotes and newlines with backslashes; "News |x" becomes "News".
        /// </summary>
        static string Fix(string s)
        {
            int p = s.IndexOf('|');
            if (p >= 0)
                s = s.Substring(0, p - 1).TrimEnd();
            return s.Replace("\"", "\\\"").Replace("\n", "\\n");
        }
        /// <summary>
        /// Any exception ends the export silently. The finally block closes the writer and stream,
        /// so a partial file can remain.
        /// </summary>
        public static void ExportToHTML(string fileName, EpgDataStorage magazine, List<EpgChannel> channel_list, BaseTypes.LanguageID lngID)
        {
            FileStream fs = null;
            StreamWriter sw = null;
            try
            {
                lock (magazine)
                {
                    fs = new FileStream(fileName, FileMode.Create);
                    sw = new StreamWriter(fs, Encoding.UTF8);
                    string charset = Encoding.Default.WebName;
                    sw.WriteLine("<HTML>");
                    sw.WriteLine("<META HTTP-EQUIV=\"Content-Type\" CONTENT=\"text/html; charset=" + charset + "\">");
                    sw.WriteLine("<BODY>");
                    sw.WriteLine("<TABLE BORDER=1 CELLSPACING=0 CELLPADDING=1 WIDTH=\"100%\">");

                    foreach (EpgChannel ec in channel_list)
                    {
                        sw.WriteLine(" <TR>");
                        // Channels with an empty caption still get a row, labelled "Unknown
                        // channel".
                        sw.WriteLine("  <TD><B>" + EpgStrings.ToWeb(ec.OrigenalChannel.m_Caption != "" ? ec.OrigenalChannel.m_Caption : "Unknown channel") + "</B></TD>");

                        var evList = ec.Events;
                        foreach (var ev in evList)
                        {
                            sw.WriteLine("  <TD VALIGN=TOP>");
                            // Event times are stored in UTC and shown in local time.
                            sw.WriteLine("   <NOBR><B>" + ev.UtcTime.ToLocalTime().ToShortDateString() + "   " + ev.UtcTime.ToLocalTime().ToLongTimeString() + "</NOBR></B><BR>");
                            sw.WriteLine("   <B>" + ev.Duration.ToString() + "</B><BR><BR>");
                            // Picks the event's text for lngID through GetDefaultEpgText rather
                            // than listing every language.
                            var txt = ev.GetDefaultEpgText(lngID);
                            sw.WriteLine("   " + EpgStrings.ToWeb(txt.Caption)
                            + "<BR><BR>&nbsp;" + EpgStrings.ToWeb(txt.Description) );
                            sw.WriteLine("  </TD>\n");
                        }
                        sw.WriteLine(" </TR>");
                    }
                    sw.WriteLine("</TABLE>");
                    sw.WriteLine("</HTML>");
                    sw.WriteLine("</BODY>");

                }
            }
            catch (Exception )
            {
            }
            finally
            {
                if (sw != null)
                    sw.Close();
                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        /// The whole document is built in memory first, so the file is written only when building
        /// succeeds; any failure leaves no new file and no error.
        /// </summary>
        public static void ExportXmlTV(string fileName, EpgDataStorage magazine, List<EpgChannel> channel_list)
        {
            StringBuilder sb = new StringBuilder();
            try
            {
                ExportXmlTV(sb, magazine, channel_list);
                File.WriteAllText(fileName, sb.ToString(), Encoding.UTF8);
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Rethrows, so callers building into their own StringBuilder see failures, which may leave
        /// the builder partly filled.
        /// </summary>
        public static void ExportXmlTV(StringBuilder sw, EpgDataStorage magazine, List<EpgChannel> channel_list)
        {
            try
            {
                lock (magazine)
                {
                    string charset = Encoding.UTF8.WebName;

                    sw.AppendFormat("<?xml version=\"1.0\" encoding=\"{0}\"?>\n", charset);
                    sw.AppendLine("<!DOCTYPE tv SYSTEM \"xmltv.dtd\">");
                    sw.AppendLine("");
                    sw.AppendLine("<tv generator-info-name=\"ProgDVB\">");                    

                    string chId;
                    var now = DateTime.UtcNow;

                    // First pass writes channel elements; the second pass repeats the
                    // empty-caption skip so every programme refers to a channel that was written.
                    for (int i = 0; i < channel_list.Count; ++i)
                    {
                        EpgChannel ec = channel_list[i];
                        if (ec.OrigenalChannel.m_Caption == "")
                            continue;
                        
                        sw.AppendFormat("<channel id=\"{0}\">\n", channel_list[i].OrigenalChannel.m_ID.GetAsString());
                        sw.AppendFormat("<display-name lang=\"en\">{0}</display-name>\n", EpgStrings.ToWeb(ec.OrigenalChannel.m_Caption));
                        sw.AppendLine("</channel>");
                    }

                    sw.AppendLine("");


                    for (int i = 0; i < channel_list.Count; ++i)
                    {
                        EpgChannel ec = channel_list[i];
                        chId = channel_list[i].OrigenalChannel.m_ID.GetAsString();
                        if (ec.OrigenalChannel.m_Caption == "")
                            continue;

                        var evList = ec.Events;
                        foreach (var ev in evList)
                        {
                            // Start and stop are local times, with stop computed as start plus
                            // duration.
                            sw.AppendFormat("<programme channel=\"{0}\" start=\"{1}\" stop=\"{2}\">\n",
                      chId, EpgStrings.XmltTV_DateTime2String(ev.UtcTime.ToLocalTime()),
                                EpgStrings.XmltTV_DateTime2String(ev.UtcTime.ToLocalTime() + ev.Duration));



                            // All titles are written before all descriptions, one per language key
                            // in Strings, with the key converted by GetLanguageID2.
                            foreach (uint lang in ev.Strings.Keys)
                            {
                                string caption = ev.Strings[lang].Caption;
                                sw.AppendFormat("<title lang=\"{0}\">{1}</title>\n", new BaseTypes.LanguageID(lang).GetLanguageID2(), EpgStrings.ToWeb(caption));
                            }

                            foreach (uint lang in ev.Strings.Keys)
                            {
                                string description = ev.Strings[lang].Description;
                                sw.AppendFormat("<desc lang=\"{0}\">{1}</desc>\n", new BaseTypes.LanguageID(lang).GetLanguageID2(), EpgStrings.ToWeb(description));
                            }

                            sw.AppendLine("</programme>");

                        }
                    }
                    sw.AppendLine("</tv>");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
