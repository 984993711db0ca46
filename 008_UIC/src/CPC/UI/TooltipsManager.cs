/*
 * Shows each one-time tooltip at most once across runs. One bool per EID records whether it is
 * still pending. The used IDs are persisted in the ini as a string of letters, 'a' for the first
 * ID, 'b' for the second and so on. OnEvent and IsCheckEvent both load the set when _NotLoaded is
 * set and save right after consuming an ID.
 */
using System;
using System.Text;
using CPC.Customization;

namespace CPC.UI
{
    public class TooltipsManager
    {
        public enum EID
        {
            Playback,
            LongBackForExit,
            AskNumberUsing,
            WritePermission,
        }

        /// <summary>
        /// Sized with WritePermission as the highest value; an ID declared after it would index
        /// past the end.
        /// </summary>
        bool[] _EnabledArray = new bool[(int)EID.WritePermission + 1];
        bool _NotLoaded = true;

        public static TooltipsManager _m = new TooltipsManager();

        /// <summary>
        /// On the first call for an ID it shows the tooltip and marks it used; later calls do
        /// nothing. The ID is marked used even when Show suppresses the message.
        /// </summary>
        public void OnEvent(EID id, CpcApi.SimpleHandler onOk = null)
        {
            if (_NotLoaded)
                Load();

            if (_EnabledArray[(int)id])
            {
                Show(id, onOk);
                _EnabledArray[(int)id] = false;
                Save();
            }
        }

        /// <summary>
        /// Consumes the ID once in the same way but shows nothing: true the first time for an ID,
        /// false afterwards.
        /// </summary>
        public bool IsCheckEvent(EID id)
        {
            if (_NotLoaded)
                Load();

            if (_EnabledArray[(int)id])
            {
                _EnabledArray[(int)id] = false;
                Save();
                return true;

            }
            else
                return false;
        }
        /// <summary>
        /// Starts with every ID enabled, then disables each ID whose letter appears. Example:
        /// stored "ac" disables Playback and AskNumberUsing. Characters outside the enum range are
        /// ignored.
        /// </summary>
        void Load()
        {
            for (int i = 0; i < _EnabledArray.Length; i++)
            {
                _EnabledArray[i] = true;
            }

            string list = UIOptions.Ini.ReadString("Tooltips", "Disabled", "");
            foreach (char c in list)
            {
                int index = c - 'a';
                if (index >= 0 && index < _EnabledArray.Length)
                {
                    _EnabledArray[index] = false;
                }
            }
        }

        /// <summary>
        /// Writes the letters of all disabled IDs in enum order; for example, only LongBackForExit
        /// used gives "b".
        /// </summary>
        void Save()
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < _EnabledArray.Length; i++)
            {
                if (!_EnabledArray[i])
                {
                    builder.Append((char)('a' + i));
                }
            }

            UIOptions.Ini.WriteString("Tooltips", "Disabled", builder.ToString());
        }
        /// <summary>
        /// WritePermission has no text key and yields null, so Show displays nothing for it.
        /// </summary>
        string GetString(EID id)
        {
            string s = "";
            switch (id)
            {
                case EID.Playback:
                    s = "Playback_Tooltip";
                    break;
                case EID.LongBackForExit:
                    s = "AppExit_Tooltip";
                    break;

                case EID.AskNumberUsing:
                    s = "Playback_AskSearchByNumber";
                    break;
            }
            if (string.IsNullOrEmpty(s))
                return null;
            return Loc.GetString(s);
        }

        void Show(EID id, CpcApi.SimpleHandler onOk)
        {
            // A customization flag suppresses all tooltip boxes.
            if (Manager.Current.IsHide(BaseCustom.EHideFlags.TooltipsMessageBoxs))
                return;

            //для windows делаем исключения
            if (GlobalUI.CpcPlatform == ECpcPlatform.Window)
            {
                if (id == EID.Playback)
                    return;

                if (id == EID.LongBackForExit)
                    return;
            }
            
            
            string s = GetString(id);
            if (string.IsNullOrEmpty(s))
                return;

            string engineName = Manager.Current.GetEngineName();
            // Replaces the built-in engine name in the text with the customization's engine name
            // when one is set.
            if (!string.IsNullOrEmpty(engineName))
                s = s.Replace("MeldaTra Engine", engineName);

            // With a callback the text appears as a confirmation dialog that calls onOk; without
            // one it appears as a plain tooltip.
            if (onOk != null)
                CpcApi.UICOwner.MessageBox_Dlg(Loc.GetString("Caption_Confirmation"), s, onOk);
            else
                CpcApi.UICOwner.MessageBox_Tooltip(s);
        }
    }
}
