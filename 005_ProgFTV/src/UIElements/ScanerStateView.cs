using UIC.UIElemetModels.Scanner;
using Xamarin.Forms;

namespace ProgFTV.UIElements
{
    /// <summary>
    /// The step of the scan as "step/steps".
    /// </summary>
    class ScanerStateView : Label, IScanerStateView
    {
        readonly int _StepsCount;

        public ScanerStateView(int stepsCount)
        {
            _StepsCount = stepsCount;
        }

        public void SetValue(int step)
        {
            Text = step + "/" + _StepsCount;
        }
    }
}
