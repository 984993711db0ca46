using ProgFTV.UIElements;
using ProgFTV.UIElements.Teletext;
using UIC.LeftMenuPages;
using UIC.UIElemetModels;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The teletext page: the program's teletext panel drawing into the shell's teletext renderer,
    /// which the renderer model makes through the shell's view creator.
    /// </summary>
    public class TeletextVideoPanelForms : UIC.Teletext.TeletextVideoPanel
    {
        public readonly StackLayout Root = new StackLayout() { AutomationId = "teletext" };
        TeletextRenderView2 _RenderView = null;

        protected override UIC.Teletext.ITeletextRenderView GetTeletextRenderView()
        {
            RenderViewCreator creator = new RenderViewCreator(Root);
            new TeletextRenderModel(new LeftMenuPageModelContext(null, creator), creator.RootGroup, CPC.Engines.Main.Engine?.Engine_GetTeletextAPI());
            _RenderView = creator.RenderView;
            _RenderView.AfterCreate();
            return _RenderView;
        }

        public override void OnBeforeDestoryView()
        {
            base.OnBeforeDestoryView();
            if (_RenderView != null)
                _RenderView.OnDestory();
        }

        /// <summary>
        /// The shell's view creator, keeping the teletext renderer view it makes for the model
        /// (the model keeps its view to itself).
        /// </summary>
        class RenderViewCreator : UIElemetModelsViewCreatorForms
        {
            public TeletextRenderView2 RenderView;

            public RenderViewCreator(StackLayout page) : base(page, null)
            {
            }

            public override ITeletextRenderView CreateTeletextRendererView(IGroup group, TeletextRenderModel model)
            {
                RenderView = (TeletextRenderView2)base.CreateTeletextRendererView(group, model);
                return RenderView;
            }
        }
    }
}
