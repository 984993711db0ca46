/*
 * Debug page that shows the media codecs reported by the adc engines as one read-only text label,
 * with no dialog buttons. The text is built once in the constructor, so it lists the codecs as
 * they were when the page opened.
 */
using System.Text;


using UIC.UIElemetModels.Folder;
using UIC.UIElemetModels;
using CPC.UI;
using CPC;
using UIC.LeftMenuPages;
using static UIC.UicApi;
using CPC.Engines;

namespace UIC.OptionsPages
{
    public class DebugMediaCodecsOptions : LeftMenuPageModelContext
    {
        #region --  Factory  --

        public DebugMediaCodecsOptions( object parentView,  MyBundle state, UIElemetModelsViewCreator cr )
            : base(state, cr)
        {
            
            StringBuilder sb = new StringBuilder();

            // Both calls append into the same builder, audio first, and the blank line between
            // them separates the audio section from the video section.
            Owner.GetAdcEngines().GetCodecsText("Audio:", sb,  true);
            sb.AppendLine();

            Owner.GetAdcEngines().GetCodecsText("Video:", sb, false);

            LabelModel modButton = new LabelModel(this,
                Creater.RootGroup,
                sb.ToString(), false,false,false
             );
        }
        #endregion

        #region -- Overrides  --
        public override string GetCaption()
        {
            return Loc.GetString("Media Codec list");
        }

        public override bool IsNeedButtons()
        {
            return false;
        }
        #endregion
    }

}
