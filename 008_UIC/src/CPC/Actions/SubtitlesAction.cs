/*
 * Defines the subtitles action, which opens the channel subtitles menu in the left panel and
 * leaves the video panel mode unchanged.
 */
using CPC.Engines;

namespace CPC.Actions
{
    class SubtitlesAction : BaseAction
    {
        public SubtitlesAction()
        {
            // The RC key name is taken from the enum member's name, so renaming EAction.Subtitles
            // also changes this remote-control key string.
            _RcKey = EAction.Subtitles.ToString();
        }
        public override string GetCaption()
        {
            return Loc.GetString("Subtitles");
        }
        public override EAction GetID()
        {
            return EAction.Subtitles;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.Channel;
        }
        public override string GetECommandString()
        {
            return "Subtitle";
        }
        public override void Execute(string prm)
        {
            // Two guards must both pass: the engine must report subtitles as possible, and the
            // video panel must be in Video2 mode. Otherwise the action silently does nothing.
            if (!Main.Engine_IsSubtitlesPossible())
                return;

            UI.EVideoPanelMode vm = CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_VideoPanel_GetMode();
            if (vm != UI.EVideoPanelMode.Video2)
                return;

            CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(
                 UI.ELeftPanelMode.Menu, 
                 UI.EVideoPanelMode.NoChange, 
                 new UI.MenuPanelInitParams(UI.EMenuMode.ChannelSubtitles)
                );
        }
    }
}
