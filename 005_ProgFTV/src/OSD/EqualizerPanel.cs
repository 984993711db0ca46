using System.Collections.Generic;
using BaseEngineCP;
using CPC.Engines;
using UIC.OSD;
using Xamarin.Forms;

namespace ProgFTV.OSD
{
    /// <summary>
    /// The equalizer presets of the playback, the current one marked, or "no equalizer" when the
    /// playback has none; a tap on a preset chooses it.
    /// </summary>
    public class EqualizerPanel : BaseBottomPanel
    {
        public readonly StackLayout Root = new StackLayout() { AutomationId = "equalizer" };

        public EqualizerPanel(IOSDPanelOwner osd) : base(osd)
        {
            OnUpdate();
        }

        public override void OnUpdate()
        {
            Root.Children.Clear();
            bool possible;
            IEqualizerImplementation eq = Main.GetEqualizer(false, out possible);
            if (eq == null)
            {
                Root.Children.Add(new Label() { Text = "no equalizer" });
                return;
            }
            short current;
            List<CommonEqPreset> presets = eq.GetPressets(out current);
            if (presets == null)
                return;
            foreach (CommonEqPreset p in presets)
            {
                Label row = new Label() { Text = p.ID == current ? p.Name + " (current)" : p.Name };
                short id = p.ID;
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => Choose(eq, id);
                row.GestureRecognizers.Add(tap);
                Root.Children.Add(row);
            }
        }

        /// <summary>
        /// A preset tapped: the equalizer takes it.
        /// </summary>
        void Choose(IEqualizerImplementation eq, short id)
        {
            eq.SetPreset(id);
            CPC.CpcApi.Owner.Threads_AsyncUIRun(OnUpdate);
        }
    }
}
