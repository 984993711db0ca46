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
        public readonly StackLayout Root = new StackLayout();
        readonly Label _Time = new Label() { AutomationId = "time" };

        public ClockTopPanel(IOSDPanelOwner owner) : this(owner, "clock")
        {
        }

        /// <summary>
        /// A panel that shows the clock among its views, with its own name.
        /// </summary>
        protected ClockTopPanel(IOSDPanelOwner owner, string automationId) : base(owner)
        {
            Root.AutomationId = automationId;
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
