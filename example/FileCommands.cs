using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using ChList;
using EPG;
using EPG.Data;
using ExchangeHub;
using NoPCL;
using Providers;
using Providers.Devices;
using Providers.Satellite;
using Providers.Satellite.TranspondersBase;
using ProvidersEngine.Scheduler;

namespace Example
{
    /// <summary>
    /// The current channel list and a channel of it by its number or name.
    /// </summary>
    public partial class Commands
    {
        static ChannelTree Tree()
        {
            ChannelTree t = ChannelList._m.GetCurrentTree();
            if (t == null)
                throw new InvalidOperationException("no current list");
            return t;
        }


        /// <summary>
        /// A channel of the current list by its number or by its name.
        /// </summary>
        static Node ChannelNode(string numberOrName)
        {
            int n;
            Node node = int.TryParse(numberOrName, out n) ? Tree().FindBy(n, null) : Tree().FindBy(0, numberOrName);
            if (node == null || node.Channel == null)
                throw new ArgumentException("no channel " + numberOrName + " in the current list");
            return node;
        }
    }
}
