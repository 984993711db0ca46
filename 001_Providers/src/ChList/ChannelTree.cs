/*
 * Maintains a user channel list as a tree whose root holds channels, URL nodes and folders,
 * together with the tree's parameters (caption, sort and group type, type and bitrate filters,
 * scan points, file name) and a set of IDs the user has deleted. Edits are wrapped in
 * BeforeChanges/AfterChanges, which nest through a counter so the history gets one step and the
 * tree is saved once when the outermost edit ends with any change. Dynamic rebuilds run
 * InitFilterData, filter channels with IsFilteredForList, then FillGroupAndSoftFromList groups
 * them into folders, sorts them with Compare and applies the channel numbering strategy. Save
 * flattens the tree into TreeNode records ("@root@" runs, folders, then "@deleted@") and Load
 * rebuilds nodes from those records by looking the IDs up in the global channel list. Save,
 * CheckMap and the enumerator handle folders only one level below the root.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ChList.File;
using ChList.Storage;
using Providers;
using BaseTypes;
using BaseTypes.ChannelsTreeFormat;
using ChannelsTreeFormat = BaseTypes.ChannelsTreeFormat;
using NoPCL;



namespace ChList
{
	//=======================================================================
	//=======================================================================
	public class ChannelTree : Node, System.Collections.Generic.IComparer<Node>, IEnumerable
	{
		//-------------------------------------------------------------------
		public bool IsDeleted(ChannelID id)
		{
			// Answers from the deleted set, which DeleteListOfNodes fills and the Undelete calls
			// empty.
			return m_DeletedChannels.IsDeleted(id);
		}
		//-------------------------------------------------------------------
		internal PclFolder GetCurrentPath()
		{
			// Save, the parameterless Load and New without a file name all resolve files against
			// this folder of the shared ChannelList instance.
			return ChannelList._m.CurrentPath;
		}
		/// <summary>
		/// Short file name that Save writes to and the parameterless Load reads; it is set by
		/// SetUniqFileName, New and Load(folder, shortname, ...).
		/// </summary>
		protected string m_NameForSave3;
		//-------------------------------------------------------------------
		private CDeletedChannels m_DeletedChannels = new CDeletedChannels();
		//-------------------------------------------------------------------
		public NodesCollection Nodes = new NodesCollection();
		/// <summary>
		/// Stays null until New, Load or a CopyFrom sets it; GetTypeOfTree, Compare, the scan point
		/// checks, InitFilterData and FillGroupAndSoftFromList read it without a null check, so it
		/// must be set before they run.
		/// </summary>
		public ChannelsTreeFormat.TreeParams m_Parameters = null;
		/// <summary>
		/// Created in the constructor; BeforeChanges and AfterChanges notify it only at the
		/// outermost nesting level.
		/// </summary>
		public ChannelTreeChangesHisotry m_History = null;
		//-------------------------------------------------------------------
		public ChannelTree()
			: base("Root", "Root", null)
		{
			// The collection's Parent points at this tree, and base.Nodes is set to the same
			// object, so code that reaches the children through the base Node type sees exactly
			// this list.
			Nodes.Parent = this;
			base.Nodes = Nodes;
			Type = EType.Root;
			m_History = new ChannelTreeChangesHisotry(this);
		}
		//-------------------------------------------------------------------
		public virtual string GetTreeCaption()
		{
			// Returns an empty string rather than null when there are no parameters or no caption.
			if (null == m_Parameters)
				return "";
			if (null == m_Parameters.m_Caption)
				return "";
			return m_Parameters.m_Caption;
		}
		//-------------------------------------------------------------------
		public virtual void SetTreeCaption(string s)
		{
			// Ignored while m_Parameters is null, which is why New creates the parameters before
			// setting the caption.
			if (null != m_Parameters)
				m_Parameters.m_Caption = s;
		}
		//-------------------------------------------------------------------
		public object m_SavedState = null;
		public IUIChannelTree m_oldParent = null;
		//-------------------------------------------------------------------
		private int m_BeforeAfterCouner = 0;
		/// <summary>
		/// OR of every changes_result reported since the outermost BeforeChanges.
		/// </summary>
		private bool m_BeforeAfterSumResult = false;
		//-------------------------------------------------------------------
		internal void BeforeChanges()
		{
			// Only the outermost call resets the accumulated result and opens a history step, so
			// nested edits such as InsertFromText inside DeleteNodesAndInsertFromText form one
			// step.
			if (0 == m_BeforeAfterCouner) {
				m_BeforeAfterSumResult = false;
				m_History.BeforeChanges();
			}

			m_BeforeAfterCouner++;
		}
		//-------------------------------------------------------------------
		internal void AfterChanges(bool changes_result)
		{
			// The guard keeps the counter from going negative; an unmatched call still falls
			// through to the zero branch below and reports the previous accumulated result.
			if (m_BeforeAfterCouner > 0) {
				m_BeforeAfterSumResult |= changes_result;
				m_BeforeAfterCouner--;
			}

			// Example: outer Before (count 1), inner Before (2), inner After(true) (1, sum true),
			// outer After(false) (0): the history gets true and Save(null) runs once.
			if (0 == m_BeforeAfterCouner) {
				m_History.AfterChanges(m_BeforeAfterSumResult);
				if (m_BeforeAfterSumResult) {
					// A null map makes Save skip the device check and always write the file.
					Save(null);
				}
			}
		}
		//-------------------------------------------------------------------
		private bool[] m_cahsed_ChannelTypesCache = new bool[3];
		/// <summary>
		/// Bitrate bounds in m_SymbolRate units; int.MinValue and int.MaxValue mean no bound, and
		/// InitFilterData fills them from the parameters multiplied by 1024.
		/// </summary>
		private int m_cahsed_MinBitrate = int.MinValue;
		private int m_cahsed_MaxBitrate = int.MaxValue;
		/// <summary>
		/// Used as the key comparer for the grouping Hashtable, so group keys that differ only in
		/// letter case land in one folder.
		/// </summary>
		private myCaseInsensitiveCultureComparer m_MyComparer = new myCaseInsensitiveCultureComparer();
		//-------------------------------------------------------------------
		private void CopyFromR(NodesCollection dst_nodes, NodesCollection sr_nodes, int nMask, string sMask, ref Node strictNode)
		{
			// maxpow is the digit count of nMask minus one; nMask 12 gives 1.
			int maxpow = (0 == nMask ? 0 : (int)Math.Log10(nMask));
			for (int i = 0; i < sr_nodes.Count; i++) {
				switch (sr_nodes[i].Type) {
					case EType.Channel:
						Channel ch = sr_nodes[i].Channel;
						if (0 != nMask) {
							if (ch.m_ChannelNumber > 0) {
								int l1 = (int)Math.Log10(ch.m_ChannelNumber);
								if (l1 >= maxpow) {
									// s2c is the channel number cut down to the mask's digit
									// count. Example nMask 12: number 1234 has l1 3, 1234 / 10^2 =
									// 12.34 becomes 12 and matches; 12 itself matches; 5 has fewer
									// digits and is skipped.
									int s2c = (l1 == maxpow ? ch.m_ChannelNumber : (int)(ch.m_ChannelNumber / Math.Pow(10.0, l1 - maxpow)));
									if (s2c == nMask)
										dst_nodes.Add(new Node(ch, sr_nodes[i]));
								}
								// Only an exact number match fills strictNode, and only if no
								// earlier node did.
								if (strictNode == null && ch.m_ChannelNumber == nMask) {
									strictNode = sr_nodes[i];
								}
							}
						} else if (null != sMask) {
							// The mask is compared to a lowercased caption; CopyFrom lowercases
							// it, but the string CopyFromForGlobal passes it unchanged, so its
							// caller must supply lowercase text.
							if (ch.m_Caption.ToLower().IndexOf(sMask) >= 0) {
								dst_nodes.Add(new Node(ch, sr_nodes[i]));
								if (strictNode == null && ch.m_Caption.ToLower() == sMask) {
									strictNode = sr_nodes[i];
								}
							} else if (ch.m_ChannelNumber > 0) {
								string numstr = ch.m_ChannelNumber.ToString();
								if (numstr.Length >= sMask.Length && numstr.ToString().Substring(0, sMask.Length) == sMask) {
									dst_nodes.Add(new Node(ch, sr_nodes[i]));
								}
								if (strictNode == null && numstr == sMask) {
									strictNode = sr_nodes[i];
								}
							}
						} else {
							dst_nodes.Add(new Node(ch, sr_nodes[i]));
						}
						break;
					case EType.Url:
						// With a numeric filter sMask is null, so every URL node is copied
						// regardless of nMask.
						if (null == sMask || sr_nodes[i].Text.ToLower().IndexOf(sMask) >= 0) {
							dst_nodes.Add(new Node(sr_nodes[i].Text, sr_nodes[i].Url, sr_nodes[i]));
						}
						break;
					case EType.Folder:
						NodesCollection new_node_cl = new NodesCollection();
						CopyFromR(new_node_cl, sr_nodes[i].Nodes, nMask, sMask, ref strictNode);
						// An unfiltered copy keeps empty folders; a filtered copy keeps only
						// folders that received at least one match.
						if ((0 == nMask && null == sMask) || new_node_cl.Count > 0)
							dst_nodes.Add(new Node(sr_nodes[i].Text, new_node_cl, sr_nodes[i]));
						break;
				}
			}
		}


		//-------------------------------------------------------------------
		internal void CopyFrom(ChannelTree tree)
		{
			// Full, unfiltered copy: the deleted set is assigned and the parameters go through the
			// TreeParams copy constructor, so later edits to the copy do not touch the source's
			// parameters.
			m_DeletedChannels.Assign(tree.m_DeletedChannels);
			m_Parameters = new TreeParams(tree.m_Parameters);
			Nodes.Clear();
			Node strictNode = null;
			CopyFromR(Nodes, tree.Nodes, 0, null, ref strictNode);
		}
		//-------------------------------------------------------------------
		public void CopyFrom(ChannelTree tree, int nMask, string sMask, ref Node strictNode)
		{
			Nodes.Clear();
			if (null == tree) {
				m_Parameters = null;
			} else {
				// Unlike the full copy, this assigns the source's parameters object itself, so
				// caption or sort changes through either tree affect both.
				m_Parameters = tree.m_Parameters;
				CopyFromR(Nodes, tree.Nodes, nMask, (null == sMask ? null : sMask.ToLower()), ref strictNode);
			}
		}

		/// <summary>
		/// Does not clear Nodes first, so calls over several trees accumulate their matches into
		/// one result list.
		/// </summary>
		public void CopyFromForGlobal(ChannelTree tree, int nMask, ref Node strictNode)
		{
			CopyFromR(Nodes, tree.Nodes, nMask, null, ref strictNode);
		}

		public void CopyFromForGlobal(ChannelTree tree, string mask, ref Node strictNode)
		{
			CopyFromR(Nodes, tree.Nodes, 0, mask, ref strictNode);
		}

		public bool IsPressentAndOnlyOneProvider(DeviceID devID)
		{
			// Walks with the tree enumerator, so channels inside folders count; true only if at
			// least one channel exists and every channel has this device ID, non-channel nodes
			// being ignored.
			bool present = false;
			foreach (Node node in this)
				if (node.Type == Node.EType.Channel)
					if (node.Channel.m_ID.m_DevID.Compare(devID) == 0)
						present = true;
					else
						return false;
			return present;
		}
		public enum ETypeOfTree
		{
			Unknow,
			OnlyNetwork,
			Satellite,
			YouTube,
			Other
		}
		/// <summary>
		/// Classifies by the channels first and by the scan points only when no channel decided it;
		/// a DVB-S2 tuner anywhere returns Satellite at once. A non-network channel seen while the
		/// result is still Unknow leaves it unchanged, so the list order matters: net then DVB-C
		/// gives Other, DVB-C then net gives OnlyNetwork.
		/// </summary>
		public ETypeOfTree GetTypeOfTree()
		{
			ETypeOfTree tp = ETypeOfTree.Unknow;
			foreach (Node node in this)
				if (node.Type == Node.EType.Channel) {
					if (node.Channel.m_TunerType == ETunerTypes.ttDVBS2)
						return ETypeOfTree.Satellite; //$ satellite mixed
					if (node.Channel.m_ID.m_DevID.IsNetDevice) {
						if (tp == ETypeOfTree.Unknow)
							tp = ETypeOfTree.OnlyNetwork;
					} else {
						if (tp == ETypeOfTree.OnlyNetwork)
							return ETypeOfTree.Other; //$ net+other mixed
					}
				}
			// Fallback to the configured scan points, using the same rules as the channel loop.
			if (tp == ETypeOfTree.Unknow) {
				if (m_Parameters.m_ShortProviderIDs != null) {
					foreach (ShortProviderID spid in m_Parameters.m_ShortProviderIDs) {
						if (spid.m_TunerType == ETunerTypes.ttDVBS2)
							return ETypeOfTree.Satellite; //$ satellite mixed
						DeviceID did = spid.m_DeviceID;
						if (did.IsNetDevice) {
							if (tp == ETypeOfTree.Unknow)
								tp = ETypeOfTree.OnlyNetwork;
						} else {
							if (tp == ETypeOfTree.OnlyNetwork)
								return ETypeOfTree.Other; //$ net+other mixed
						}
					}
				}
			}
			// A tree with neither channels nor scan points is classed as Other.
			if (tp == ETypeOfTree.Unknow)
				tp = ETypeOfTree.Other; //$ other
			return tp;
		}

		//-------------------------------------------------------------------
		public void SetUniqFileName(PclFolder path)
		{
			// Generates names of the form CL-<guid>.tree until one does not exist in the folder;
			// m_Parameters must already be set.
			string fname = string.Format("CL-{0}.tree", Guid.NewGuid());
			while (path.OpenFileInfo(fname).IsExists())
				fname = string.Format("CL-{0}.tree", Guid.NewGuid());
			m_Parameters.m_FileName = fname;
			// The stored file name and the save name are kept equal so the tree saves to the name
			// its parameters record.
			m_NameForSave3 = fname;
		}
		//-------------------------------------------------------------------
		public void New(string caption, Provider prov, string fname)
		{
			// Falls back to the default provider; if that is null too, the defaults below stay
			// untouched.
			if (prov == null)
				prov = ProvidersManager._m.GetDefaultProvider();
			// New parameters: all channel types enabled, name sort, user channel numbers enabled,
			// normal style, after which the provider may override them.
			m_Parameters = new TreeParams();
			SetTreeCaption(caption);
			m_Parameters.m_bTV = true;
			m_Parameters.m_bRadio = true;
			m_Parameters.m_bOther = true;
			m_Parameters.m_SortType = ChannelsTreeFormat.ESortType.Name;
			m_Parameters.m_ChannelNumberMode = ChannelsTreeFormat.EChannelNumberMode.UserChNumberEnabled;
			m_Parameters.m_bCompactStyle = false;
			if (prov != null)
				prov.SetDefaultChannelTreeParams(m_Parameters);
			// Without a file name a unique one is generated in the current path.
			if (null == fname)
				SetUniqFileName(GetCurrentPath());
			else {
				m_NameForSave3 = fname;
				m_Parameters.m_FileName = fname;
			}
		}
		//-------------------------------------------------------------------
		public List<Channel> GetDeletedChannels()
		{
			// IDs no longer present in the global channel list are skipped, so the result can be
			// shorter than the deleted set.
			List<Channel> ret = new List<Channel>();
			// prepare delete ids
			ChannelID[] delChIDs = m_DeletedChannels.ToArray();
			if (null != delChIDs) {
				foreach (ChannelID chID in delChIDs) {
					Channel ch = ChannelList._m.FindChannel(chID);
					if (ch != null) {
						ret.Add(ch);
					}
				}
			}
			return ret;
		}
		//-------------------------------------------------------------------
		protected virtual bool IsItGoodChannelForThisTree(Channel ch)
		{
			return true;
		}

		public virtual void UndeleteChannels(List<Channel> channels)
		{
			// Removes rejected channels from the caller's list in place; i-- keeps the loop on the
			// element that moved into the freed slot.
			for (int i = 0; i < channels.Count; i++)
				if (!IsItGoodChannelForThisTree(channels[i]))
					channels.RemoveAt(i--);
			BeforeChanges();
			// Only when the deleted set actually changed are the channels appended (append mode)
			// and the UI rebuilt; the history step records that result.
			bool changed = m_DeletedChannels.Undelete(channels);
			if (changed) {
				FillGroupAndSoftFromList(channels, true);
				IUIChannelTree ui = ChannelList._m.GetUiChannelTreeIfCurrent(this);
				if (null != ui)
					ui.TotalRecreate();
			}
			AfterChanges(changed);
		}

		//-------------------------------------------------------------------
		private bool CheckMap(SortedDictionary<uint, bool> map)
		{
			foreach (Node node in Nodes)
				switch (node.Type) {
					case Node.EType.Channel:
						if (node.Type == Node.EType.Channel &&
							map.ContainsKey(node.Channel.m_ID.m_DevID.All)) {
							return true;
						}
						break;
					case Node.EType.Folder:
						foreach (Node node1 in node.Nodes) {
							if (node1.Type == Node.EType.Channel &&
							map.ContainsKey(node1.Channel.m_ID.m_DevID.All)) {
								return true;
							}
						}
						break;
				}
			return false;
		}
		//-------------------------------------------------------------------
		public virtual void Save(SortedDictionary<uint, bool> mapOrNull)
		{
			// A non-null map restricts saving to trees that hold channels from those devices.
			if (mapOrNull != null) {
				if (!CheckMap(mapOrNull))
					return;
			}
			TreeParams parametrs = new TreeParams();
			List<TreeNode> chTree = new List<TreeNode>();

			// An empty tree writes only the parameters: no node records and no "@deleted@" record.
			if (Nodes.Count > 0) {
				for (int i = 0; i < Nodes.Count; i++) {
					TreeNode treeNode = new TreeNode();
					if (Nodes[i].Type == Node.EType.Folder) {
						int numOfChannels = Nodes[i].Nodes.Count;
						treeNode.m_Caption = Nodes[i].Text;
						// An empty folder stores a null ID array; a non-channel child leaves its
						// slot null.
						treeNode.m_IDs = numOfChannels == 0 ? null : new ChannelID[numOfChannels];
						for (int j = 0; j < numOfChannels; j++) {
							if (Nodes[i].Nodes[j].Type == Node.EType.Channel) {
								treeNode.m_IDs[j] = Nodes[i].Nodes[j].Channel.m_ID;
							}
						}
						chTree.Add(treeNode);
					} else {
						// Groups the current root node with the channel nodes right after it into
						// one "@root@" record. Example: [A, B, folder F, C] is written as
						// @root@{A,B}, F, @root@{C}, @deleted@.
						int numOfChantoger = 1;
						while (i + numOfChantoger < Nodes.Count && Nodes[i + numOfChantoger].Type == Node.EType.Channel) {
							numOfChantoger++;
						}
						treeNode.m_Caption = "@root@";
						treeNode.m_IDs = new ChannelID[numOfChantoger];
						chTree.Add(treeNode);
						for (int j = 0; j < numOfChantoger; j++) {
							if (Nodes[i + j].Type == Node.EType.Channel) {
								treeNode.m_IDs[j] = Nodes[i + j].Channel.m_ID;
							}
						}
						// Skips the rest of the run; the minus one offsets the loop's own
						// increment.
						i += (numOfChantoger - 1);
					}
				}
				TreeNode deletedTreeNode = new TreeNode();
				deletedTreeNode.m_Caption = "@deleted@";
				// The deleted set is always the last record.
				deletedTreeNode.m_IDs = m_DeletedChannels.ToArray();
				chTree.Add(deletedTreeNode);
			}
			// Writes m_Parameters and the records to m_NameForSave3 in the current path.
			ChannelsReader.SaveTree(GetCurrentPath().OpenFileInfo(m_NameForSave3), m_Parameters, chTree);

		}
		//-------------------------------------------------------------------
		public bool Load()
		{
			bool old_format = false;
			// Reloads from the current path under the saved name; the old-format flag is
			// discarded.
			return Load(GetCurrentPath(), m_NameForSave3, out old_format);
		}

		public virtual bool Load(PclFolder folder, string shortname, out bool old_format)
		{
			// The name is stored before reading, so a later Save targets this file even if loading
			// fails.
			m_NameForSave3 = shortname;
			old_format = false;

			List<TreeNode> chTree = new List<TreeNode>();
			TreeParams m_Param = null;
			List<ETunerTypes> tuner_types_list = new List<ETunerTypes>();

			// On read failure the nodes and parameters stay as they were.
			if (!ChannelsReader.LoadTree(folder.OpenFileInfo(shortname), out m_Param, chTree))
				return false;

			m_Parameters = m_Param;

			// One group reference is handed by ref to every lookup of this load.
			DevChannelsGroup cachedGroup = null;

			Nodes.Clear();
			foreach (TreeNode tn in chTree) {
				NodesCollection nodes;
				// "@root@" records put channels straight into the root, and records are processed
				// in file order, so root runs and folders keep their saved interleaving.
				if (tn.m_Caption == "@root@") {
					nodes = Nodes;
				} else if (tn.m_Caption == "@deleted@") {
					m_DeletedChannels.FromArray(tn.m_IDs);
					continue;
				} else {
					nodes = new NodesCollection();
					Nodes.Add(new Node(tn.m_Caption, nodes, null));
				}
				for (int j = 0; j < tn.m_IDs.Length; j++) {
					// IDs not found in the channel list are dropped silently, so channels missing
					// from the base vanish from the tree.
					Channel ch = ChannelList._m.FindChannel2(tn.m_IDs[j], ref cachedGroup);
					if (null != ch)
						nodes.Add(new Node(ch, ch));
				}
			}
			IUIChannelTree ui = ChannelList._m.GetUiChannelTreeIfCurrent(this);
			if (null != ui)
				ui.TotalRecreate();
			return true;
		}

		//-------------------------------------------------------------------
		protected void SortNodes(NodesCollection n)
		{
			bool bSorted = false;

			if (!bSorted) {
				// Sorts in place using this tree as the comparer, so the order follows
				// m_Parameters.m_SortType.
				n.Sort(this);
			}
		}

		//-------------------------------------------------------------------
		public int Compare(Node n1, Node n2)
		{
			// Folders are ordered by their first channel only under Stirred and Ordinary. Any
			// other sort type orders them by caption. A folder and a channel are ordered by the
			// folder's first channel under Stirred and Ordinary; otherwise the folder comes first.
			if ((n1.Type == Node.EType.Folder && n2.Type == Node.EType.Channel) || (n1.Type == Node.EType.Channel && n2.Type == Node.EType.Folder)) {
				Node f = n1.Type == Node.EType.Folder ? n1 : n2;
				if (f.Nodes.Count > 0 && f.Nodes[0].Type == EType.Channel) {
					Channel c1 = n1 == f ? f.Nodes[0].Channel : n1.Channel, c2 = n2 == f ? f.Nodes[0].Channel : n2.Channel;
					if (m_Parameters.m_SortType == ChannelsTreeFormat.ESortType.Stirred)
						return c1.m_TempPositionInTree - c2.m_TempPositionInTree;
					if (m_Parameters.m_SortType == ChannelsTreeFormat.ESortType.Ordinary)
						return c1.m_IndexInSourceList - c2.m_IndexInSourceList;
				}
				return n1 == f ? -1 : 1;
			}
			// Two folders of which either is empty or starts with a non-channel compare as equal,
			// even under caption sorting.
			if (n1.Type == Node.EType.Folder && n2.Type == Node.EType.Folder)
				if (n1.Nodes.Count > 0 && n2.Nodes.Count > 0 && n1.Nodes[0].Type == EType.Channel && n2.Nodes[0].Type == EType.Channel)
					switch (m_Parameters.m_SortType) {
						case ChannelsTreeFormat.ESortType.Stirred:
							return n1.Nodes[0].Channel.m_TempPositionInTree - n2.Nodes[0].Channel.m_TempPositionInTree;
						case ChannelsTreeFormat.ESortType.Ordinary:
							return n1.Nodes[0].Channel.m_IndexInSourceList - n2.Nodes[0].Channel.m_IndexInSourceList;
						default:
							return n1.Text.CompareTo(n2.Text);
					}
			if (n1.Type == Node.EType.Channel && n2.Type == Node.EType.Channel)
				switch ((int)m_Parameters.m_SortType) {
					case (int)ChannelsTreeFormat.ESortType.Name:
						{
							// Name sort orders by GetImageIndex first and by caption only among
							// channels with the same index.
							int dif = (int)n1.Channel.GetImageIndex() - (int)n2.Channel.GetImageIndex();
							if (dif != 0) return dif;
							return n1.Channel.m_Caption.CompareTo(n2.Channel.m_Caption);
						}
					case (int)ChannelsTreeFormat.ESortType.NameOnly:
						return n1.Channel.m_Caption.CompareTo(n2.Channel.m_Caption);
					case (int)ChannelsTreeFormat.ESortType.ChannelNumber:
						// Non-positive numbers are treated as int.MaxValue so unnumbered channels
						// sort last; 5 vs 0 gives 5 - int.MaxValue, which is negative.
						return (n1.Channel.m_ChannelNumber > 0 ? n1.Channel.m_ChannelNumber : int.MaxValue) - (n2.Channel.m_ChannelNumber > 0 ? n2.Channel.m_ChannelNumber : int.MaxValue);
					case (int)ChannelsTreeFormat.ESortType.Popularity:
						// Arguments reversed: higher counters come first.
						return n2.Channel.m_ChCounter - n1.Channel.m_ChCounter;
					case (int)ChannelsTreeFormat.ESortType.Ordinary:
						return n1.Channel.m_IndexInSourceList - n2.Channel.m_IndexInSourceList;
					case (int)ChannelsTreeFormat.ESortType.Stirred:
						return n1.Channel.m_TempPositionInTree - n2.Channel.m_TempPositionInTree;
				}
			// URL nodes and any unlisted sort type compare as equal.
			return 0;
		}
		//-------------------------------------------------------------------
		public bool IsDvbPressent()
		{
			// True as soon as any channel at the root or one folder level is not from a network
			// device.
			foreach (Node node in Nodes)
				switch (node.Type) {
					case Node.EType.Channel:
						if (!node.Channel.m_ID.m_DevID.IsNetDevice)
							return true;
						break;
					case Node.EType.Folder:
						foreach (Node node1 in node.Nodes)
							if (node1.Type == Node.EType.Channel)
								if (!node1.Channel.m_ID.m_DevID.IsNetDevice)
									return true;
						break;
				}
			return false;
		}
		//-------------------------------------------------------------------
		public bool IsDevIDPressent(uint devID)
		{
			// Without scan points in the parameters no device is considered present.
			if (null == m_Parameters.m_ShortProviderIDs)
				return false;
			foreach (ShortProviderID gi in m_Parameters.m_ShortProviderIDs)
				if (gi.m_DeviceID.All == devID)
					return true;
			return false;
		}

		//-------------------------------------------------------------------
		public bool IsScanPointPressent(ShortProviderID scan_point)
		{
			if (null == m_Parameters.m_ShortProviderIDs)
				return false;
			// A scan point matches only when device, LNB and position all agree.
			foreach (ShortProviderID gi in m_Parameters.m_ShortProviderIDs)
				if (gi.m_DeviceID.Compare(scan_point.m_DeviceID) == 0 && gi.m_Lnb == scan_point.m_Lnb && gi.m_Position == scan_point.m_Position)
					return true;
			return false;
		}

		//-------------------------------------------------------------------
		public void SetScanPoints(List<ShortProviderID> list)
		{
			// A null or empty list stores null, after which IsScanPointPressent is false for every
			// channel and IsFilteredForList rejects everything.
			if (list == null || list.Count == 0)
				m_Parameters.m_ShortProviderIDs = null;
			else {
				m_Parameters.m_ShortProviderIDs = new ShortProviderID[list.Count];
				for (int i = 0; i < list.Count; i++)
					m_Parameters.m_ShortProviderIDs[i] = list[i];
			}
		}
		//-------------------------------------------------------------------
		private bool IsFilteredForList(Channel channel)
		{
			// Deleted IDs are rejected before any other test.
			if (m_DeletedChannels.IsDeleted(channel.m_ID))
				return false;
			// Needs InitFilterData first. The channel must be of an enabled type and come from a
			// scan point of this tree; the bitrate bounds apply only to IPTV channels with a
			// nonzero m_SymbolRate, for example a minimum parameter of 512 requires at least
			// 524288.
			return	m_cahsed_ChannelTypesCache[(int)channel.GetChannelType()]
					 && IsScanPointPressent(new ShortProviderID(channel))
					 && (!(channel.m_TunerType == ETunerTypes.ttIPTV && channel.m_SymbolRate != 0)
							  || (channel.m_SymbolRate >= m_cahsed_MinBitrate
							 && !(channel.m_SymbolRate > m_cahsed_MaxBitrate)));
		}
		//-------------------------------------------------------------------
		private string GetNormalProviderName(string name, string def_name)
		{
			// "{Empty name}" is handled like an empty name; '#', '.' and ',' become spaces and the
			// result is trimmed, so "A.B" gives "A B" and " #.," gives def_name.
			if (string.IsNullOrEmpty(name) || name == "{Empty name}")
				return def_name;
			string trimmedStr = name.Replace('#', ' ').Replace('.', ' ').Replace(',', ' ').Trim();
			return string.IsNullOrEmpty(trimmedStr) ? def_name : trimmedStr;
		}
		//-------------------------------------------------------------------
		private bool RemoveEmptyNodes()
		{
			// Removes only empty root-level folders; i-- compensates for the shift after RemoveAt.
			// Returns whether anything was removed.
			bool ret = false;
			for (int i = 0; i < Nodes.Count; i++)
				if (Nodes[i].Type == Node.EType.Folder && Nodes[i].Nodes.Count == 0) {
					Nodes.RemoveAt(i--);
					ret = true;
				}
			return ret;
		}
		//-------------------------------------------------------------------
		private string GetFolderNameByGroupKey(object obj, Node n)
		{
			// For provider and network groups the folder shows the first channel's raw name when
			// it normalizes to something, otherwise the key, which is already normalized or the
			// fallback key.
			switch (m_Parameters.m_GroupType) {
				case EGroupType.FewGroup:
				case EGroupType.Transponder:
					return (string)obj;
				case EGroupType.Provider:
					if (n.Type == EType.Channel)
						return GetNormalProviderName(n.Channel.m_ProviderName, null) == null ? (string)obj : n.Channel.m_ProviderName;
					else
						return (string)obj;
				case EGroupType.Net:
					if (n.Type == EType.Channel)
						return GetNormalProviderName(n.Channel.m_NetworkName, null) == null ? (string)obj : n.Channel.m_NetworkName;
					else
						return (string)obj;
				// OneGroup and unknown group types give an empty caption.
				default:
					return "";
			}
		}
		//-------------------------------------------------------------------
		private string GetTransponderNameByChannel(Channel ch)
		{
			
			// Builds the grouping key by tuner type. DVB-S2 is frequency/1000, polarization and
			// symbol rate/1000 with integer division, so 11727000, vertical, 27500000 gives "11727
			// - V - 27500", plus " [S2]" and a mis# suffix when they apply.
			switch (ch.m_TunerType) {
				case ETunerTypes.ttDVBS2:
					string ret = (ch.m_Frequency / 1000).ToString() + " - "
						+ (ch.m_IsVertPol ? "V" : "H") + " - "
						+ (ch.m_SymbolRate / 1000).ToString();
					if (Values.IsDvbS2(ch.m_DvbModulationPack.Modulation)) {
						ret += " [S2]";
						if (ch.m_S2Ext.MultiInputStreamIDCtl && ch.m_S2Ext.MultiInputStreamID != 0)
						{
							ret += string.Format(" mis#{0}", ch.m_S2Ext.MultiInputStreamID);
						}
					}
					return ret;
				case ETunerTypes.ttDVBC:
					int[] mA = new int[] { 16, 32, 64, 128, 256 };
					return (ch.m_Frequency / 1000).ToString() + " - "
						+ (ch.m_SymbolRate / 1000).ToString() + " - "
						+ Values.ModulationAsString(ch.m_DvbModulationPack.Modulation, true);
				case ETunerTypes.ttDVBT:
				case ETunerTypes.ttDVBT2:
					// Terrestrial keys divide the symbol-rate field by one million and label it
					// MHz; a plp# suffix is added when the stream ID is enabled and positive.
					string ret2 = (ch.m_Frequency / 1000).ToString() + " - "
						+ (ch.m_SymbolRate / (1000 *1000)).ToString() + "MHz";
					if (ch.m_S2Ext.MultiInputStreamIDCtl && ch.m_S2Ext.MultiInputStreamID > 0 ) {
						ret2 = ret2 + " plp#" + ch.m_S2Ext.MultiInputStreamID.ToString();
					}
					return ret2;
				case ETunerTypes.ttAnalogTV:
					return (ch.m_Frequency / 1000).ToString() + "MHz";
				case ETunerTypes.ttFilename:
					// File-based channels are grouped by their URL.
					return ch.m_Url;
				case ETunerTypes.ttATSC:
					return (ch.m_Frequency / 1000).ToString() + " - "
						+ Values.ModulationAsString(ch.m_DvbModulationPack.Modulation, true);
				// An empty key makes FillGroupAndSoftFromList place those channels in the root
				// without a folder.
				default:
					return "";
			}
		}

		//-------------------------------------------------------------------
		protected void FillGroupAndSoftFromList(List<Channel> channel_list, bool is_append_mode)
		{
			// Under Stirred sort positions are assigned first so new channels sort after the ones
			// already in the tree.
			if (m_Parameters.m_SortType == ChannelsTreeFormat.ESortType.Stirred)
				GenPositinsOfChannels(channel_list);
			// Append mode keeps the existing nodes and later merges new groups into same-named
			// folders.
			if (!is_append_mode) {
				Nodes.Clear();
			}

			// OneGroup produces a flat sorted list added to the root, with no folders and no merge
			// step.
			if (m_Parameters.m_GroupType == EGroupType.OneGroup) {
				NodesCollection cl = new NodesCollection();
				foreach (Channel ch in channel_list) {
					cl.Add(new Node(ch, ch));
				}
				SortNodes(cl);
				Nodes.AddRange(cl);
			} else {
				Hashtable dict = null;

				// FewGroup keys by the provider caption of each channel's scan point, using the
				// Hashtable's default case-sensitive comparison.
				if (m_Parameters.m_GroupType == EGroupType.FewGroup) {
					dict = new Hashtable();
					foreach (Channel ch in channel_list) {
						ShortProviderID spid = new ShortProviderID(ch);
						string pname = Providers.ProvidersManager.stGetProviderCaptionByShortProviderID(spid);
						NodesCollection nl = dict[pname] as NodesCollection;
						if (nl == null) {
							nl = new NodesCollection();
							dict.Add(pname, nl);
						}
						nl.Add(new Node(ch, ch));
					}
				} else {
					dict = new Hashtable(m_MyComparer);
					// An empty key puts ungrouped channels in the root; otherwise they collect in
					// an "Other" folder.
					string nookey = m_Parameters.m_bIsPossibleChannelsInRootInGroupMode ? "" : "Other";
					foreach (Channel ch in channel_list) {
						string key = "";
						switch (m_Parameters.m_GroupType) {
							case EGroupType.OneGroup: key = ".";
								break;
							case EGroupType.Transponder: key = GetTransponderNameByChannel(ch);
								break;
							case EGroupType.Provider: key = GetNormalProviderName(ch.m_ProviderName, nookey);
								break;
							case EGroupType.Net: key = GetNormalProviderName(ch.m_NetworkName, nookey);
								break;
						}
						NodesCollection nl = dict[key] as NodesCollection;
						if (null == nl) {
							nl = new NodesCollection();
							dict.Add(key, nl);
						}
						nl.Add(new Node(ch, ch));
					}
				}

				NodesCollection nds = new NodesCollection();
				// Hashtable key order is not defined, so the built list is sorted afterwards.
				foreach (string s in dict.Keys) {
					NodesCollection nl = dict[s] as NodesCollection;
					SortNodes(nl);

					// With a single group, a folder is created only if the tree already contains a
					// folder; in non-append mode Nodes was cleared, so one group always ends up
					// flat in the root.
					bool bNoFolder = (s == "");
					if (!bNoFolder && dict.Count == 1) {     // нет смысла в папке
						bNoFolder = true;
						foreach (Node n in Nodes)
							if (n.Type == Node.EType.Folder) {
								bNoFolder = false;
								break;
							}

					}
					if (bNoFolder) {
						nds.AddRange(nl);
					} else
						nds.Add(new Node(GetFolderNameByGroupKey(s, nl[0]), nl, null));
				}
				// Compare puts folders by their first channel under Stirred and Ordinary and by
				// caption under other sort types.
				SortNodes(nds);



				// Each new item whose lowercased text equals an existing folder's lowercased text
				// is merged into that folder: a new folder's children are appended, a loose
				// channel is added itself. Merged children are not re-sorted, and with duplicate
				// lowercased texts the later item wins.
				if (is_append_mode) {
					Dictionary<string, Node> folders = new Dictionary<string, Node>();
					for(int i = 0; i < nds.Count; i++)
					{
						folders[nds[i].Text.ToLower()] = nds[i];
					}

					foreach(Node n in Nodes)
					{
						if(n.Type == Node.EType.Folder)
						{
							string fname = n.Text.ToLower();
							if(folders.TryGetValue(fname, out Node nv))
							{
								if (nv.Type == Node.EType.Folder)
								{
									n.Nodes.AddRange(nv.Nodes);
									nds.Remove(nv);
								} else
								{
									n.Nodes.Add(nv);
									nds.Remove(nv);
								}
								
							}
						}
					}
				}

				// Unmerged items are appended after the existing root nodes without sorting the
				// two sets together.
				for (int j = 0; j < nds.Count; j++) {
					Nodes.Add(nds[j]);
				}
				RemoveEmptyNodes();
			}

			// The numbering strategy from the global options runs after every fill; its changed
			// flag is not used here.
			ApplyChNumberStrategy(ChListOptions._m.m_ChNumberStrategy);
		}

		//-------------------------------------------------------------------
		internal bool TryAppendNewChannel(List<ShortProviderID> scan_points, List<Channel> channel_list)
		{
			// The tree accepts channels only if it contains at least one of the scan points;
			// otherwise it returns false without touching the history.
			bool found = false;
			foreach (ShortProviderID scan_point in scan_points)
				if (IsScanPointPressent(scan_point)) {
					found = true;
					break;
				}
			if (!found)
				return false;

			BeforeChanges();
			bool changed = false;
			// add new channels to the tree
			InitFilterData();

			List<Channel> chel = new List<Channel>();
			foreach (Channel ch in channel_list) {
				if (IsFilteredForList(ch))
				{
					chel.Add(ch);
				}
			}
			// Returns true whenever a scan point matched, even if no channel passed the filter;
			// only the history and the save see whether anything was added.
			changed = (chel.Count > 0);
			if (chel.Count > 0) {
				FillGroupAndSoftFromList(chel, true);
				IUIChannelTree ui = ChannelList._m.GetUiChannelTreeIfCurrent(this);
				if (null != ui)
					ui.TotalRecreate();
			}

			AfterChanges(changed);
			return true;
		}
		//-------------------------------------------------------------------
		private void InitFilterData()
		{
			// IsFilteredForList indexes this array by (int)GetChannelType(), so slots 0, 1 and 2
			// hold the TV, radio and other flags.
			m_cahsed_ChannelTypesCache[0] = m_Parameters.m_bTV;
			m_cahsed_ChannelTypesCache[1] = m_Parameters.m_bRadio;
			m_cahsed_ChannelTypesCache[2] = m_Parameters.m_bOther;

			// Parameters are scaled by 1024, and zero or negative means no bound; a maximum of 2
			// becomes 2048.
			m_cahsed_MinBitrate = (m_Parameters.m_MinBitrate > 0 ?
				(m_Parameters.m_MinBitrate * 1024) : int.MinValue);
			m_cahsed_MaxBitrate = (m_Parameters.m_MaxBitrate > 0 ?
				(m_Parameters.m_MaxBitrate * 1024) : int.MaxValue);
		}
		//-------------------------------------------------------------------
		public void GenPositinsOfChannels(List<Channel> new_Channel_list)
		{
			// make positions older than all old
			for (int i = 0; i < new_Channel_list.Count; i++) {
				// New channels get 200000 plus their source index, which places them after
				// existing ones numbered from 1 as long as the tree has fewer than 200000
				// channels, and keeps source order among them.
				new_Channel_list[i].m_TempPositionInTree = 200000 + new_Channel_list[i].m_IndexInSourceList;
			}
			// Existing channels at the root and inside folders are numbered in display order from
			// 1; a new channel that is already in the tree is overwritten with its current
			// position.
			int posWithoutRoot = 1;
			foreach (Node node in Nodes)
				if (node.Type == Node.EType.Folder) {
					foreach (Node node1 in node.Nodes)
						if (node1.Type == Node.EType.Channel)
							node1.Channel.m_TempPositionInTree = posWithoutRoot++;
				} else {
					if (node.Type == Node.EType.Channel)
						node.Channel.m_TempPositionInTree = posWithoutRoot++;
				}

		}
		//-------------------------------------------------------------------
		public virtual bool RecreateDynamicTreeWithoutSave(List<Channel> allChannelsInBase)
		{
			// add new channels to the tree
			InitFilterData();

			// Full rebuild that replaces the tree contents without history or save; it always
			// reports true.
			List<Channel> chel = new List<Channel>();
			foreach (Channel ch in allChannelsInBase) {
				if (IsFilteredForList(ch))
				{
					chel.Add(ch);
				}
			}
			FillGroupAndSoftFromList(chel, false);
			IUIChannelTree ui = ChannelList._m.GetUiChannelTreeIfCurrent(this);
			if (null != ui)
				ui.TotalRecreate();

			return true;
		}
		//-------------------------------------------------------------------
		public void RecreateDynamicTree(List<Channel> allChannelsInBase)
		{
			BeforeChanges();
			// Wraps the rebuild in one history step; since the rebuild returns true, the tree is
			// saved when this is the outermost edit.
			bool needsave = RecreateDynamicTreeWithoutSave(allChannelsInBase);
			IUIChannelTree ui = ChannelList._m.GetUiChannelTreeIfCurrent(this);
			if (null != ui)
				ui.TotalRecreate();

			AfterChanges(needsave);
		}

		//-------------------------------------------------------------------
		public void Regroup(EGroupType gp)
		{
			// Collects channels through the enumerator, including those in folders; other nodes it
			// yields, such as URLs, are re-added to the root and sorted. Folders themselves are
			// not yielded, so the old folder structure is lost.
			BeforeChanges();
			m_Parameters.m_GroupType = gp;
			List<Channel> chel = new List<Channel>();
			List<Node> upnodes = new List<Node>();
			foreach (Node node in this)
				if (node.Type == Node.EType.Channel)
					chel.Add(node.Channel);
				else
					upnodes.Add(node);

			FillGroupAndSoftFromList(chel, false);
			if (upnodes.Count > 0) {
				Nodes.AddRange(upnodes.ToArray());
				SortNodes(Nodes);
			}
			IUIChannelTree ui = ChannelList._m.GetUiChannelTreeIfCurrent(this);
			if (null != ui)
				ui.TotalRecreate();
			AfterChanges(true);
		}

		/// <summary>
		/// Stirred only records the sort type and keeps the current order; other types sort each
		/// folder's children and then the root.
		/// </summary>
		public void Sort2(ChannelsTreeFormat.ESortType st)
		{
			BeforeChanges();
			m_Parameters.m_SortType = st;
			if (m_Parameters.m_SortType != ChannelsTreeFormat.ESortType.Stirred) {
				foreach (Node node in Nodes)
					if (node.Type == Node.EType.Folder)
						SortNodes(node.Nodes);
				SortNodes(Nodes);
			}

			IUIChannelTree ui = ChannelList._m.GetUiChannelTreeIfCurrent(this);
			if (null != ui)
				ui.TotalRecreate();
			AfterChanges(true);
		}

		//-------------------------------------------------------------------
		internal virtual void DeleteLostChannels(List<Channel> deleted_list)
		{
			// Removes channels the scanner tagged as deleted, at the root and one folder level,
			// and drops their IDs from the deleted set; UI updates are batched between BeginUpdate
			// and EndUpdate.
			BeforeChanges();
			IUIChannelTree ui = ChannelList._m.GetUiChannelTreeIfCurrent(this);
			if (null != ui)
				ui.BeginUpdate();
			bool changed = false;
			m_DeletedChannels.Undelete(deleted_list);
			for (int i = 0; i < Nodes.Count; i++) {
				Node node = Nodes[i];
				if (node.Type == Node.EType.Folder) {
					for (int j = 0; j < node.Nodes.Count; j++) {
						Channel ch = node.Nodes[j].Channel;
						if (null != ch && ch.m_ScannerTag == Channel.EScannerTag.eDeletedChannel) {
							node.Nodes.RemoveAt(j--);
							changed = true;
						}
					}
				} else {
					if (null != node.Channel && node.Channel.m_ScannerTag == Channel.EScannerTag.eDeletedChannel) {
						Nodes.RemoveAt(i--);
						changed = true;
					}

				}
			}
			// RemoveEmptyNodes stands first in the || so it runs even when changed is already
			// true.
			changed = RemoveEmptyNodes() || changed;
			if (null != ui)
				ui.EndUpdate();

			AfterChanges(changed);
		}
		//-------------------------------------------------------------------
		public virtual IEnumerator GetEnumerator()
		{
			return new ETreeNodesEnumerator(this);
		}

		//-------------------------------------------------------------------
		public class ETreeNodesEnumerator : IEnumerator
		{
			private NodesCollection m_ParentNodes;
			private Node m_CurrentNode;
			private int m_FolderIndex;
			private int m_ChannelIndex;
			//-------------------------------------------------------------------
			public ETreeNodesEnumerator(ChannelTree p)
			{
				m_ParentNodes = p.Nodes;
				// Starts before the first node, so MoveNext must be called before Current.
				Reset();
			}
			//-------------------------------------------------------------------
			public bool MoveNext()
			{
				// Inside a folder it advances to the next child; once the folder is exhausted it
				// resumes the root scan after the folder.
				if (m_ChannelIndex >= 0) {
					if (m_ParentNodes[m_FolderIndex].Nodes.Count > m_ChannelIndex + 1) {
						m_ChannelIndex++;
						m_CurrentNode = m_ParentNodes[m_FolderIndex].Nodes[m_ChannelIndex];
						return true;
					} else
						m_ChannelIndex = -1;
				}

				int i = m_FolderIndex + 1;
				while (i < m_ParentNodes.Count) {
					if (m_ParentNodes[i].Type == Node.EType.Folder) {
						if (m_ParentNodes[i].Nodes.Count > 0) {
							m_FolderIndex = i;
							m_ChannelIndex = 0;
							m_CurrentNode = m_ParentNodes[m_FolderIndex].Nodes[m_ChannelIndex];
							return true;
						}
					} else {
						m_FolderIndex = i;
						m_ChannelIndex = -1;
						m_CurrentNode = m_ParentNodes[m_FolderIndex];
						return true;
					}
					i++;
				}
				return false;
			}
			//-------------------------------------------------------------------
			public void Reset()
			{
				m_FolderIndex = -1;
				m_ChannelIndex = -1;
				m_CurrentNode = null;
			}
			//-------------------------------------------------------------------
			public object Current
			{
				get
				{
					return m_CurrentNode;
				}
			}
		}
		//-------------------------------------------------------------------
		public Node FindNewNodeForOld(Node old)
		{
			// Matches by URL or by channel ID (CompareIDes); a match found inside a folder returns
			// the folder node n rather than the child.
			foreach (Node n in Nodes) {
				switch (n.Type) {
					case EType.Url:
						if (old.Type == Node.EType.Url) if (n.Url == old.Url) return n;
						break;
					case EType.Channel:
						if (old.Type == Node.EType.Channel) if (n.Channel.m_ID.CompareIDes(old.Channel.m_ID) == 0) return n;
						break;
					case EType.Folder:
						foreach (Node n1 in n.Nodes) {
							switch (n1.Type) {
								case EType.Url:
									if (old.Type == Node.EType.Url) if (n1.Url == old.Url) return n;
									break;
								case EType.Channel:
									if (old.Type == Node.EType.Channel) if (n1.Channel.m_ID.CompareIDes(old.Channel.m_ID) == 0) return n;
									break;
							}
						}
						break;
				}
			}
			return null;
		}
		/// <summary>
		/// A positive number searches by channel number; otherwise by lowercased caption. The
		/// recursion passes the mask already lowercased, and folders are searched depth-first.
		/// </summary>
		public Node FindBy(int number, string caption)
		{
			return FindBy(number, caption, Nodes);
		}
		private Node FindBy(int number, string caption, NodesCollection nds)
		{
			string mask = caption == null ? "" : caption.ToLower();
			foreach (Node n in nds) {
				switch (n.Type) {
					case Node.EType.Channel:
						if (number > 0) {
							if (n.Channel.m_ChannelNumber == number) return n;
						} else {
							if (n.Channel.m_Caption.ToLower() == mask) return n;
						}
						break;
					case Node.EType.Url:
						if (n.Channel.m_Caption.ToLower() == mask) return n;
						break;
					case Node.EType.Folder:
						Node m = FindBy(number, mask, n.Nodes);
						if (null != m) return m;
						break;
				}
			}
			return null;
		}
		//-------------------------------------------------------------------
		public virtual bool OnRename(Node n, string newName)
		{
			// Rename is not wrapped in BeforeChanges/AfterChanges, so it adds no history step.
			n.Text = newName;
			// Channel renames are saved through the global channel list; a node copied from
			// another node saves the tree owning that source; anything else saves this tree.
			if (n.Type == Node.EType.Channel) {
				Channel ch = n.Channel;
				ChannelList._m.TryQuickChannelSave(ch, ch.m_ID, false);
			} else if (null != n.Source && n.Source is Node) {
				ChannelTree p = ((Node)n.Source).ParentChannelTree;
				if (null != p)
					p.Save(null);
			} else
				Save(null);
			return true;
		}

		//-------------------------------------------------------------------
		public virtual EListCaps GetCaps(Node n, bool isMask, int selectedNodesCount)
		{
			EListCaps caps = (EListCaps)(null == m_Parameters ? 0 : 0x000A0000);
			// isMask marks a filtered view; editing capabilities such as undo, delete, cut and
			// move are withheld there.
			if (!isMask) {
				caps |= (EListCaps.RedoUndo | EListCaps.Undelete | EListCaps.Paste
					| EListCaps.SortBy | EListCaps.GroupBy
					| EListCaps.NewFolderChannel);
			}
			if (n != null || selectedNodesCount > 0) {
				caps |= (EListCaps.CopyTo | EListCaps.Copy);
				if (!isMask) {
					caps |= (EListCaps.MoveTo | EListCaps.Delete | EListCaps.Cut);
				}
				if (n != null) {
					caps |= (EListCaps.Open | EListCaps.OpenNewWindow
						| EListCaps.RecordInBackGround | EListCaps.Rename);
					switch (n.Type) {
						case Node.EType.Channel:
							caps |= (EListCaps.Favorites | EListCaps.ChannelPropertesDlg);
							break;
						case Node.EType.Folder:
							break;
						case Node.EType.Url:
							break;
					}
				} else {
					caps |= (EListCaps.Favorites | EListCaps.ChannelPropertesDlg);
				}
			}
			return caps;
		}

		//-------------------------------------------------------------------
		public static bool IsFolder(string s)
		{
			// Lines starting with '>' are folder names in the text format written by CopyToText
			// and read by InsertFromText.
			return s.Length > 0 && s[0] == '>';
		}
		//-------------------------------------------------------------------
		public virtual string CopyToText()
		{
			// Needs the UI's selection; without a current UI it returns an empty string.
			IUIChannelTree ui = ChannelList._m.GetUiChannelTreeIfCurrent(this);
			if (null == ui)
				return "";
			List<Node> nodes = ui.GetSelectedNodes();
			StringBuilder sb = new StringBuilder();

			foreach (Node n in Nodes) {
				switch (n.Type) {
					case Node.EType.Folder:
						{
							bool print_all = false;

							// A selected folder prints ">name" and, if none of its children is
							// individually selected, all its channels; otherwise only the selected
							// children. URL nodes are never written, and output follows tree
							// order, not selection order.
							if (nodes.IndexOf(n) >= 0) {
								sb.Append(">");
								sb.AppendLine(n.Text);
								print_all = true;
								foreach (Node n1 in n.Nodes) {
									if (nodes.IndexOf(n1) >= 0) {
										print_all = false;
										break;
									}
								}
							}
							foreach (Node n2 in n.Nodes) {
								if (print_all || nodes.IndexOf(n2) >= 0) {
									if (n2.Type == Node.EType.Channel) {
										sb.AppendLine(n2.Channel.m_ID.GetAsString());
									}
								}
							}
						}
						break;
					default:
						if (nodes.IndexOf(n) >= 0) {
							if (n.Type == Node.EType.Channel) {
								sb.AppendLine(n.Channel.m_ID.GetAsString());
							}
						}
						break;
				}
			}
			return sb.ToString();
		}
		//-------------------------------------------------------------------
		public virtual bool InsertFromText(string text, Node node, bool after)
		{
			// Forces Stirred sort so the pasted order is kept.
			BeforeChanges();
			bool changes_result = false;
			// set order
			if (null != m_Parameters)
				m_Parameters.m_SortType = ChannelsTreeFormat.ESortType.Stirred;
			IUIChannelTree ui = ChannelList._m.GetUiChannelTreeIfCurrent(this);
			if (null != ui)
				ui.BeginUpdate();
			// node is the insertion anchor; after each insert it moves to the new node with after
			// set true, so following lines go after it.
			List<Node> added_list = new List<Node>();
			string[] split = text.Split('\n');
			foreach (string s in split) {
				string s1 = s.Trim();
				if (s1.Length == 0)
					continue;
				if (IsFolder(s1)) {
					string name = s1.Substring(1);
					// A folder goes to the end by default, at or after a root anchor, or after the
					// folder containing a child anchor; pasted folders are always created at the
					// root.
					int pos = Nodes.Count;

					if (node != null) {
						if (node.IsTopLevel) {
							pos = node.Index;
							if (after)
								pos++;
						} else {
							pos = node.Parent.Index;
							pos++;
						}
					}

					node = new Node(name, new NodesCollection(), null);
					Nodes.Insert(pos, node);
					changes_result = true;
					added_list.Add(node);
					after = true;
				} else if (ChannelID.IsChannelID(s1)) {
					ChannelID id = new ChannelID();
					id.PutFromString(s1);
					Channel ch = ChannelList._m.FindChannel(id);
					if (null != ch) {
						Node node2 = new Node(ch, null);
						changes_result = true;
						// A channel goes to the root end with no anchor, to the end of an anchor
						// folder, or beside the anchor in the anchor's parent collection.
						if (node == null) {
							Nodes.Add(node2);
						} else if (node.Type == Node.EType.Folder) {
							node.Nodes.Add(node2);
						} else {
							int pos = node.Index;
							if (after) pos++;
							node.ParentNodes.Insert(pos, node2);

						}
						node = node2;
						added_list.Add(node);
						after = true;
					} else {
						// not found channel
						break;
					}
				}
			}
			if (null != ui) {
				ui.EndUpdate();
				if (added_list.Count > 0) {
					ui.SelectNodes(added_list);
				}
			}
			// undelete
			m_DeletedChannels.Undelete(added_list);
			AfterChanges(changes_result);
			// The return value reflects whether any node was added, while the history step gets
			// changes_result.
			return added_list.Count > 0;
		}

		//-------------------------------------------------------------------
		public virtual bool DeleteNodesAndInsertFromText(List<Node> tmp_list, string text, Node node, bool after)
		{
			// The outer BeforeChanges makes the deletion and the nested insertion one history step
			// with a single save.
			BeforeChanges();
			bool changes_result = (null != tmp_list && DeleteListOfNodes(tmp_list));
			IUIChannelTree ui = ChannelList._m.GetUiChannelTreeIfCurrent(this);
			if (null != ui)
				ui.SelectNode(node);
			if (InsertFromText(text, node, after)) {
				changes_result = true;
			}
			if (null != m_Parameters)
				m_Parameters.m_SortType = ChannelsTreeFormat.ESortType.Stirred;
			AfterChanges(changes_result);
			return changes_result;
		}

		//-------------------------------------------------------------------
		private Node FindNewSelectionAfterDeleteList(List<Node> tmp_list)
		{
			// Encodes each node as a position: a root node as index*100000, a child as parent
			// index*100000 + child index + 1. Root 3 gives 300000, child 2 of folder 4 gives
			// 400003. This assumes fewer than 100000 children per folder.
			long max = long.MinValue;
			long min = long.MaxValue;
			for (int i = 0; i < tmp_list.Count; i++) {
				long current = tmp_list[i].Index;
				if (tmp_list[i].IsTopLevel) {
					current *= 100000;
				} else {
					current = current + 1 + tmp_list[i].Parent.Index * 100000;
				}
				if (current < min)
					min = current;
				if (current > max)
					max = current;
			}
			int c = (int)(min / 100000);
			int i1 = (int)(min % 100000);
			// Top-level minimum: select the previous root node, or when it was the first, the root
			// node after the highest selected one; null if none follows.
			if (i1 == 0) {
				if (c > 0) {
					return Nodes[c - 1];
				}
				c = (int)(max / 100000);
				if (c + 1 < Nodes.Count)
					return Nodes[c + 1];
			} else {
				// Child minimum: select the previous sibling; for the first child, the sibling
				// after the last selected child in the same folder, otherwise the folder itself.
				i1--;
				if (i1 > 0) {
					return Nodes[c].Nodes[i1 - 1];
				}
				int l = (int)(max / 100000);
				int m = (int)(max % 100000) - 1;
				if (l == c) {
					if (m + 1 < Nodes[c].Nodes.Count) {
						return Nodes[c].Nodes[m + 1];
					}
					return Nodes[c];
				}
				return Nodes[c];
			}
			return null;
		}
		//-------------------------------------------------------------------
		internal bool DeleteListOfNodes(List<Node> tmp_list)
		{
			List<ChannelID> chIDs = new List<ChannelID>();
			bool changes_result = false;
			// A listed folder is removed with all its channels recorded; listed children of
			// unlisted folders are removed one by one, with i-- and j-- compensating for the
			// removals.
			for (int i = 0; i < Nodes.Count; i++) {
				if (tmp_list.IndexOf(Nodes[i]) >= 0) {
					if (Nodes[i].Type == Node.EType.Channel) {
						chIDs.Add(Nodes[i].Channel.m_ID);
					} else if (Nodes[i].Type == Node.EType.Folder) {
						for (int j = 0; j < Nodes[i].Nodes.Count; j++) {
							if (Nodes[i].Nodes[j].Type == Node.EType.Channel) {
								chIDs.Add(Nodes[i].Nodes[j].Channel.m_ID);
							}
						}
					}
					changes_result = true;
					Nodes.RemoveAt(i--);
				} else if (Nodes[i].Type == Node.EType.Folder) {
					for (int j = 0; j < Nodes[i].Nodes.Count; j++) {
						if (tmp_list.IndexOf(Nodes[i].Nodes[j]) >= 0) {
							if (Nodes[i].Nodes[j].Type == Node.EType.Channel) {
								chIDs.Add(Nodes[i].Nodes[j].Channel.m_ID);
							}
							changes_result = true;
							Nodes[i].Nodes.RemoveAt(j--);
						}
					}
				}
			}
			// Adds every removed channel to the deleted set, so dynamic rebuilds will not add them
			// back.
			m_DeletedChannels.Delete(chIDs);
			return changes_result;
		}
		//-------------------------------------------------------------------
		public virtual void DeleteSelectedOrList(List<Node> SelectedNodes)
		{
			IUIChannelTree ui = ChannelList._m.GetUiChannelTreeIfCurrent(this);
			// A null list means "use the UI selection"; with no current UI nothing happens.
			if (null == SelectedNodes) {
				if (null == ui)
					return;
				SelectedNodes = ui.GetSelectedNodes();
			}

			BeforeChanges();
			if (null != ui)
				ui.BeginUpdate();
			// The next selection is computed before deleting, while the indexes still describe the
			// nodes to be removed.
			Node next_node = FindNewSelectionAfterDeleteList(SelectedNodes);

			bool changes_result = DeleteListOfNodes(SelectedNodes);

			if (null != ui)
				ui.EndUpdate();

			AfterChanges(changes_result);
			// The new node is selected after AfterChanges, which may already have saved the tree.
			if (null != next_node) {
				if (null != ui)
					ui.SelectNode(next_node);
			}
		}
		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		//-------------------------------------------------------------------
		public bool IsPressent(Node node)
		{
			// Looks at the root and at one level of folders only.
			if (Nodes.IndexOf(node) >= 0)
				return true;
			for (int j = 0; j < Nodes.Count; j++)
				if (Nodes[j].Type == Node.EType.Folder)
					if (Nodes[j].Nodes.IndexOf(node) >= 0)
						return true;
			return false;
		}
		//-------------------------------------------------------------------
		// count and 1-st for nodes_begin
		public int GetCountOfChannels(out Node firstChannel)
		{
			firstChannel = null;
			return GetCountOfChannels(Nodes, ref firstChannel);
		}

		//-------------------------------------------------------------------
		private int GetCountOfChannels(NodesCollection nodes, ref Node firstChannel)
		{
			// Counts every non-folder node at any depth, URLs included; firstChannel becomes the
			// first such node in depth-first order and may therefore be a URL.
			int ret = 0;
			for (int i = 0; i < nodes.Count; i++) {
				if (nodes[i].Type == Node.EType.Folder) {
					ret += GetCountOfChannels(nodes[i].Nodes, ref firstChannel);
				} else {
					ret++;
					if (firstChannel == null)
						firstChannel = nodes[i];
				}
			}
			return ret;
		}
		//-------------------------------------------------------------------
		public Node FindChannel(Channel channel)
		{
			// Matches by object reference, not by ID, searching folders recursively.
			if (null == channel)
				return null;
			return FindChannel(channel, Nodes);
		}
		//-------------------------------------------------------------------
		private Node FindChannel(Channel channel, NodesCollection nodes)
		{
			foreach (Node n in nodes) {
				switch (n.Type) {
					case Node.EType.Folder:
						Node fn = FindChannel(channel, n.Nodes);
						if (null != fn)
							return fn;
						break;
					case Node.EType.Channel:
						if (n.Channel == channel)
							return n;
						break;
				}
			}
			return null;
		}
		//-------------------------------------------------------------------
		public Node FindNodeByID(ChannelID channelID)
		{
			// Uses the strict ID comparison over the enumerator's nodes.
			foreach (Node n in this) {
				if (n.Type == Node.EType.Channel) {
					if (n.Channel.m_ID.CompareIDstrict(channelID) == 0)
						return n;
				}
			}
			return null;
		}
		//-------------------------------------------------------------------
		public Node GetGlobalNextNode(Node current)
		{
			// Cyclic step to the next leaf: next sibling, wrap from the last root node to the
			// first, or leave a folder for the root node after it. Folders are entered at their
			// first child and empty ones are skipped. Returns null when the walk comes back to
			// current, and throws after wrapping the root twice, for example when only empty
			// folders remain.
			if (current == null)
				return null;
			if (current.ParentChannelTree == null)
				return null;
			// loop nodes
			Node n = current;
			int ic = 0;
			while (true) {
				if (n.ParentNodes.Count > n.Index + 1) {
					n = n.ParentNodes[n.Index + 1];
				} else if (n.IsTopLevel) {
					n = n.ParentNodes[0];
					ic++;
					if (ic > 1) {
						throw (new Exception("GetGlobalNextNode cycle!"));
					}
				} else {
					// Assumes the parent folder lies at the root, so Parent.Parent holds the root
					// list; the modulo wraps past the last root node.
					n = n.Parent.Parent.Nodes[(n.Parent.Index + 1) % n.Parent.Parent.Nodes.Count];
				}
				if (n.Type != EType.Folder) {
					if (n == current)
						return null;
						return n;
				} else {
					if (n.Nodes.Count > 0) {
						n = n.Nodes[0];
						if (n == current)
							return null;
						return n;
					}
					// else next
				}
			}
		}
		//-------------------------------------------------------------------
		public Node GetGlobalPrevNode(Node current)
		{
			// Mirror of GetGlobalNextNode: it walks backward, enters folders at their last child
			// and throws after wrapping the root twice.
			if (current == null)
				return null;

			// loop nodes
			Node n = current;
			int ic = 0;
			while (true) {
				if (n.Index != 0) {
					n = n.ParentNodes[n.Index - 1];
				} else if (n.IsTopLevel) {
					n = n.ParentNodes[n.ParentNodes.Count - 1];
					ic++;
					if (ic > 1) {
						throw (new Exception("GetPrevNextNode cycle!"));
					}
				} else {
					int id = n.Parent.Index - 1;
					n = n.Parent.Parent.Nodes[id < 0 ? n.Parent.Parent.Nodes.Count - 1 : id];
				}
				if (n.Type != EType.Folder) {
					if (n == current)
						return null;
						return n;
				} else {
					if (n.Nodes.Count > 0) {
						n = n.Nodes[n.Nodes.Count - 1];
						if (n == current)
							return null;
						return n;
					}
					// else next
				}
			}
		}

		//-------------------------------------------------------------------
		public enum ERenumberMode
		{
			Clear = 0,
			ByIndex = 1,
			BySid = 2,
			BySource = 3
		}

		//-------------------------------------------------------------------
		public void RenumberChannels(ERenumberMode mode)
		{
			// ByIndex numbers channels from 1 in enumeration order, BySid uses the service ID (one
			// particular SID value maps to 0), BySource restores the original number and Clear
			// zeroes it. Every mode except Clear marks the number as user-set.
			int ich = 1;
			SaveParameters sp = new SaveParameters();
			sp.bIncludeTrees = false;            // no needs
			foreach (Node n in this) {
				if (n.Type == EType.Channel) {
					Channel ch = n.Channel;
					int old = ch.m_ChannelNumber;
					switch (mode) {
						case ERenumberMode.ByIndex:
							ch.m_ChannelNumber = ich++;
							ch.m_UserChangedFlags |= EUserChangedFlags.eChanNumber;
							break;
						case ERenumberMode.BySid:
							ch.m_ChannelNumber = (ch.m_ID.m_SID == 43981 ? 0 : ch.m_ID.m_SID);
							ch.m_UserChangedFlags |= EUserChangedFlags.eChanNumber;
							break;
						case ERenumberMode.Clear:
							ch.m_ChannelNumber = 0;
							ch.m_UserChangedFlags &= ~EUserChangedFlags.eChanNumber;
							break;
						case ERenumberMode.BySource:
							ch.m_ChannelNumber = ch.m_OrigenalChannelNumber;
							ch.m_UserChangedFlags |= EUserChangedFlags.eChanNumber;
							break;
					}

					{
						// Collects each affected device ID once so the save below covers those
						// channels without the trees.
						uint probid = ch.m_ID.m_DevID.All;
						if (sp.DevIDList.IndexOf(probid) < 0)
							sp.DevIDList.Add(probid);
					}
				}
			}
			IUIChannelTree ui = ChannelList._m.GetUiChannelTreeIfCurrent(this);
			if (null != ui)
				ui.RefreshDataInNodes(null);
			// The UI is refreshed before the global save.
			ChannelList._m.Save(sp);
		}

		internal bool ApplyChNumberStrategy(ChListOptions.EChNumberStrategy st)
		{
			bool changed = false;
			// Only the Force strategy changes anything; other strategies return false.
			if (st == ChListOptions.EChNumberStrategy.Force) {
				// проверяем класический случай перенумеровки с прыжками
				bool classic_renumber = false;
				foreach (Node n in this) {
					if (n.Type == EType.Channel) {
						Channel ch = n.Channel;
						// Any non-other channel without an original number switches to sequential
						// numbering.
						if(ch.m_OrigenalChannelNumber == 0 && ch.GetChannelType() != EChannelType.eOther)
						{
							classic_renumber = true;
							break;
						}
					}
				}
				if(classic_renumber)
				{
					// Sequential numbering skips other-type channels and user-numbered ones
					// without consuming numbers: A (user 50), B, C gives B 1 and C 2.
					int ich = 1;
					foreach (Node n in this)
					{
						if (n.Type == EType.Channel)
						{
							Channel ch = n.Channel;
							if (ch.GetChannelType() != EChannelType.eOther)
							{
								if ((ch.m_UserChangedFlags & EUserChangedFlags.eChanNumber) == 0)
								{
									changed |= (ch.m_ChannelNumber != ich);
									ch.m_ChannelNumber = ich++;
								}
							}
						}
					}
				} else
				{
					// Otherwise every channel not numbered by the user gets its original number
					// back.
					foreach (Node n in this)
					{
						if (n.Type == EType.Channel)
						{
							Channel ch = n.Channel;
							if((ch.m_UserChangedFlags & EUserChangedFlags.eChanNumber) == 0)
							{
								changed |= (ch.m_ChannelNumber != ch.m_OrigenalChannelNumber);
								ch.m_ChannelNumber = ch.m_OrigenalChannelNumber;
							}
						}
					}
				}
			}
			return changed;
		}

		//-------------------------------------------------------------------
		private class myCaseInsensitiveCultureComparer : IEqualityComparer
		{
			public IComparer myComparer;

			public myCaseInsensitiveCultureComparer()
			{
				myComparer = NoPCL.API.Owner.GetCaseInsensitiveComparer();
			}

			public bool Equals(object x, object y)
			{
				if (myComparer.Compare(x, y) == 0) {
					return true;
				} else {
					return false;
				}
			}
			public int GetHashCode(object obj)
			{
				string str = obj.ToString().ToLower();
				return str.GetHashCode();
			}
		}
		//-------------------------------------------------------------------
	}
}
