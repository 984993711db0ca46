/*
 * Combobox of the stream standards held in a SessionSettings object. It is hidden when there are
 * none. _Current holds the index of the entry whose ID equals m_StreamStandartID. OnOK maps the
 * chosen caption back to an ID, and it writes that ID into the settings object passed in, not into
 * _SS. UpdateSettings rebinds the combobox to new settings and refreshes its value and visibility.
 */
using System.Collections.Generic;
using CPC;

using UIC.LeftMenuPages;

using Providers.OTTBase;

namespace UIC.UIElemetModels.ComboBox
{
    class OttStreamStandart : BaseModel
    {
        private int _Current;

        private bool _bPossible;

        private SessionSettings _SS;

        public OttStreamStandart(LeftMenuPageModelContext context, SessionSettings ss) : base(context)
        {
            _SS = ss;

            CreateView(context, null);

            UpdateCurrent();

            UpdateVisible();
        }

        private void UpdateCurrent()
        {
            // Usable only with non-null settings that have at least one entry.
            _bPossible = _SS != null && _SS.m_StreamStandarts != null && _SS.m_StreamStandarts.Count > 0;

            _Current = 0;
            if (_bPossible)
            {
                for (int i = 0; i < _SS.m_StreamStandarts.Count; i++)
                {
                    // IDs [5, 7, 9] with a stored ID of 7 give _Current 1. If nothing matches,
                    // _Current stays 0 and the first entry is shown.
                    if (_SS.m_StreamStandartID == _SS.m_StreamStandarts[i].ID) _Current = i;
                }

            }
            // Pushes the caption for _Current to the UI.
            SetValue(GetValue());
        }

        private void UpdateVisible()
        {
            SetVisible(_bPossible);           
        }

        public void UpdateSettings(SessionSettings ss)
        {
            _SS = ss;
            _Current = 0;
            UpdateCurrent();

            UpdateVisible();
        }

        protected override string GetValue()
        {
            // Empty when no list is usable.
            return _bPossible && _Current < _SS.m_StreamStandarts.Count ? _SS.m_StreamStandarts[_Current].Caption : "";
        }

        protected override string GetValueName()
        {
            return "Options_OTT_StreamStandart";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("StreamStandart");
        }

        public void OnOK(SessionSettings ss)
        {
            string caption = GetValueFromUI();
            // _bPossible reflects _SS, while the loop walks ss, so ss needs a non-null list
            // whenever _SS had entries. With no caption match, the ID is left unchanged.
            if (_bPossible)
            {
                for (int i = 0; i < ss.m_StreamStandarts.Count; i++)
                {
                    if (caption == ss.m_StreamStandarts[i].Caption)
                    {
                        ss.m_StreamStandartID = ss.m_StreamStandarts[i].ID;
                        break;
                    }
                }
            }
        }

        public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
        {
            // -1 when nothing matches. The index is the loop position, so it lines up with the
            // menu only when list starts empty.
            current = -1;
            if (_bPossible)
            {
                for (int i = 0; i < _SS.m_StreamStandarts.Count; i++)
                {
                    list.Add(_SS.m_StreamStandarts[i].Caption);
                    if (currentValue == _SS.m_StreamStandarts[i].Caption) current= i;
                }
            }
        }
    }
}
