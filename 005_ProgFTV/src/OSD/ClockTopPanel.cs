using System;
using UIC.OSD;
using Xamarin.Forms;

namespace ProgFTV.OSD
{
    /// <summary>
    /// The clock at the top of the OSD: the local time, HH:mm.
    /// </summary>
    public class ClockTopPanel : BaseTopPanel
    {
        public readonly StackLayout Root = new StackLayout() { AutomationId = "clock" };
        readonly Label _Time = new Label() { AutomationId = "time" };

        public ClockTopPanel(IOSDPanelOwner owner) : base(owner)
        {
            Root.Children.Add(_Time);
            UpdateTime();
        }

        public override void OnTimer()
        {
            CPC.CpcApi.Owner.Threads_UIRun(UpdateTime);
        }

        void UpdateTime()
        {
            _Time.Text = DateTime.Now.ToString("HH:mm");
        }
    }
}
