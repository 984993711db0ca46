/*
 * Converts DVB tuning enums to and from text and holds the channel-tree view settings. The From
 * methods match exact strings and fall back to a default such as NotDefined or FEC_AUTO for
 * anything unknown. The As methods map each listed value to a string and give empty or null for
 * the rest. TreeParams is a plain settings holder with a copy constructor.
 */
using System;
using BaseTypes.ChannelsTreeFormat;
using BaseEngine;


namespace BaseTypes
{
    public class Values
    {
        /// <summary>
        /// Both None and 0 count as not 3D, which matters only if None is not 0. Every other value,
        /// including undefined numbers cast to the enum, counts as 3D.
        /// </summary>
        public static bool Is3D(E3DFormat f)
        {
            return f != BaseTypes.E3DFormat.None && f != 0;
        }

        #region RollOff
        /// <summary>
        /// Unlisted values return string.Empty, and each listed value parses back through
        /// RollOffFromString.
        /// </summary>
        public static string RollOffAsString(ERollOffValues roff)
        {
            string ret = string.Empty;
            switch (roff)
            {
                case ERollOffValues.NotDefined: ret = "Not defined"; break;
                case ERollOffValues.r20: ret = ".20"; break;
                case ERollOffValues.r25: ret = ".25"; break;
                case ERollOffValues.r35: ret = ".35"; break;
            }
            return ret;
        }



        /// <summary>
        /// The match is exact and case-sensitive. Null, other spellings and "Not defined" all give
        /// NotDefined.
        /// </summary>
        public static ERollOffValues RollOffFromString(string rolloff)
        {
            if (rolloff == "Not defined") return ERollOffValues.NotDefined;
            if (rolloff == ".20") return ERollOffValues.r20;
            if (rolloff == ".25") return ERollOffValues.r25;
            if (rolloff == ".35") return ERollOffValues.r35;

            return ERollOffValues.NotDefined;
        }

        #endregion

        #region Fec
        /// <summary>
        /// Unlike the other As methods, an unlisted value returns null rather than an empty string,
        /// so callers that append or compare the result should allow for null.
        /// </summary>
        public static string FecAsString(EFecValues fec)
        {
            string ret = null;

            switch (fec)
            {
                case EFecValues.FEC_AUTO: ret = "auto"; break;
                case EFecValues.FEC_1_2: ret = "1/2"; break;
                case EFecValues.FEC_2_3: ret = "2/3"; break;
                case EFecValues.FEC_3_4: ret = "3/4"; break;
                case EFecValues.FEC_3_5: ret = "3/5"; break;
                case EFecValues.FEC_4_5: ret = "4/5"; break;
                case EFecValues.FEC_5_6: ret = "5/6"; break;
                case EFecValues.FEC_5_11: ret = "5/11"; break;
                case EFecValues.FEC_7_8: ret = "7/8"; break;
                case EFecValues.FEC_8_9: ret = "8/9"; break;
                case EFecValues.FEC_9_10: ret = "9/10"; break;
                case EFecValues.FEC_1_4: ret = "1/4"; break;
                case EFecValues.FEC_1_3: ret = "1/3"; break;
                case EFecValues.FEC_2_5: ret = "2/5"; break;
            }

            return ret;
        }

        /// <summary>
        /// Three rates also accept a form without the slash, so "14" gives FEC_1_4. "auto", null
        /// and any unknown text fall through to FEC_AUTO.
        /// </summary>
        public static EFecValues FecFromString(string fec)
        {
            if (fec == "1/2") return EFecValues.FEC_1_2;
            if (fec == "2/3") return EFecValues.FEC_2_3;
            if (fec == "3/4") return EFecValues.FEC_3_4;
            if (fec == "3/5") return EFecValues.FEC_3_5;
            if (fec == "4/5") return EFecValues.FEC_4_5;
            if (fec == "5/6") return EFecValues.FEC_5_6;
            if (fec == "5/11") return EFecValues.FEC_5_11;
            if (fec == "7/8") return EFecValues.FEC_7_8;
            if (fec == "8/9") return EFecValues.FEC_8_9;
            if (fec == "9/10") return EFecValues.FEC_9_10;
            if (fec == "1/4" || fec == "14") return EFecValues.FEC_1_4;
            if (fec == "1/3" || fec == "13") return EFecValues.FEC_1_3;
            if (fec == "2/5" || fec == "25") return EFecValues.FEC_2_5;

            return EFecValues.FEC_AUTO;
        }
        #endregion

        /// <summary>
        /// The match is exact and case-sensitive, so "on" in lower case gives NotDefined, and so
        /// does null.
        /// </summary>
        public static EPilotValues PilotFromString(string pilot)
        {
            if (pilot == "Not defined") return EPilotValues.NotDefined;
            if (pilot == "Off") return EPilotValues.Off;
            if (pilot == "On") return EPilotValues.On;

            return EPilotValues.NotDefined;
        }

        /// <summary>
        /// Unlisted values give string.Empty, and Off and On parse back through PilotFromString.
        /// </summary>
        public static string PilotAsString(EPilotValues pilot)
        {
            string ret = string.Empty;
            switch (pilot)
            {
                case BaseTypes.EPilotValues.NotDefined: ret = "Not definded"; break;
                case BaseTypes.EPilotValues.Off: ret = "Off"; break;
                case BaseTypes.EPilotValues.On: ret = "On"; break;
            }
            return ret;
        }


        /// <summary>
        /// Only the two APSK and the two NBC modulations count as DVB-S2, so plain QPSK gives
        /// false.
        /// </summary>
        public static bool IsDvbS2(EModulationValues m)
        {
            return m == EModulationValues.m16APSK || m == EModulationValues.m32APSK ||
                m == EModulationValues.mNBC_8PSK || m == EModulationValues.mNBC_QPSK;
        }




        /// <summary>
        /// The text is upper-cased and trimmed before matching, so " 16-qam " gives m16QAM. A null
        /// string throws NullReferenceException on ToUpper.
        /// </summary>
        public static BaseTypes.EModulationValues ModulationFromString(string m)
        {
            m = m.ToUpper().Trim();
            if (m == "16-QAM") return EModulationValues.m16QAM;
            if (m == "32-QAM") return EModulationValues.m32QAM;
            if (m == "64-QAM") return EModulationValues.m64QAM;
            if (m == "128-QAM") return EModulationValues.m128QAM;
            if (m == "256-QAM") return EModulationValues.m256QAM;
            if (m == "M-AUTO") return EModulationValues.NotDefined;
            if (m == "QPSK") return EModulationValues.mQPSK;

            if (m == "BPSK") return EModulationValues.mBPSK;
            if (m == "OQPSK") return EModulationValues.mOQPSK;
            if (m == "8VSB") return EModulationValues.m8VSB;
            if (m == "16VSB") return EModulationValues.m16VSB;
            if (m == "16APSK") return EModulationValues.m16APSK;
            if (m == "32APSK") return EModulationValues.m32APSK;
            if (m == "NBC_QPSK") return EModulationValues.mNBC_QPSK;
            if (m == "NBC_8PSK") return EModulationValues.mNBC_8PSK;

            return EModulationValues.NotDefined;
        }

        /// <summary>
        /// With ui false, every listed string parses back through ModulationFromString, which trims
        /// the leading space of the short QAM names. The ui flag changes only three cases, and its
        /// NBC forms such as "NBC-QPSK" are not matched there and parse as NotDefined. Unlisted
        /// values give string.Empty.
        /// </summary>
        public static string ModulationAsString(BaseTypes.EModulationValues qam, bool ui)
        {
            string ret = string.Empty;
            switch (qam)
            {
                case BaseTypes.EModulationValues.NotDefined: ret = ui ? "Auto" : "M-AUTO"; break;
                case BaseTypes.EModulationValues.m16QAM: ret = " 16-QAM"; break;
                case BaseTypes.EModulationValues.m32QAM: ret = " 32-QAM"; break;
                case BaseTypes.EModulationValues.m64QAM: ret = " 64-QAM"; break;
                case BaseTypes.EModulationValues.m128QAM: ret = "128-QAM"; break;
                case BaseTypes.EModulationValues.m256QAM: ret = "256-QAM"; break;
                case BaseTypes.EModulationValues.mQPSK: ret = "QPSK"; break;
                case BaseTypes.EModulationValues.mBPSK: ret = "BPSK"; break;
                case BaseTypes.EModulationValues.mOQPSK: ret = "OQPSK"; break;
                case BaseTypes.EModulationValues.m8VSB: ret = "8VSB"; break;
                case BaseTypes.EModulationValues.m16VSB: ret = "16VSB"; break;
                case BaseTypes.EModulationValues.m16APSK: ret = "16APSK"; break;
                case BaseTypes.EModulationValues.m32APSK: ret = "32APSK"; break;
                case BaseTypes.EModulationValues.mNBC_QPSK: ret = ui ? "NBC-QPSK" : "NBC_QPSK"; break;
                case BaseTypes.EModulationValues.mNBC_8PSK: ret = ui ? "NBC-8PSK" : "NBC_8PSK"; break;
            }
            return ret;
        }
    }
}


#region ChannelsTreeFormat

namespace BaseTypes.ChannelsTreeFormat
{
    /// <summary>
    /// Settings for one channel tree view: source file, caption, grouping and sorting, numbering
    /// mode, style, which service kinds to show, a bitrate range and a list of short provider ids.
    /// </summary>
    public class TreeParams
    {
        public string m_FileName;
        public string m_Caption;
        public EGroupType m_GroupType;
        public ESortType m_SortType;
        public bool m_bIsPossibleChannelsInRootInGroupMode;

        public EChannelNumberMode m_ChannelNumberMode;
        public bool m_bLocalNumber;
        public bool m_bCompactStyle;

        public bool m_bTV;
        public bool m_bRadio;
        public bool m_bOther;
        public int m_MaxBitrate;
        public int m_MinBitrate;
        public ShortProviderID[] m_ShortProviderIDs;

        /// <summary>
        /// Copy constructor; m_ShortProviderIDs shares the same array, and the bitrate limits are
        /// copied as they are.
        /// </summary>
        public TreeParams(TreeParams tree)
        {
            // A null argument throws NullReferenceException on the first read. All fourteen fields
            // are copied here, so any field added to the class needs its own line here too.
            m_FileName = tree.m_FileName;
            m_Caption = tree.m_Caption;
            m_GroupType = tree.m_GroupType;
            m_SortType = tree.m_SortType;
            m_bIsPossibleChannelsInRootInGroupMode = tree.m_bIsPossibleChannelsInRootInGroupMode;
            m_ChannelNumberMode = tree.m_ChannelNumberMode;
            m_bLocalNumber = tree.m_bLocalNumber;
            m_bTV = tree.m_bTV;
            m_bRadio = tree.m_bRadio;
            m_bOther = tree.m_bOther;
            m_bCompactStyle = tree.m_bCompactStyle;
            m_ShortProviderIDs = tree.m_ShortProviderIDs;
            m_MaxBitrate = tree.m_MaxBitrate;
            m_MinBitrate = tree.m_MinBitrate;

        }

        /// <summary>
        /// Leaves every field at its default: null strings and array, false flags, and 0 for
        /// numbers and enums, so the bitrate range is 0 to 0 until a caller sets it.
        /// </summary>
        public TreeParams()
        {

        }
    }
}
#endregion
