using System;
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
    /// the channel's guide time offset; a tap chooses the row. The page's commands link the
    /// channels to the guide channels of their names, give all the chosen row's offset (else the
    /// first's) and reset the links or offsets; the page's menu is told whether there are rows.
    /// </summary>
    public class RelationsVideoPanelForms : BaseVideoPanel
    {
        public readonly StackLayout Root = new StackLayout() { AutomationId = "relations" };
        readonly Providers.Provider _Provider;
        bool _TimeOffsetMode = false;
        Channel _Chosen = null;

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
                case EVideoPanelsCommands.Relation_StrictAutoSet:
                case EVideoPanelsCommands.Relation_NotStrictAutoSet:
                    EPG.EpgInstance.g_Relations.AutoSetAliases(GetChannels(), cmd == EVideoPanelsCommands.Relation_StrictAutoSet);
                    SaveAndFill();
                    break;
                case EVideoPanelsCommands.Relation_OffsetForAll:
                    List<Channel> channels = GetChannels();
                    if (channels.Count > 0)
                        SetOffset((channels.Contains(_Chosen) ? _Chosen : channels[0]).m_EpgShift);
                    break;
                case EVideoPanelsCommands.Relation_Reset:
                    if (_TimeOffsetMode)
                    {
                        SetOffset(TimeSpan.Zero);
                        break;
                    }
                    foreach (Channel ch in GetChannels())
                        ch.SetEpgAlias(EChangesSourceType.Auto, null);
                    SaveAndFill();
                    break;
            }
        }

        /// <summary>
        /// The offset of all the channels, as the user's own (an update of the source keeps it);
        /// the guide's stored events move with it.
        /// </summary>
        void SetOffset(TimeSpan offset)
        {
            foreach (Channel ch in GetChannels())
            {
                EPG.EpgInstance.MainStorage.OnApplayTimeOffsetChanges(ch, offset);
                ch.m_EpgShift = offset;
                ch.SetUserChangedFlag(EUserChangedFlags.EpgShift, true);
            }
            SaveAndFill();
        }

        void SaveAndFill()
        {
            ChannelList._m.Save(new SaveParameters() { bIncludeTrees = false });
            Fill();
        }

        void Fill()
        {
            Root.Children.Clear();
            List<Channel> channels = GetChannels();
            foreach (Channel ch in channels)
            {
                string value = _TimeOffsetMode ? ch.m_EpgShift.ToString()
                    : ch.m_EpgAlias == null ? "-" : ch.m_EpgAlias.PackToString();
                Label row = new Label() { Text = ch.m_Caption + " - " + value };
                TapGestureRecognizer tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) =>
                {
                    _Chosen = ch;
                    row.Focus();
                };
                row.GestureRecognizers.Add(tap);
                Root.Children.Add(row);
            }
            if (MainUIManager._m.IUIMainApi_GetMenuMode() == ELeftPanelMode.ChannelsRelationsCommandMenu)
                MainUIManager._m.IUIMainApi_SendMenuPanelCommand(channels.Count == 0 ? EMenuPanelCommands.NoTasks : EMenuPanelCommands.AnyTasks);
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
