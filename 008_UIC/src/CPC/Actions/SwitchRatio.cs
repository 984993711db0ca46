/*
 * Defines the action that cycles the current channel's aspect ratio. Execute reads the stored
 * ratio from the channel list entry, picks the next one with RatioFunctions.GetNextRatio, and
 * applies it through SetRatio. It then shows the new ratio on the OSD. SetRatio pushes the ratio
 * to the video window and saves it on the channel. GetRationCaption turns a ratio into display
 * text.
 */
using CPC.Engines;
using ProgDvbCommon;

namespace CPC.Actions
{
    public class SwitchRatio : BaseAction
    {
        public SwitchRatio()
        {
            _BindKey_User = MyKeycode.V;
            _RcKey = "Ratio";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_SwitchRatio");
        }
        public override EAction GetID()
        {
            return EAction.SwitchRatio;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.Video;
        }
        public override string GetECommandString()
        {
            return "Ratio";
        }
        public override void Execute(string prm)
        {
            BaseTypes.Channel ch = Main.GetCurrentChannel();
            if (ch == null)
                return;

            // The channel list entry with the same ID supplies the stored ratio. If the list lacks
            // the channel, the action stops before changing anything.
            ch = ChList.ChannelList._m.FindChannel(ch.m_ID);
            if (ch == null)
                return;

            BaseTypes.Ratio r = RatioFunctions.GetNextRatio(ch.m_Ratio);
            SetRatio(r);

            string sr = GetRationCaption(r, false);

            // When the new ratio equals the Unknow value, the ratio the graph detected is appended
            // in square brackets, but only if the graph's ratio is known as well.
            if (r.Value == BaseTypes.Ratio.Unknow().Value)
            {
                BaseTypes.Ratio rr = Main.CurrentGraph_GetAutoRatio();
                if (rr.Value != BaseTypes.Ratio.Unknow().Value)
                    sr += string.Format(" [{0}]", GetRationCaption(rr, false));
            }

            OSD.BaseOSDManager._mBase.ShowMsgInfoTextIfPossible(Loc.GetString("Ratio") + " - " + sr);
        }
        /// <summary>
        /// Maps the "free" and "unknow" strings from Ratio2Sting to their localized captions and
        /// passes any other string through unchanged. With div set to true, the result is prefixed
        /// with " - ".
        /// </summary>
        private string GetRationCaption(BaseTypes.Ratio r, bool div)
        {
            string s = RatioFunctions.Ratio2Sting(r);
            if (s == "free")
                s = Loc.GetString("Ratio_Free");
            if (s == "unknow")
                s = Loc.GetString("Ratio_Auto");

            return div ? " - " + s : s;
        }

        /// <summary>
        /// Follows the same pattern as SwitchLetterBox.SetLetterBox: it applies the ratio to the
        /// video window if one exists, stores it on the channel list entry found by ID, and returns
        /// true regardless.
        /// </summary>
        public static bool SetRatio(BaseTypes.Ratio ratio)
        {
            Log.WriteLine("ratio " + ratio.ToString());
            if (Main.g_IVideoWindow != null)
            {
                Main.g_IVideoWindow.IVideoWindow_SetRatioManual(ratio);
            }

            BaseTypes.Channel ch = Main.GetCurrentChannel();
            if (ch != null)
            {
                var chS = ChList.ChannelList._m.FindChannel(ch.m_ID);
                if (chS != null)
                {
                    chS.m_Ratio = ratio;
                    ChList.ChannelList._m.TryQuickChannelSave(chS, chS.m_ID);
                }
            }

            return true;
        }
    }
}
