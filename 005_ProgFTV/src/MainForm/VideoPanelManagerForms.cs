/*
 * Switches the page shown over the playback panel when the video panel mode changes.
 * CreateAndSetPanel tears the old page down, with its before and after hooks around the removal of
 * its view. It then makes the page for the new mode and adds that page's view to the grid.
 */
using CPC.UI;
using UIC.UIManager;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The video panel: the page of the video mode (teletext, scheduler, relations, guide) over
    /// the playback panel in the same grid; in the video modes a page without a view of its own.
    /// </summary>
    public class VideoPanelManagerForms : VideoPanelManager
    {
        readonly Grid _Place;
        /// <summary>
        /// Null while the current mode has a panel without a view, or no panel at all.
        /// </summary>
        View _PageView = null;

        public VideoPanelManagerForms(Grid place)
        {
            _Place = place;
        }

        protected override void CreateAndSetPanel(EVideoPanelMode mode, MenuPanelInitParams imps)
        {
            // The old panel gets OnBeforeDestoryView while its view is still in the grid, and
            // OnAfterDestoryView once the view is gone.
            if (_VideoPanel != null)
                _VideoPanel.OnBeforeDestoryView();
            if (_PageView != null)
                _Place.Children.Remove(_PageView);
            if (_VideoPanel != null)
                _VideoPanel.OnAfterDestoryView();
            // Both fields are cleared before the switch, so a mode not listed leaves no panel at
            // all.
            _VideoPanel = null;
            _PageView = null;

            switch (mode)
            {
                case EVideoPanelMode.Teletext:
                    {
                        TeletextVideoPanelForms page = new TeletextVideoPanelForms();
                        _VideoPanel = page;
                        _PageView = page.Root;
                    }
                    break;
                case EVideoPanelMode.Scheduler:
                    {
                        SchedulerVideoPanelForms page = new SchedulerVideoPanelForms();
                        _VideoPanel = page;
                        _PageView = page.Root;
                    }
                    break;
                case EVideoPanelMode.ChannelsRelations:
                    {
                        // Only the relations page gets the init parameters.
                        RelationsVideoPanelForms page = new RelationsVideoPanelForms(imps);
                        _VideoPanel = page;
                        _PageView = page.Root;
                    }
                    break;
                case EVideoPanelMode.EPG_GridNormal:
                case EVideoPanelMode.EPG_GridTV:
                case EVideoPanelMode.EPG_List:
                case EVideoPanelMode.EPG_ListRight:
                case EVideoPanelMode.EPG2:
                case EVideoPanelMode.EpgNow:
                    {
                        GuideVideoPanelForms page = new GuideVideoPanelForms();
                        _VideoPanel = page;
                        _PageView = page.Root;
                    }
                    break;
                case EVideoPanelMode.Video2:
                case EVideoPanelMode.RadioOnRight:
                case EVideoPanelMode.RadioOnTop2:
                    // This panel has no view, so nothing is added to the grid.
                    _VideoPanel = new PlainVideoPanelForms();
                    break;
            }

            // Added last, the page draws above the grid's earlier children, such as the playback
            // panel.
            if (_PageView != null)
                _Place.Children.Add(_PageView);
        }
    }
}
