/*
 * Defines the action that steps the current channel to its next letterbox mode. Execute reads the
 * stored mode from the channel list and picks the next one. SetLetterBox applies that mode to the
 * video window and saves it on the channel, and an OSD message then names the new mode. Because
 * SetLetterBox is public static, other code can set a mode directly without cycling.
 */
using CPC.Engines;
using CPC.Helpers;

namespace CPC.Actions
{
    public class SwitchLetterBox : BaseAction
    {
        public SwitchLetterBox()
        {
            _BindKey_User = MyKeycode.B;
        }
        public override string GetCaption()
        {
            return Loc.GetString("LetterBox");
        }
        public override EAction GetID()
        {
            return EAction.SwitchLetterBox;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.Video;
        }
        public override string GetECommandString()
        {
            return "LetterBox";
        }
        public override void Execute(string prm)
        {
            BaseTypes.Channel ch = Main.GetCurrentChannel();
            if (ch == null)
                return;
            // The current mode is read from the channel list's entry, found by ID, and not from
            // the playing channel object. If the list no longer holds the channel, nothing
            // changes.
            ch = ChList.ChannelList._m.FindChannel(ch.m_ID);
            if (ch == null)
                return;

            BaseTypes.ELetterBox eLB = LetterBoxFunctions.GetNext(ch.m_LetterBox);
            SetLetterBox(eLB);

            OSD.BaseOSDManager._mBase.ShowMsgInfoTextIfPossible(Loc.GetString("LetterBox") + " - " + LetterBoxFunctions.GetLetterBoxCaption(eLB));
        }
        /// <summary>
        /// Applies the mode to the video window when one exists, then stores it on the channel list
        /// entry and tries a quick save. It returns true in every case, even when no window or
        /// channel was found.
        /// </summary>
        public static bool SetLetterBox(BaseTypes.ELetterBox lb)
        {
            Log.WriteLine("LetterBox " + lb.ToString());
            if (Main.g_IVideoWindow != null)
            {
                Main.g_IVideoWindow.IVideoWindow_LetterBox(lb);
            }

            BaseTypes.Channel ch = Main.GetCurrentChannel();
            if (ch != null)
            {
                var chS = ChList.ChannelList._m.FindChannel(ch.m_ID);
                if (chS != null)
                {
                    chS.m_LetterBox = lb;
                    ChList.ChannelList._m.TryQuickChannelSave(chS, chS.m_ID);
                }
            }

            return true;
        }
    }
}
