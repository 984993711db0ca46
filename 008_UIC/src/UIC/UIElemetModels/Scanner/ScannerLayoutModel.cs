/*
 * Wraps the scanner layout view: it exposes the left and right panel groups, so other models can
 * be created inside them, and sets the left panel's visibility.
 */
using CPC;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.Scanner
{
    public class ScannerLayoutModel : UIElemetBaseModel
    {
        /// <summary>
        /// Internal, so code in the same assembly can reach the view directly.
        /// </summary>
        internal IScannerLayoutView _View;
        public ScannerLayoutModel(LeftMenuPageModelContext context)
            : base(context)
        {
            _View = context.Creater.CreateScannerLayoutView(this);
        }

        public IGroup GetLeftPanelGroup()
        {
            return _View.IScannerLayoutView_GetLeftPanelGroup();
        }
        public IGroup GetRightPanelGroup()
        {
            return _View.IScannerLayoutView_GetRightPanelGroup();
        }
        public void SetLeftVisible(bool v)
        {
            _View.IScannerLayoutView_SetLeftVisible(v);
        }
    }
}
