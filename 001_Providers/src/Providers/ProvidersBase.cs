/*
 * Models the device tree as TvSourceItem nodes that each expose numbered child slots called ports,
 * with recursive search, menu building, provider collection and config persistence over those
 * ports. Saving writes each node's ID under its key and recurses into ports under the key plus "_"
 * plus the port index. Loading reads the ID back in CreateByIniKey, builds the matching node
 * class, and lets that node load its own ports. ProviderType is the tuner node: it keeps its ports
 * in a list and supplies the providers attached to the device. BaseNetProviderType adds a user
 * caption and an EPG time shift that is pushed into the stored channels of its providers.
 */
using System;
using System.Collections.Generic;
using BaseEngine;
using BaseTypes;
using ChList;
using Providers.Devices;
using ProvidersEngine;

namespace Providers
{
    /// <summary>
    /// Base node with no ports; subclasses become containers by overriding GetPortCount, GetPort
    /// and SetPort.
    /// </summary>
    public class TvSourceItem : MenuTree.IItemTag
    {
        /// <summary>
        /// Parent link followed upward by CalcSpaces and GetTuner.
        /// </summary>
        private TvSourceItem m_Parent;
        /// <summary>
        /// Set by ProviderType.CreateMenuTree to the menu node it built, and reset to null when the
        /// node is tagged with a single provider instead.
        /// </summary>
        public MenuTree.Item m_TreeNode;

        /// <summary>
        /// These numbers are written as the "ID" value in the config file and mapped back in
        /// CreateByIniKey, so changing them changes how saved trees load.
        /// </summary>
        public enum EObjID
        {
            Base = 0,
            LNB = 1,
            Switch = 2,
            Positioner = 3,
            Manager = 4,
            Tuner = 5,
            SatPosition = 7
        }

        public enum EObjectFindMode
        {
            /// <summary>
            /// ищется предмет в любом месте дерева со всеми критериями (лнб, название конкретного провайдера - т.е. уже имеющегося в дереве и т.д.)
            /// </summary>
            Full2 = 0,
            /// <summary>
            /// разрешить замену сетевого провайдера под тот же слот
            /// </summary>
            LookNetProvider = 1,
            /// <summary>
            /// не делать проверку на то, что слот на самом деле подходит к устройству, а только проверять тип устройства
            /// </summary>
            AnyDeviceSameType = 2,
            /// <summary>
            /// не делать проверку на то, что слот на самом деле подходит к устройству и не проверять тип устройства
            /// </summary>
            AnyDevice2 = 3,

            /// <summary>
            /// для выбора определенных положений
            /// </summary>
            OnlyPosition = 4,
            /// <summary>
            /// для выбора позиция+лнб
            /// </summary>
            PositionAndLnb = 5,
            /// <summary>
            /// для выбора первого попавшегося лнб ( только для диалога выбора позиций, так как это мета объект)
            /// </summary>
            FirstLnb = 6
        }

        /// <summary>
        /// Text of the extra group node that GetMenuTree appends when asked to.
        /// </summary>
        public const string AllPositionCaption = "___All___";


        public TvSourceItem(TvSourceItem Parent)
        {
            this.m_Parent = Parent;
        }

        public virtual EObjID GetID()
        {
            return EObjID.Base;
        }

        public virtual int GetPortCount()
        {
            return 0;
        }

        public virtual void SetPort(int idx, TvSourceItem child)
        {
        }

        public virtual TvSourceItem GetPort(int idx)
        {
            return null;
        }

        public virtual void ShowDialog(MyDialogOwner owner, DialogResultAction result_action)
        {
        }

        public TvSourceItem GetParent()
        {
            return m_Parent;
        }

        public virtual void SetParent(TvSourceItem parent)
        {
            m_Parent = parent;
        }

        public int FindObject(TvSourceItem obj)
        {
            // Checks direct ports only, by reference, and returns -1 when obj is not one of them.
            for (int i = 0; i < this.GetPortCount(); i++) if (this.GetPort(i) == obj) return i;
            return -1;
        }

        /// <summary>
        /// Depth-first pre-order search: this node is tested first, then each non-null port in
        /// index order, and the first match is returned.
        /// </summary>
        public TvSourceItem FindObjectByID(EObjID objID)
        {
            if (this.GetID() == objID) return this;
            for (int j = 0; j < this.GetPortCount(); j++)
            {
                if (this.GetPort(j) != null)
                {
                    TvSourceItem obj = this.GetPort(j).FindObjectByID(objID);
                    if (obj != null) return obj;
                }
            }
            return null;
        }

        public MenuTree.Item GetMenuTree(MenuTree.EMode mode, bool addall)
        {
            var item = new MenuTree.Item();
            this.CreateMenuTree(item, mode);
            // The group node is added only when the top level holds more than one node; its tag
            // collects normal and user providers from the whole subtree.
            if (item.Nodes.Count > 1 & addall)
            {
                var it = new MenuTree.Item();
                it.Text = AllPositionCaption;

                var list = new MenuTree.GroupProvidersItemTag();
                this.GetProviders(list, EGetProvidersType.NormalProviders | EGetProvidersType.User);
                it.Tag = list;

                item.Nodes.Add(it);
            }
            return item;
        }

        /// <summary>
        /// Walks ports in order; empty slots get a placeholder only in Tree mode and are skipped in
        /// other modes.
        /// </summary>
        internal virtual void CreateMenuTree(MenuTree.Item item, MenuTree.EMode mode)
        {
            for (int i = 0; i < this.GetPortCount(); i++)
            {
                if (this.GetPort(i) != null)
                {
                    this.GetPort(i).CreateMenuTree(item, mode);
                }
                else
                {
                    if (mode == MenuTree.EMode.Tree)
                    {
                        item.Nodes.Add(MakeEmptyNode());
                    }
                }
            }
        }

        public MenuTree.Item MakeEmptyNode()
        {
            var it = new MenuTree.Item();
            it.ImageIndex = MenuTree.EImages.Empty_Slot;
            it.Text = PEMain.st.GetString(EStrings.NewDeviceTree_Node_Empty);
            it.Tag = null;
            it.Nodes.Clear();
            return it;
        }

        protected string CalcSpaces(TvSourceItem it)
        {
            // Adds two spaces per ancestor: a node whose parent has a parent of its own gets four
            // spaces.
            var s = "";
            var parent = it.GetParent();
            while (parent != null)
            {
                parent = parent.GetParent();
                s += "  ";
            }
            return s;
        }

        protected string GetTvSourceItemName(TvSourceItem it)
        {
            var space = CalcSpaces(it);
            // Used only for log lines; the Tuner case casts to ProviderType, which overrides GetID
            // to report Tuner.
            switch (it.GetID())
            {
                case EObjID.Base:
                    return space + "base";
                case EObjID.LNB:
                    return space + "LNB " + it.GetToolTip();
                case EObjID.Manager:
                    return space + "Root";
                case EObjID.Positioner:
                    return space + "Positioner";
                case EObjID.SatPosition:
                    return space + "base";
                case EObjID.Switch:
                    return space + "Switch " + it.GetToolTip();
                case EObjID.Tuner:
                    return space + ((ProviderType)it).GetCaption();
                default:
                    return space + "name Error";
            }
        }
        internal virtual void Save(ProvidersConfigFile ini, string key)
        {
            if (ProvidersManager._m.g_Log.IsLogEnabled)
            {
                ProvidersManager._m.g_Log.WriteLine(GetTvSourceItemName(this));
            }

            // The node ID goes first so CreateByIniKey can choose the class on load; with key
            // "root", port 2 saves under "root_2" and its port 0 under "root_2_0".
            ini.WriteInt(key, "ID", (int)GetID());
            for (int i = 0; i < this.GetPortCount(); i++)
            {
                // An empty port writes nothing, so on load its key reads ID 0 and CreateByIniKey
                // returns null, restoring the empty slot.
                if (this.GetPort(i) != null)
                {
                    string str = key + "_" + i.ToString();
                    this.GetPort(i).Save(ini, str);
                }
                else
                {
                    if (ProvidersManager._m.g_Log.IsLogEnabled)
                    {
                        ProvidersManager._m.g_Log.WriteLine(CalcSpaces(this) + "  empty");
                    }
                }
            }
        }

        internal virtual void Load(ProvidersConfigFile ini, string key)
        {
            if (ProvidersManager._m.g_Log.IsLogEnabled)
            {
                ProvidersManager._m.g_Log.WriteLine(GetTvSourceItemName(this));
            }

            // Loops over the current port count, so a container must size its ports before this
            // runs; ProviderType pads its list in its own Load before calling here.
            for (int i = 0; i < this.GetPortCount(); i++)
            {
                string str = key + "_" + i.ToString();
                this.SetPort(i, CreateByIniKey(this, ini, str));

                if (this.GetPort(i) == null)
                {
                    if (ProvidersManager._m.g_Log.IsLogEnabled)
                    {
                        ProvidersManager._m.g_Log.WriteLine(CalcSpaces(this) + "  empty");
                    }
                }
            }
        }

        internal TvSourceItem CreateByIniKey(TvSourceItem parent, ProvidersConfigFile ini, string key)
        {
            // A missing key reads as 0 (Base); Base, Manager and any value not handled below
            // produce null.
            var emod = (EObjID)ini.ReadInt(key, "ID", 0);
            TvSourceItem obj = null;
            switch (emod)
            {
                case EObjID.SatPosition:
                    obj = new Satellite.Objects.SatellitePosition(parent, 0, 0);
                    break;
                case EObjID.LNB:
                    obj = new Satellite.Objects.Lnb(parent);
                    break;
                case EObjID.Switch:
                    obj = new Satellite.Objects.Switch(parent);
                    break;
                case EObjID.Positioner:
                    obj = new Satellite.Objects.Positioner(parent);
                    break;
                case EObjID.Tuner:
                    string err;
                    // The reader may change the manager's import-mode flag through the ref
                    // argument; an error text is only logged and loading continues with the
                    // returned ID.
                    DeviceIDWT devid = ini.ReadDeviceID(key, "DevID", ref TvSourcesManager._m.m_bImportMode, out err);
                    if (err != null)
                    {
                        ProvidersManager._m.g_Log.WriteLine(err);
                    }
                    string caption = ini.ReadString(key, "Caption", "noname");

                    var newobj = NetProviders.CreateProviderTypeDeviceID(devid);
                    // When no provider type can be built for the device, the whole subtree under
                    // this key is dropped, because the node's Load is never called.
                    if (newobj == null) return null;

                    var dll = NetProviders.CreateMetaProvider(devid, null);
                    if (dll == null)
                    {
                        // Fallback description built from the saved caption, so the tuner keeps
                        // its name when no meta provider is available.
                        dll = new NetProviders.MetaProvider(caption, devid, "unknow", false);
                    }
                    newobj.DeviceInfo = new DeviceInfoWrapper(dll, devid.m_ID.IsNetDevice);
                    obj = newobj;
                    break;
            }
            // Loading after construction lets each node read its own settings and recurse into its
            // ports.
            if (obj != null) obj.Load(ini, key);
            return obj;
        }

        public virtual void UpdateProviderParamsFromTree(TvSourceItem child, Provider prov)
        {
        }

        public virtual void GetProviders(List<Provider> list, EGetProvidersType type)
        {
            for (int i = 0; i < this.GetPortCount(); i++)
            {
                if (this.GetPort(i) != null)
                {
                    this.GetPort(i).GetProviders(list, type);
                }
            }
        }

        public virtual string GetToolTip()
        {
            return "";
        }

        /// <summary>
        /// Starts at the parent, not at this node, and loops upward until a Tuner is found, so it
        /// requires a Tuner ancestor.
        /// </summary>
        public ProviderType GetTuner()
        {
            TvSourceItem it = this.GetParent();
            while (it.GetID() != EObjID.Tuner)
            {
                it = it.GetParent();
            }
            return (ProviderType)it;
        }
    }

    /// <summary>
    /// Описывает пункт "Главное устройство"
    /// </summary>
    public class ProviderType : TvSourceItem
    {
        /// <summary>
        /// Replaced whenever DeviceInfo is assigned, so identity follows the latest assigned device
        /// info.
        /// </summary>
        private DeviceIDWT _DeviceID;
        public DeviceInfoWrapper DeviceInfo
        {
            get
            {
                return m_DeviceInfo;
            }
            set
            {
                // Stores a new wrapper built from the value instead of the value itself, then
                // takes the device ID from that wrapper.
                m_DeviceInfo = new DeviceInfoWrapper(value);
                _DeviceID = m_DeviceInfo.m_ID;
            }
        }

        public DeviceID GetDeviceID()
        {
            return _DeviceID.m_ID;
        }

        /// <summary>
        /// The one provider returned by the default GetProviders(type), which ignores the type
        /// filter.
        /// </summary>
        protected Provider m_SignleProvider;
        // какой это провайдер - интринсик, плагин или сетевой
        DeviceInfoWrapper m_DeviceInfo;

        /// <summary>
        /// For non-network devices only, the state is reset to NotStarted and then raised to
        /// Started if any entry in enList strictly matches the dll name ID.
        /// </summary>
        public void ClearDeviceInfoStartedStateIfNotNetwork(List<BaseEngine.DeviceInfo.DevDllNameID> enList)
        {
            if (m_DeviceInfo != null && !m_DeviceInfo.IsNetProvider)
            {
                m_DeviceInfo.m_State = BaseEngine.DeviceInfo.EState.NotStarted;
                foreach (var en in enList)
                {
                    if (en.StrictSame(m_DeviceInfo.m_DllNameID))
                    {
                        // Plugin device loaded since it was found with this dll-name-id
                        m_DeviceInfo.m_State = BaseEngine.DeviceInfo.EState.Started;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the wrapper only on a strict dll name ID match; unlike the DeviceInfo setter,
        /// it leaves the stored device ID unchanged.
        /// </summary>
        public bool UpdateDeviceInfoIfSame(BaseEngine.DeviceInfo.DeviceInfo dev)
        {
            if (m_DeviceInfo == null) return false;

            if (m_DeviceInfo.m_DllNameID.StrictSame(dev.m_DllNameID))
            {
                m_DeviceInfo = new DeviceInfoWrapper(dev);
                return true;
            }
            return false;
        }

        public virtual ETunerTypes GetTunerType()
        {
            return _DeviceID.m_TunerType;
        }

        public DeviceIDWT GetDeviceIDWT()
        {
            return _DeviceID;
        }

        public virtual List<Provider> GetProviders(EGetProvidersType type)
        {
            var providers = new List<Provider>();
            if (m_SignleProvider != null) providers.Add(m_SignleProvider);

            return providers;
        }

        /// <summary>
        /// Port list of this tuner; it stays empty unless Load pads it or SetPort appends to it.
        /// </summary>
        protected List<TvSourceItem> m_TvSourceItems = new List<TvSourceItem>();

        /// <summary>
        /// Every tuner is parented to the manager root TvSourcesManager._m.
        /// </summary>
        public ProviderType(DeviceIDWT baseDevID) : base(TvSourcesManager._m)
        {
            _DeviceID = baseDevID;
        }

        public virtual void OnNewProviderTypeAdded(bool needScanIfNeed)
        {
        }

        public virtual bool IsDeviceFromThisType(DeviceID devID)
        {
            return GetDeviceID().IsSameNetBase(devID);
        }

        /// <summary>
        /// Uses the first provider's caption and falls back to the device info name only when that
        /// caption is exactly "", so a null caption from the provider is returned as it is.
        /// </summary>
        public virtual string GetCaption()
        {
            List<Provider> providers = GetProviders(EGetProvidersType.All);
            string Caption = "";
            if (providers.Count > 0 && providers[0] != null) Caption = providers[0].GetCaption();
            if (Caption == "" && m_DeviceInfo != null) Caption = m_DeviceInfo.Name;
            return Caption;
        }

        public virtual string GetScanCaption()
        {
            return GetCaption();
        }

        public virtual bool IsStoreProvidersInDiseqTreeManager()
        {
            return false;
        }

        public virtual bool IsNeedSubItemsInTree()
        {
            return false;
        }

        public virtual bool IsPossibleMoreOneProviders()
        {
            return true;
        }

        public virtual bool IsNetProvider()
        {
            return true;
        }

        public virtual bool ShowBasicDialog(MyDialogOwner owner, DialogResultAction result_action)
        {
            // Shows the dialog of the first normal, user or disabled provider; otherwise
            // result_action is called with false, so the caller's continuation still runs.
            var enums = EGetProvidersType.NormalProviders | EGetProvidersType.User | EGetProvidersType.Disabled;
            var providers = GetProviders(enums);
            if (providers.Count > 0 && providers[0].IsDialogPressent())
            {
                providers[0].ShowDialog(owner, result_action);
                return true;
            }
            else
            {
                if (result_action != null) result_action.Action(false);
            }
            return false;
        }

        public virtual void StartupInitSettingsAndUpdateProvidersIfNeed(List<Provider> UpdatedProviders)
        {
            List <Provider> providers = GetProviders(EGetProvidersType.NormalProviders);
            foreach (var provit in providers)
            {
                provit.StartupInitSettingsAndUpdateProvidersIfNeed(UpdatedProviders);
            }
        }

        public virtual bool IsRequestSetup()
        {
            List<Provider> providers = GetProviders(EGetProvidersType.NormalProviders);
            foreach (var provit in providers)
            {
                if (provit.IsRequestSetup()) return true;
            }
            return false;
        }

        public override EObjID GetID()
        {
            return EObjID.Tuner;
        }

        public override int GetPortCount()
        {
            return m_TvSourceItems.Count;
        }

        public override void SetPort(int idx, TvSourceItem child)
        {
            // An index equal to Count appends: with two ports, index 2 adds a third and index 3 is
            // ignored.
            if (idx > m_TvSourceItems.Count || idx < 0) return;
            if (idx == m_TvSourceItems.Count)
            {
                m_TvSourceItems.Add(child);
            }
            else
            {
                m_TvSourceItems[idx] = child;
            }
        }

        public override TvSourceItem GetPort(int idx)
        {
            return idx < m_TvSourceItems.Count ? m_TvSourceItems[idx] : null;
        }

        public override void ShowDialog(MyDialogOwner owner, DialogResultAction result_action)
        {
            ShowBasicDialog(owner, result_action);
        }

        public override void UpdateProviderParamsFromTree(TvSourceItem child, Provider prov)
        {
            // The tree parent rebinds the provider to this tuner node.
            prov.SetProviderType(this);
        }

        public override string GetToolTip()
        {
            var providers = GetProviders(EGetProvidersType.All);
            if (providers.Count > 0)
            {
                return providers[0].GetToolTip();
            }
            return base.GetToolTip();
        }


        //-------------------------------------- Tree Menu -------------------------------
        internal override void CreateMenuTree(MenuTree.Item item, MenuTree.EMode mode)
        {
            var menutree = new MenuTree.Item();
            // Tuner4 marks a started device; Tuner2 covers every other state, including no device
            // info.
            menutree.ImageIndex = (m_DeviceInfo != null && m_DeviceInfo.m_State == BaseEngine.DeviceInfo.EState.Started) ? MenuTree.EImages.Tuner4 : MenuTree.EImages.Tuner2;
            menutree.Text = GetCaption();
            menutree.Tag = this;

            m_TreeNode = menutree;

            // Tree mode adds one node and gives it children only if IsNeedSubItemsInTree; other
            // modes build one node per tuner from its providers and add nothing when there are
            // none.
            if (mode == MenuTree.EMode.Tree)
            {
                item.Nodes.Add(menutree);
                // make subdir 
                if (IsNeedSubItemsInTree())
                {
                    base.CreateMenuTree(menutree, mode);
                }
            }
            else
            {
                // Compose list for scan/update: check the providers
                var prlist = new List<Provider>();
                GetProviders(prlist, EGetProvidersType.NormalProviders | EGetProvidersType.User);
                if (prlist.Count == 0) return;

                // With one provider the node stands for that provider, so m_TreeNode no longer
                // points at it.
                if (prlist.Count == 1)
                {
                    // for 1 provider, do not create subdir, because is ability to differentiate to which provider update to
                    menutree.Tag = prlist[0];
                    menutree.Text = prlist[0].GetCaption();
                    m_TreeNode = null;
                }
                else
                {
                    // 2 or more providers, create subdir with providers
                    menutree.Text = GetScanCaption();

                    foreach (var prit in prlist)
                    {
                        var newcat = new MenuTree.Item();
                        newcat.Text = prit.GetCaption();
                        newcat.Tag = prit;
                        menutree.Nodes.Add(newcat);
                    }
                }
                item.Nodes.Add(menutree);
            }
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            // Order in the shared key: base ID and child ports first, then each provider's
            // settings, then PortCount, DevID and Caption; DeviceInfo must already be set for the
            // caption.
            base.Save(ini, key);

            // save providers params (wo childs)
            List<Provider> providers = GetProviders(EGetProvidersType.All);
            foreach (var p in providers)
            {
                p.Save(ini, key);
            }

            ini.WriteInt(key, "PortCount", GetPortCount());
            ini.WriteDeviceID(key, "DevID", _DeviceID);
            ini.WriteString(key, "Caption", DeviceInfo.Name);
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            // A missing PortCount reads as 1.
            int cnt = ini.ReadInt(key, "PortCount", 1);

            // load providers params (wo childs)
            var providers = GetProviders(EGetProvidersType.All);
            foreach (var p in providers)
            {
                p.Load(ini, key);
            }

            // Pads only an empty list when sub-items are used, always at least one slot; PortCount
            // 3 gives three null slots that base.Load fills from key_0 to key_2, and an already
            // filled list ignores the stored count.
            if (m_TvSourceItems.Count == 0 && IsNeedSubItemsInTree())
            {
                if (cnt < 1) cnt = 1;
                for (int i = 0; i < cnt; i++)
                {
                    m_TvSourceItems.Add(null);
                }
            }

            base.Load(ini, key);
        }


        public override void GetProviders(List<Provider> list, EGetProvidersType type)
        {
            // Tuners whose providers live in the tree gather them from child nodes; all others
            // return their own list.
            if (IsStoreProvidersInDiseqTreeManager())
            {
                base.GetProviders(list, type); // for MultiStream and conditional access
            }
            else
            {
                List<Provider> locallist = GetProviders(type);
                list.AddRange(locallist);
            }
        }
    }

    public class BaseNetProviderType : ProviderType
    {
        /// <summary>
        /// Offset applied to the EPG of this source's channels; persisted as whole minutes under
        /// "EpgShift".
        /// </summary>
        public TimeSpan ProviderEpgShift => m_ProviderEpgShift;
        protected TimeSpan m_ProviderEpgShift = TimeSpan.Zero;

        /// <summary>
        /// Name the user gave the source in its settings; empty for the family's own caption.
        /// </summary>
        protected string m_UserCaption = "";

        public BaseNetProviderType(DeviceIDWT baseDevID) : base(baseDevID)
        {
        }

        public virtual void SetUserCaption(string caption)
        {
            // Null becomes "", and surrounding spaces are trimmed, so a blank name falls back to
            // the inherited caption.
            m_UserCaption = caption == null ? "" : caption.Trim();
        }

        public override string GetCaption()
        {
            return string.IsNullOrEmpty(m_UserCaption) ? base.GetCaption() : m_UserCaption;
        }

        internal override void Save(ProvidersConfigFile ini, string key)
        {
            base.Save(ini, key);
            ini.WriteString(key, "UserCaption", m_UserCaption);
            ini.WriteInt(key, "EpgShift", (int)m_ProviderEpgShift.TotalMinutes);
        }

        internal override void Load(ProvidersConfigFile ini, string key)
        {
            // Minutes are read back as an integer; saving truncated the shift to whole minutes, so
            // a 90-second shift returns as 1 minute.
            m_ProviderEpgShift = TimeSpan.FromMinutes(ini.ReadInt(key, "EpgShift", 0));
            m_UserCaption = ini.ReadString(key, "UserCaption", "");

            base.Load(ini, key);
        }

        // Сразу меняются сдвиги всех каналов. НО получается, каналы, которые уже кэшированны в памяти - не меняют.
        public void SetProviderEpgShiftAndUpdateChannels(TimeSpan v)
        {
            // Only the change is applied: moving from 60 to 90 minutes adds 30 minutes to each
            // affected channel; an unchanged value returns at once.
            TimeSpan delta = v - m_ProviderEpgShift;
            if (delta == TimeSpan.Zero) return;

            m_ProviderEpgShift = v;

            var providers = GetProviders(EGetProvidersType.All);
            if (providers != null)
            {
                var to = new SaveParameters();
                to.bIncludeExt = false;
                to.bIncludeTrees = false;

                // save parameters for all dev items in list (just by bIncludeExt)
                foreach (var prov in providers)
                {
                    bool bTunerFirstTimeReach = false;
                    var en = ChannelList._m.GetDevGroup(prov.GetDeviceID().All);
                    if (en != null)
                    {

                        foreach (var item in en.Channels)
                        {
                            // Channels whose EPG shift the user set by hand keep it.
                            if (!item.IsUserChangedFlag(EUserChangedFlags.EpgShift))
                            {
                                // The EPG storage is told about the new offset before the
                                // channel's own field is updated.
                                EPG.EpgInstance.MainStorage.OnApplayTimeOffsetChanges(item, item.m_EpgShift + delta);
                                item.m_EpgShift += delta;
                                bTunerFirstTimeReach = true;
                            }
                        }
                    }

                    // Only devices that actually had a channel changed are queued, and saving
                    // skips extended data and trees.
                    if (bTunerFirstTimeReach)
                        to.DevIDList.Add(prov.GetDeviceID().All);
                }

                if (to.DevIDList.Count > 0)
                {
                    ChannelList._m.Save(to);
                }
            }
        }

        public virtual bool IsUserCaption() // определяется, есть ли надпись в диалоге для пользовательского ввода, если да, то добавляется rec_title и multi_user, на которые распространяется ExtRec.name_format
        {
            // Requires at least one provider, and the first one must be a BaseNetProvider.
            return ((BaseNetProvider)GetProviders(EGetProvidersType.All)[0]).IsUserCaption();
        }

        public virtual VOD.IVodSource ProviderExtApi_GetVodSource()
        {
            return null;
        }
        public virtual VOD.IVodSource ProviderExtApi_GetSeriesSource()
        {
            return null;
        }

    }
}
