/*
 * Model for a labelled value line in the scanner's right panel; the caption is given at creation,
 * and text and visibility are forwarded straight to the view.
 */
using CPC;
using System;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.Scanner
{
    public class ScanerRightLabelModel : UIElemetBaseModel
    {
        IScanerRightLabelView _View;
        public ScanerRightLabelModel(LeftMenuPageModelContext context, IGroup group, String caption)
            : base(context)
        {
            _View = context.Creater.CreateScanerRightLabelView(this, group, caption);
        }

        public void SetValueText(String s)
        {
            _View.SetValueText(s);
        }
        public void SetVisible(bool v)
        {
            _View.SetVisible(v);
        }
    }
}
