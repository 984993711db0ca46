/*
 * Scanner state indicator, created through the factory with two steps and fed from SignalInfo.
 */
using BaseEngine;
using CPC;
using UIC.LeftMenuPages;

namespace UIC.UIElemetModels.Scanner
{
    public class ScanerStateModel : UIElemetBaseModel
    {
        IScanerStateView _View;
        public ScanerStateModel(LeftMenuPageModelContext context, IGroup group)
            : base(context)
        {
            _View = context.Creater.CreateScanerStateView(this, group, 2);
        }
        public void SetValue(SignalInfo signal)
        {
            // The state is 2 when signal traffic is counted, else 1 when m_bSignalLockedOrMinus is
            // positive, else 0; a null signal also gives 0.
            if (signal == null)
                _View.SetValue(0);
            else
                _View.SetValue(signal.m_TrafficCounter > 0 ? 2 : signal.m_bSignalLockedOrMinus > 0 ? 1 : 0);
        }
    }
}
