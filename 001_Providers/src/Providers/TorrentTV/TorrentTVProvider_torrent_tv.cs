/*
 * Torrent TV provider tied to a fixed virtual device ID. A scan always queues one
 * HtmlGrabber_Torrent_TV_ru task for the root channel page. A provider update queues the same task
 * only when the channel list is requested and the update interval check for the "ch" key passes.
 */
using ExchangeHub;
using Providers.Devices;
using ProvidersEngine;
using BaseTypes;
using Channel = BaseTypes.Channel;
using System.Collections.Generic;

namespace Providers.TorrentTV
{
    class TorrentTVProvider_torrent_tv : TorrentTVProvider
    {

        public TorrentTVProvider_torrent_tv(ProviderType pt)
            : base(VirtualDevID.g_TorrentTVTorrent_TV_RuDeviceID, pt)
        {
        }

        public override bool ScanOrUpdate(MyDialogOwner parent, List<Task> tasks, bool forscan)
        {
            tasks.Add(new HtmlGrabber_Torrent_TV_ru(Task.EForceMode.ShowError, this, null));
            return true;
        }

        public override void GetTaskListForProviderUpdate(UpdateProviderRequestParams p)
        {
            if (p.bNeedChannelList)
            {
                if (CheckUpdateInterval(p, "ch"))
                {
                    p.Result.Add(new HtmlGrabber_Torrent_TV_ru(Task.EForceMode.ShowError, this, null));
                }
            }

        }

        public override string GetCaption()
        {
            return "Torrent TV";
        }
    }
}
