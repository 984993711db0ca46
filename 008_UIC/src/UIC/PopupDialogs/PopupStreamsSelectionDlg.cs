/*
 * Static helpers that fill a list dialog with the current audio tracks, sub-channels or subtitles
 * and preselect the active entry. When the user picks an index, they switch to the matching item.
 * The callbacks capture the lists built here, so the picked index maps straight back to them.
 */
using System;
using System.Collections.Generic;
using CPC;
using CPC.Actions;
using CPC.Engines;
using Item = ProgDvbCommon.AudioTypes.Item;

namespace UIC.PopupDialogs
{
    public class PopupStreamsSelectionDlg
    {

        public static bool ShowAudioListDialog()
        {
            List<string> list = new List<string>();

            int nPos;
            List<Item> items = Main.CurrentGraph_GetAudioStreams(out nPos);
            if (items.Count == 0)
                return false;

            foreach (Item i in items)
            {
                list.Add(i.Text);
            }

            UicApi.Owner.ShowCustomListDlg(list, nPos, "", (int n) =>
            {
                SwitchAudioTrack.SetAudioTrack(items[n]);
            }, false);

            return items.Count >= 1;
        }



        public static bool ShowSubStreamsListDialog()
        {
            List<UInt16> IDs;
            UInt16 SelectedSubID;
            var dict = MultiLink.GetListForMenu(out SelectedSubID);
            if (dict == null)
                return false;
            IDs = new List<UInt16>();
            var list = new List<string>();
            int nPos = -1;
            foreach (var kv in dict)
            {
                list.Add(kv.Value);
                IDs.Add(kv.Key);

                // With no selected ID the first entry is marked, otherwise the entry with the same
                // key. For keys 5, 7 and 9 with 7 selected, nPos ends at 1; it stays -1 if nothing
                // matches.
                bool bEq = SelectedSubID == 0 ? IDs.Count == 1 : SelectedSubID == kv.Key;
                if (bEq)
                    nPos = IDs.Count - 1;
            }

            UicApi.Owner.ShowCustomListDlg(list, nPos, "", (int n) =>
            {
                Main.SwitchSubChannel(IDs[n], true);
            }, false);

            return true;
        }

        public static bool ShowsubtitlesListDialog()
        {
            List<string> list = new List<string>();
            int nPos = 0;
            List<Item> items = Main.CurrentGraph_GetSubtitles(out nPos);
            for (int i = 0; i < items.Count; i++)
            {
                list.Add(items[i].Text);
            }

            // A Disabled entry with a null item is put first, which shifts every index by one;
            // choosing it passes null to SetSubtitlesTrack.
            list.Insert(0, Loc.GetString("Subtitles_Disabled"));
            items.Insert(0, null);
            // The engine's position moves up by one to allow for that entry, so 2 becomes 3,
            // unless subtitles are disabled, in which case entry 0 is selected.
            if (!EnginesSettings.bEnableSubtitles)
                nPos = 0;
            else
                nPos++;

            UicApi.Owner.ShowCustomListDlg(list, nPos, "", (int n) =>
            {
                SwitchAudioTrack.SetSubtitlesTrack(items[n]);
            }, false);

            return items.Count > 0;
        }
    }
}
