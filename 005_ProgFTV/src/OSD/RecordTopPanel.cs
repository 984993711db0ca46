using BaseEngine;
using CPC.Engines;
using UIC.OSD;
using Xamarin.Forms;

namespace ProgFTV.OSD
{
    /// <summary>
    /// The recording mark at the top of the OSD: "REC" and the file the current graph records to.
    /// </summary>
    public class RecordTopPanel : BaseTopPanel
    {
        public readonly StackLayout Root = new StackLayout() { AutomationId = "record", Orientation = StackOrientation.Horizontal };
        readonly Label _File = new Label() { AutomationId = "file" };

        public RecordTopPanel(IOSDPanelOwner owner) : base(owner)
        {
            Root.Children.Add(new Label() { Text = "REC" });
            Root.Children.Add(_File);
            AfterSetChannel();
        }

        public override void AfterSetChannel()
        {
            BaseXtvGraph g = Main.GetCurrentGraph();
            RecordProcessID id = g == null ? null : g.IsAnyRecordingInGraph();
            RecordStatus st = id == null ? null : id.GetStatus();
            _File.Text = st == null ? "" : st.m_FileName;
        }
    }
}
