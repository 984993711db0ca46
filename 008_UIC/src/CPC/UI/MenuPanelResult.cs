using System;

namespace CPC.UI
{
    /// <summary>
    /// Typed result from a menu panel picker; the getter must match the type given to the
    /// constructor or the cast throws.
    /// </summary>
    public class MenuPanelResult
    {
        public enum EType
        {
            Codepage,
            ServerSource,
            TimeZone,
            Bitrate,
            LnbType,
            Satellite,
        }

        public EType Type;

        object ValueO;

        /// <summary>
        /// Reading as a different type than stored throws InvalidCastException; AsString on a null
        /// value returns null.
        /// </summary>
        public string AsString { get { return (string)ValueO; } set { ValueO = value; } }

        public int AsInt { get { return (int)ValueO; } set { ValueO = value; } }

        public TimeSpan AsTimeSpan { get { return (TimeSpan)ValueO; } set { ValueO = value; } }

        public object Tag;

        public object PrevStateBundle; // если просто выбрали в MenuPanel из спинера, то уже ничего не делается, но если
        // не Ok и не Cancel то хотим запомнить 

        public MenuPanelResult(EType t, int v)
        {
            Type = t;
            ValueO = v;
        }

        public MenuPanelResult(EType t, TimeSpan v)
        {
            Type = t;
            ValueO = v;
        }

        public MenuPanelResult(EType t, string v)
        {
            Type = t;
            ValueO = v;
        }
    }
}
