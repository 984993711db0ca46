using System.Collections.Generic;
using BaseEngineCP;
using CPC.Engines;
using UIC.OSD;
using Xamarin.Forms;

namespace ProgFTV.OSD
{
    /// <summary>
    /// The equalizer presets of the playback, the current one marked (a tap chooses one), or "no
    /// equalizer" when the playback has none.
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
                Label l = new Label() { Text = p.ID == current ? p.Name + " (current)" : p.Name };
                // a tap chooses the preset
                short id = p.ID;
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => { eq.SetPreset(id); OnUpdate(); };
                l.GestureRecognizers.Add(tap);
                Root.Children.Add(l);
            }
        }
    }
}
