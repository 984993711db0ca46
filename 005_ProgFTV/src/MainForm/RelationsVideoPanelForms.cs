using System.Collections.Generic;
using BaseTypes;
using ChList;
using CPC.UI;
using UIC.UIManager;
using Xamarin.Forms;

namespace ProgFTV.MainForm
{
    /// <summary>
    /// The relations page: one row per channel (of the source it was opened for, else of the
    /// current list) with the guide channel its EPG alias names, or, in the time offset table,
    /// the channel's guide time offset.
    /// </summary>
    public class RelationsVideoPanelForms : BaseVideoPanel
    {
        public readonly StackLayout Root = new StackLayout() { AutomationId = "relations" };
        readonly Providers.Provider _Provider;
        bool _TimeOffsetMode = false;

        public RelationsVideoPanelForms(MenuPanelInitParams imps)
        {
            _Provider = imps == null ? null : imps.ObjectParam as Providers.Provider;
        }

        public override void AfterCreatePanel()
        {
            Fill();
        }

        public override void SendVideoPanelCommand(EVideoPanelsCommands cmd)
        {
            switch (cmd)
            {
                case EVideoPanelsCommands.Relation_TimeOffset:
                    _TimeOffsetMode = true;
                    Fill();
                    break;
                case EVideoPanelsCommands.Relation_RalatioMode:
                    _TimeOffsetMode = false;
                    Fill();
                    break;
            }
        }

        void Fill()
        {
            Root.Children.Clear();
            foreach (Channel ch in GetChannels())
            {
                string value = _TimeOffsetMode ? ch.m_EpgShift.ToString()
                    : ch.m_EpgAlias == null ? "-" : ch.m_EpgAlias.PackToString();
                Root.Children.Add(new Label() { Text = ch.m_Caption + " - " + value });
            }
        }

        List<Channel> GetChannels()
        {
            List<Channel> list = new List<Channel>();
            if (_Provider != null)
            {
                ChList.Storage.DevChannelsGroup group = ChannelList._m.GetDevGroup(_Provider.GetDeviceID().All);
                if (group != null)
                    list.AddRange(group.Channels);
                return list;
            }
            ChannelTree tree = ChannelList._m.GetCurrentTree();
            if (tree != null)
            {
                foreach (Node node in tree)
                {
                    if (node.Channel != null)
                        list.Add(node.Channel);
                }
            }
            return list;
        }
    }
}
