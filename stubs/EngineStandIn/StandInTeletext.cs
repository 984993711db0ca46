// Stands in for the native playback engine: its teletext parser. The engine collects the pages
// that the stream carries; the stand-in receives none from a stream, so pages come only through
// PutPage (a host or test playing the part of the stream). Answers use the engine's text forms:
// access masks of '0'/'1' (page 100 first) and the state "total,update,pairs,page,sub,...".
using System;
using System.Collections.Generic;
using System.Text;

namespace EngineStandIn
{
    public class StandInTeletext
    {
        class Page
        {
            public int Number;
            public int SubPage;
            public string Text;
            public uint Update;
        }

        public const int SubPagesCount = 100;

        public bool ParserEnabled;
        public int CodePage;
        readonly Dictionary<long, Page> _Pages = new Dictionary<long, Page>();
        uint _LastUpdate;
        readonly object _cs = new object();

        static long Key(int page, int subpage)
        {
            return ((long)page << 16) | (uint)subpage;
        }

        public bool SetSettings(bool enable, int codepage)
        {
            lock (_cs)
            {
                ParserEnabled = enable;
                CodePage = codepage;
                return true;
            }
        }

        /// <summary>
        /// Drops the pages of the previous stream (a new channel).
        /// </summary>
        public void Clear()
        {
            lock (_cs)
            {
                _Pages.Clear();
            }
        }

        /// <summary>
        /// A page as the stream delivers it; ignored while the parser is off.
        /// </summary>
        public bool PutPage(int page, int subpage, string text)
        {
            lock (_cs)
            {
                if (!ParserEnabled || page < 100 || page > 899)
                    return false;
                Page p;
                if (!_Pages.TryGetValue(Key(page, subpage), out p))
                {
                    p = new Page() { Number = page, SubPage = subpage };
                    _Pages[Key(page, subpage)] = p;
                }
                p.Text = text ?? "";
                p.Update = ++_LastUpdate;
                return true;
            }
        }

        /// <summary>
        /// Subpage 0 asks for the subpage received last.
        /// </summary>
        public string GetPage(int page, int subpage)
        {
            lock (_cs)
            {
                Page best = null;
                foreach (Page p in _Pages.Values)
                {
                    if (p.Number != page)
                        continue;
                    if (subpage != 0 ? p.SubPage == subpage : (best == null || p.Update > best.Update))
                        best = p;
                }
                return best == null ? null : best.Text;
            }
        }

        public string GetPagesAccessMask()
        {
            lock (_cs)
            {
                if (_Pages.Count == 0)
                    return null;
                char[] m = new char[800];
                for (int i = 0; i < m.Length; i++)
                    m[i] = '0';
                foreach (Page p in _Pages.Values)
                    m[p.Number - 100] = '1';
                return new string(m);
            }
        }

        /// <summary>
        /// One character for each of the 100 subpages (0-99); null when the page was not received.
        /// </summary>
        public string GetSubPagesAccessMask(int pagenum)
        {
            lock (_cs)
            {
                bool any = false;
                foreach (Page p in _Pages.Values)
                    any |= p.Number == pagenum;
                if (!any)
                    return null;
                char[] m = new char[SubPagesCount];
                for (int i = 0; i < m.Length; i++)
                    m[i] = '0';
                foreach (Page p in _Pages.Values)
                    if (p.Number == pagenum && p.SubPage < SubPagesCount)
                        m[p.SubPage] = '1';
                return new string(m);
            }
        }

        /// <summary>
        /// The pages updated since that update number.
        /// </summary>
        public string GetState(long numberofupdate)
        {
            lock (_cs)
            {
                List<Page> changed = new List<Page>();
                foreach (Page p in _Pages.Values)
                    if (p.Update >= numberofupdate)
                        changed.Add(p);
                changed.Sort((a, b) => a.Update.CompareTo(b.Update));
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0},{1},{2}", _Pages.Count, _LastUpdate, changed.Count);
                foreach (Page p in changed)
                    sb.AppendFormat(",{0},{1}", p.Number, p.SubPage);
                return sb.ToString();
            }
        }
    }
}
