using System;
using System.Collections.Generic;
using BaseTypes;
using ChList;
using NoPCL;
using ProvidersEngine;
using Tools;

using CPC;
using CPC.UI;
using InputTypeManager = CPC.UI.InputTypeManager;

namespace CPC.UI.UIChList {
  internal class DetectEpgListHelper {
    private List<UInt32> m_DevIDList = new List<UInt32>();
    private List<ChannelTree> m_Favorites = null;
    public DetectEpgListHelper() {
      // Sorted so TestChannelTree can use a binary search on device IDs.
      m_DevIDList = EPG.EpgInstance.MainStorage.GetDeviceIDList();
      m_DevIDList.Sort();
      var f = ChList.InfoFunctions.GetFavoritesTreeView();
      m_Favorites = new List<ChannelTree>();
      foreach (var fav in f)
        m_Favorites.Add(fav);
    }
    public bool TestChannelTree(ChannelTree tree) {
      // A favorites list has no provider IDs of its own, so it counts as having guide data
      // whenever any device has any.
      if (m_Favorites.LastIndexOf(tree) >= 0) return m_DevIDList.Count > 0;
			if (tree.m_Parameters == null || tree.m_Parameters.m_ShortProviderIDs == null) return false;
			foreach (ShortProviderID id in tree.m_Parameters.m_ShortProviderIDs) {
				int index = m_DevIDList.BinarySearch(id.m_DeviceID.All);
				if (index >= 0) return true;
		  }
			return false;
	  }
  } // class DetectEpgListHelper

  /// <summary>
  /// Реализовывает логику работы текущего фолдера ChannelList c UIChannelTree 
  /// </summary>
  public class UiChannelList : ChannelList {
    
    public static new UiChannelList _AL { get { return (UiChannelList)_m; } }

    /// <summary>
    /// Инициализация значениями по умолчанию
    /// </summary>
    public UiChannelList(PclFolder path) : base(path) { }

    public UiChannelTreeApi GetUITreeControl() { 
      if (m_UiChannelTree == null)
        m_UiChannelTree = new UiChannelTreeApi();
      return (UiChannelTreeApi)m_UiChannelTree;
    }

		public override void RefreshChannelLists(ImportChannelsParams p) { }
    
    /// <summary>
    /// The selection is made even when loading fails, so the channel list shows a defined state and
    /// raises its change event either way.
    /// </summary>
    public override bool Load(string fname, bool bRemoveEmptyChannelTreesAfterLoad, IInitProgress ip) {
      bool load_res = base.Load(fname, bRemoveEmptyChannelTreesAfterLoad, ip);

      // необходимо в любом случае установить m_CurrentTree в правильное значение,
      // а иначе в GarroDorActiveForm.Init() в зависимости от того загрузилсь ли каналы
      // будет отличаться состояние FormChList: root или folder selected.
      // Также, реализация SelectByFileNameOrFirst порождает событие OnChanged,
      // т.е. мы хотим показывать людям корректную информацию о каналах 
      // и корректно выбранный канал даже когда мы еще не загрузились
      // (т.е. мы хотим в любом случае вызывать SelectByFileNameOrFirst)
      SelectByFileNameOrFirst(fname);

      return load_res;
    }

    protected override void AfterImportChannels() {
      RemoteControlPosition.ResetAfterUpdateOfChannelList();
    }

    /// <summary>
    /// Null until the tree control has been created by GetUITreeControl.
    /// </summary>
    public override ChannelTree GetCurrentTree() { return (m_UiChannelTree == null ? null : m_UiChannelTree.GetSourceTree()); }

		public override void UpdateUiBeforeDelete(ChannelTree tree) { }
		public override bool IsNeedRegoupChannelTreeAfterImport() { return true; }
	  public override bool AddNewTree(ChannelTree tree, string caption, bool select) {
			if (!base.AddNewTree(tree, caption, select))
				return false;
			return true;
    }

    public override bool SelectList(string name, bool bycaption) {
      int ind = m_Trees.FindByCaption(name, bycaption);
      if (ind > -1) {
        GetUITreeControl().ApplyNewChannelTree(m_Trees.m_TreeList[ind]);
      }
      return ind > -1;
    }

    /// <summary>
    /// The current tree is searched first, so when a channel sits in several lists the one being
    /// viewed wins; otherwise the first list holding it is returned, or null.
    /// </summary>
    public Node FindNodeInTrees(Channel ch) {
      Node node = null;
      if (GetCurrentTree() != null) {
        node = GetCurrentTree().FindChannel(ch);
      }
      if (node == null) {
        foreach (var tree in m_Trees.m_TreeList) {
          node = tree.FindChannel(ch);
          if (node != null)
            break;
        }
      }
      return node;
    }


    

    public override void OnLogoUpdate(ChannelID id) { }

  } // class UIChannelList
}
