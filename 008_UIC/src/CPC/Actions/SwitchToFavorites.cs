/*
 * Defines the action that selects the first favorites list and then shows the TV channel list.
 * DoSeelectList is static, so the same switch can be triggered from outside this action.
 */
namespace CPC.Actions
{
    public class SwitchToFavorites : BaseAction
    {
        public SwitchToFavorites()
        {
            bGoodForNotPlayback = true;
            _BindKey_User = MyKeycode.Unknown;
        }
        public override string GetCaption()
        {
            return Loc.GetString("ChannelListCaption_Favorites");
        }
        public override EAction GetID()
        {
            return EAction.ToFavoritesChannelList;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.System;
        }
        public override string GetECommandString()
        {
            return "SwitchToFavorites";
        }

        public override void Execute(string prm)
        {
            DoSeelectList();
        }

        public static void DoSeelectList()
        {
            // SelectList receives the file name for favorites index 0. On success the channel list
            // panel is shown. On failure the only feedback is an error beep.
            if (ChList.ChannelList._m.SelectList(ChList.FavoritesTreeView.GetFileName(0),
                false
                ))
            {
                UI.MenuPanels.MenuPanelFunctions.ShowTvChannelList();
            }
            else
            {
                CpcApi.Owner.Beep_Error();
            }
        }
    }
}
