/*
 * Checkbox model bound to EnginesSettings.VideoRenderer32bppMode. The box starts from the setting,
 * and OnOK writes the box state back into it. Its localized tooltip key says the setting only
 * concerns the FFmpeg and MediaCodec modes.
 */
using CPC;
using System.Text;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.CheckBox
{
    class VideoRendererX32 : BaseModel
    {
        public VideoRendererX32(LeftMenuPageModelContext context)
            :base(context)
        {
        }

        public override void OnOK()
        {
            CPC.Engines.EnginesSettings.VideoRenderer32bppMode = this.GetValueFromUI();
        }

        protected override bool GetValue()
        {
            return CPC.Engines.EnginesSettings.VideoRenderer32bppMode;
        }

        protected override string GetValueName()
        {
            return "Options_VideoRendererX32";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("32 BPP Video renderer");
        }

        protected override string GetToolTip()
        {
            return Loc.GetString("Only for FFmpeg and MediaCodec modes");
        }
    }
}
