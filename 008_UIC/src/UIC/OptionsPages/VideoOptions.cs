/*
 * Builds the video options page. Renderer and deinterlace controls are added only when
 * GlobalUI.IsFFMpegPossible; letterbox, pixel ratio and overscan are added in every case. Each
 * control is created against this page in the order written, with dividers around the FFmpeg
 * group, and the fields only keep references to them.
 */
using System.Text;
using UIC.UIElemetModels;
using UIC.UIElemetModels.CheckBox;
using UIC.UIElemetModels.ComboBox;
using UIC.LeftMenuPages;
using CPC;
using CPC.Customization;

namespace UIC.OptionsPages
{
	public class VideoOptions : LeftMenuPageModelContext
	{
		public VideoOptions(object parentView, MyBundle state, UIElemetModelsViewCreator cr) : base(state, cr)
		{
			if (GlobalUI.IsFFMpegPossible)
			{
				_OpenGL = new OpenGLRenderer(this);
				Creater.CreateDivLiveView(Creater.RootGroup);
				_VideoRendererX32 = new VideoRendererX32(this);
				_DeinterlaceOfH264 = new DeinterlaceOfH264(this);
				_DeinterlaceOfMpeg2 = new DeinterlaceOfMpeg2(this);
				Creater.CreateDivLiveView(Creater.RootGroup);
			}
			_LetterBoxComboxPanel=new LetterBox(this);
			_PixelRatioPanel = new PixelRatio(this);
			_OverscanPanel = new Overscan(this);
		}


		public override string GetCaption()
		{
			return Loc.GetString("Options_Video");
		}


		/// <summary>
		/// These stay null when FFmpeg is not possible.
		/// </summary>
		OpenGLRenderer _OpenGL;
		VideoRendererX32 _VideoRendererX32;

		DeinterlaceOfMpeg2 _DeinterlaceOfMpeg2;
		DeinterlaceOfH264 _DeinterlaceOfH264;

		LetterBox _LetterBoxComboxPanel;
		PixelRatio _PixelRatioPanel;
		Overscan _OverscanPanel;
	}


}
