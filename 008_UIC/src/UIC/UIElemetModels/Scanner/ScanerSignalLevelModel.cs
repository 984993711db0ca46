/*
 * Model for a signal-level line in the scanner: the caption is given at creation, and text,
 * visibility and a numeric level are forwarded to the view.
 */
using CPC;
using System;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.Scanner
{
    public class ScanerSignalLevelModel : UIElemetBaseModel
    {
        IScanerSignalLevelView _View;
        public ScanerSignalLevelModel(LeftMenuPageModelContext context, IGroup group, String caption)
            : base(context)
        {
            _View = context.Creater.CreateScanerSignalLevelView(this, group, caption);
        }

        public void SetValueText(String s)
        {
            _View.SetValueText(s);
        }
        public void SetVisible(bool v)
        {
            _View.SetVisible(v);
        }
        public void SetValue(int value, int lockedOrMinus, bool visble)
        {
            // value, lockedOrMinus and visble reach the view unchanged.
            _View.SetValue(value, lockedOrMinus, visble);
        }
    }
}
