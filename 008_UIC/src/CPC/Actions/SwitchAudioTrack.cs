/*
 * Audio and subtitle track selection. The action only opens the audio streams menu. The static
 * setters apply a chosen item to the current graph and store it as the current stream, tagged with
 * the playing channel.
 */
using System.Text;

using CPC.Engines;
using CPC.UI;
using CPC.Actions;
using ProgDvbCommon.Actions;

namespace CPC.Actions
{
    public class SwitchAudioTrack : BaseAction
    {
        public SwitchAudioTrack()
        {
			_BindKey_User = Customization.GlobalUI.CpcPlatform == Customization.ECpcPlatform.Android ? MyKeycode.MediaAudioTrack : MyKeycode.A;
			_RcKey = "ChangeAudio";			
        }
        public override string GetCaption() { return Loc.GetString("Action_SwitchAudioTrack"); }

        public override EAction GetID() { return EAction.SwitchAudioTrack; }

        public override EActionType GetActionType()
        {
            return EActionType.AudioOptions;
        }
		public override string GetECommandString()
        {
            return "ChangeAudio";
        }

        public override void Execute(string prm)
        {
			// Does nothing unless the engine allows audio switching and the video panel is in
			// Video2 mode. The menu opens without changing the video panel.
			if (!Engines.Main.Engine_IsAudioSwitchPossible()) return;
            IUIMainApi mf = CpcApi.UICOwner.GetMainActivityApi();
            EVideoPanelMode curVP = mf.IUIMainApi_VideoPanel_GetMode();
            if (curVP == EVideoPanelMode.Video2)
            {
                mf.IUIMainApi_SwitchMode(ELeftPanelMode.Menu, EVideoPanelMode.NoChange, new MenuPanelInitParams(EMenuMode.AudioStreams));
            }                 
        }
        public static void SetAudioTrack(ProgDvbCommon.AudioTypes.Item item)
        {
			if (!Engines.Main.Engine_IsAudioSwitchPossible()) return;			
            BaseXtvGraph g = Engines.Main.GetCurrentGraph();
            if (g != null)
            {
                g.XtvGraph_SetAudioTrack(item);
            }
            // The item is tagged with the playing channel and stored even when there is no graph.
            item.Channel = Engines.Main.GetCurrentChannel();
            ProgDvbCommon.AudioTypes.SetCurrentStream(item);
        }
		public static void SetSubtitlesTrack(ProgDvbCommon.AudioTypes.Item item)
        {
			// A null item turns subtitles off. The flag is set before the possibility check, so it
			// is stored even when subtitles are not possible. Only a non-null item is stored as
			// the current stream.
			EnginesSettings.bEnableSubtitles = item != null;
			if (!Engines.Main.Engine_IsSubtitlesPossible()) return;		
            BaseXtvGraph g = Engines.Main.GetCurrentGraph();
            if (g != null)
            {
                g.XtvGraph_SetSubtitlesTrack(item);
            }
			if (item != null) {
				item.Channel = Engines.Main.GetCurrentChannel();
				ProgDvbCommon.AudioTypes.SetCurrentStream(item);
			}
        }
    }
}
