/*
 * Defines the EPG guide action, which works as a toggle. From an EPG panel it returns to the
 * channel. Otherwise it opens the channel-list EPG in the left panel, with a video panel chosen
 * from the current mode. IsGoodKeyCode limits the key to Video2, the two radio layouts and EPG
 * panels.
 */
using CPC.Customization;
using CPC.Engines;

namespace CPC.Actions
{
    /// <summary>
    /// Показать окно EPG Guide
    /// </summary>
    class SwitchToGuide : BaseAction
    {
        public SwitchToGuide()
        {
            // On Android the guide key comes from the current manager's default. The int casts let
            // both branches of the conditional share one type before the result is cast back.
            _BindKey_User = (MyKeycode)(GlobalUI.CpcPlatform == ECpcPlatform.Android ?
                (int)Manager.Current.GetDefault_GuideKey() :
                (int)MyKeycode.G
                );
            bGoodForNotPlayback = true;
            _RcKey = "EPG";
        }
        public override string GetCaption()
        {
            return Loc.GetString("Action_Guide");
        }
        public override EAction GetID()
        {
            return EAction.Guide;
        }
        public override ProgDvbCommon.Actions.EActionType GetActionType()
        {
            return ProgDvbCommon.Actions.EActionType.System;
        }
        public override string GetECommandString()
        {
            return "EPG";
        }
        public override bool IsGoodKeyCode(MyKeycode key)
        {
            if (!base.IsGoodKeyCode(key))
                return false;

            UI.EVideoPanelMode vm = CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_VideoPanel_GetMode();
            switch (vm)
            {
                case UI.EVideoPanelMode.Video2:
                case UI.EVideoPanelMode.RadioOnRight:
                case UI.EVideoPanelMode.RadioOnTop2:
                    return true;
            }

            // Besides the three listed modes, any mode that VideoPanelMode.IsEpgPanel recognises
            // also accepts the key, so that the same key can close the guide.
            return UI.VideoPanelMode.IsEpgPanel(vm);
        }
        public override void Execute(string prm)
        {
            UI.EVideoPanelMode vm = CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_VideoPanel_GetMode();
            if (UI.VideoPanelMode.IsEpgPanel(vm))
            {
                LastChannel.BackToChannelClick();
                return;
            }

            // bInRight is false for Video2, RadioOnRight and RadioOnTop2, and those modes switch
            // the video panel to EPG2. Every other mode takes its panel mode from
            // EpgGridSettings.EpgMode.
            bool bInRight = ((vm == UI.EVideoPanelMode.Video2) || (vm == UI.EVideoPanelMode.RadioOnRight) || (vm == UI.EVideoPanelMode.RadioOnTop2)) ? false : true;

            CpcApi.UICOwner.GetMainActivityApi().IUIMainApi_SwitchMode(
                 UI.ELeftPanelMode.ChannelList_EPG,
                 bInRight ? UI.EpgGridSettings.EpgMode : UI.EVideoPanelMode.EPG2,
                 null
                );
        }
    }
}
