/*
 * Root of the tuner tree. Its ports are the tuner provider types held in m_Tuners. LoadTree and
 * SaveTree read and write the whole tree through an ini-style config file. UpdateTunersList binds
 * tuners to the devices reported as started, and tuners that cannot be bound move to
 * m_LostedTuners. SaveTree writes the lost tuners after the live ones, so they are read back like
 * any other tuner on the next load. The static instance _m is the shared entry point for the
 * lookups that map a channel ID to the provider that can tune it.
 */
using System;
using System.Collections.Generic;
using BaseTypes;
using NoPCL;
using ExchangeHub;
using BaseEngine.DeviceInfo;
using Providers.Devices;
using Tools;
using Providers.TvSourcesTemplates;
using Providers.Satellite;

namespace Providers
{
    public class TvSourcesManager : TvSourceItem
    {
        /// <summary>
        /// The live tuners, used as the ports of this root object. The lookups below call methods
        /// on their elements directly and so expect no null entries once LoadTree has finished.
        /// </summary>
        private List<ProviderType> m_Tuners = new List<ProviderType>();
        /// <summary>
        /// Tuners from the file that matched no started device. They are kept so SaveTree can write
        /// them back, and they are rebuilt only from the file on each LoadTree.
        /// </summary>
        private List<ProviderType> m_LostedTuners = new List<ProviderType>();
        /// <summary>
        /// Reset to false just before base.Load, so only a change made during loading decides
        /// whether UpdateTunersList may rebind unmatched tuners by tuner type alone.
        /// </summary>
        internal bool m_bImportMode = false;

        #region TvSourceItem


        public TvSourcesManager()
            : base(null)
        {
        }

        public override EObjID GetID()
        {
            return EObjID.Manager;
        }

        public override int GetPortCount()
        {
            return m_Tuners.Count;
        }
        public override TvSourceItem GetPort(int idx)
        {
            // Returns null for an index past the end. A negative index throws from the list.
            return idx < m_Tuners.Count ? m_Tuners[idx] : null;
        }
        /// <summary>
        /// An index equal to Count appends. Otherwise a null child removes the entry and shifts
        /// later ones down, and a non-null child replaces it. Any other out-of-range index throws,
        /// and a child that is not a ProviderType fails the cast.
        /// </summary>
        public override void SetPort(int idx, TvSourceItem child)
        {
            if (m_Tuners.Count == idx)
            {
                m_Tuners.Add((ProviderType)child);
            }
            else
            {
                if (child == null)
                {
                    m_Tuners.RemoveAt(idx);
                }
                else
                {
                    m_Tuners[idx] = (ProviderType)child;
                }
            }
        }

        #endregion
        #region Async

        public void LoadTree(PclFolder folder, string shortfname, bool fromUI)
        {
            // A null or empty file name selects the default tree file in the application data
            // folder, and the folder argument is ignored in that case.
            if (String.IsNullOrEmpty(shortfname))
            {
                shortfname = "DiseqTree.ini";
                folder = PEMain.st.InitParameters.ApplicationDataPath;
            }
            ProvidersManager.DisabledProvidersData.SetConfigPath(folder);

            m_bImportMode = false;

            ProvidersManager._m.g_Log.WriteLine("");
            ProvidersManager._m.g_Log.WriteLine("LoadTree " + shortfname);

            // Both lists are cleared so each call is a full reload and nothing survives from the
            // previous tree.
            m_Tuners.Clear();
            m_LostedTuners.Clear();
            TvSourcesTemplateManager.FirstLoad();

            ProvidersConfigFile ini = new ProvidersConfigFile(folder.OpenFileInfo(shortfname));
            int cnt = ini.ReadInt("Main", "TunerCount", 0);
            // Null placeholders make GetPortCount equal to the stored TunerCount before base.Load
            // runs. Slots that stay null are dropped just below.
            for (int i = 0; i < cnt; i++)
            {
                m_Tuners.Add(null);
            }

            base.Load(ini, "Tuner");

            if (m_bImportMode)
            {
                ProvidersManager._m.g_Log.WriteLine("Import from old version");
            }

            // The i-- after RemoveAt re-checks the slot that the next element shifted into. For
            // example, [A, null, null, B] becomes [A, B].
            for (int i = 0; i < m_Tuners.Count; i++)// remove empties
            {
                if (m_Tuners[i] == null) m_Tuners.RemoveAt(i--);
            }
            // Duplicates are removed before matching against devices. UpdateTreeObjects runs only
            // once the tuner list is final.
            CheckDoublesOfTuners();
            UpdateTunersList(m_bImportMode, fromUI);
            UpdateTreeObjects();


            ProvidersManager._m.g_Log.WriteLine(String.Format("Loaded {0} tuners {1} losted", m_Tuners.Count, m_LostedTuners.Count));
        }

        public void SaveTree(PclFolder folder, string shortfname)
        {
            // When saving is switched off the call returns without writing or logging anything.
            if (PEMain.st.g_bSkipAnyDataSaving)   return;
            if (String.IsNullOrEmpty(shortfname))
            {
                shortfname = "DiseqTree.ini";
                folder = PEMain.st.InitParameters.ApplicationDataPath;
            }

            ProvidersManager._m.g_Log.WriteLine("");
            ProvidersManager._m.g_Log.WriteLine(String.Format("SaveTree {0} tuners to {1}", m_Tuners.Count, shortfname));

            // Refreshes every provider's params from the tree and re-initialises ProvidersManager
            // before anything is written.
            UpdateTreeObjects();

            // The tree is written to a fresh temporary file, so keys from a larger earlier tree do
            // not survive, and that file replaces the old one only once it has been saved.
            string tmpfname = shortfname + ".tmp";
            folder.DeleteFile(tmpfname);
            try
            {
                ProvidersConfigFile ini = new ProvidersConfigFile(folder.OpenFileInfo(tmpfname));

                // записать в _folder параметры из состояния объектов

                ini.WriteInt("Main", "TunerCount", GetPortCount() + m_LostedTuners.Count);
                // The total written above counts the lost tuners too, so a later LoadTree creates
                // slots for them.
                base.Save(ini, "Tuner");

                ini.WriteInt("Tuner", "ID", (int)GetID());


                // Lost tuners are numbered after the live ports. For example, 3 live tuners and 2
                // lost ones give TunerCount 5, with the lost ones written as Tuner_3 and Tuner_4.
                // A null lost entry is counted but not written, and it comes back as an empty slot
                // that LoadTree removes.
                for (int i = 0; i < m_LostedTuners.Count; i++)
                {
                    if (m_LostedTuners[i] != null)
                    {
                        string key = "Tuner_" + (i + GetPortCount()).ToString();
                        m_LostedTuners[i].Save(ini, key);
                    }

                }

                // The old file is replaced only when the save reports success. Otherwise it stays
                // as it was and the temporary file is left behind.
                if (ini.Save())
                    folder.OpenFileInfo(tmpfname).MoveTo(folder.OpenFileInfo(shortfname));

                Providers.IPTV.M3uLocalCopes.KillAllOldsFiler();
            }
            catch
            {
                // Any exception, including one from the move, is only logged, and the caller gets
                // no signal of it.
                ProvidersManager._m.g_Log.WriteLine("Crash in SaveTree!!!");
            }
            ProvidersManager._m.g_Log.WriteLine("");

        }

        /// <summary>
        /// Compares every pair of device IDs and removes the later match, so the first occurrence
        /// in list order survives. For example, [A1, B, A2] loses A2 when i is 0. The k-- re-checks
        /// the slot that shifted down.
        /// </summary>
        private void CheckDoublesOfTuners()
        {
            for (int i = 0; i < m_Tuners.Count; i++)
            {
                for (int k = 0; k < m_Tuners.Count; k++)
                {
                    if (i != k && m_Tuners[i].GetDeviceID().Compare(m_Tuners[k].GetDeviceID()) == 0)
                    {
                        ProvidersManager._m.g_Log.WriteLine("remove tuner double: " + m_Tuners[k].GetCaption());
                        m_Tuners.RemoveAt(k--);
                    }
                }
            }
        }

        /// <summary>
        /// Runs in two passes over the started devices. The first binds each tuner to the device
        /// with an equal ID and drops tuners that match none. The second creates a provider type
        /// for each device no tuner matched, skipping any device for which the factory returns
        /// null. Always returns true.
        /// </summary>
        private bool UpdateTunersList(bool bImportMode, bool ui)
        {
            List<DeviceInfoWrapper> devList = DeviceInfoWrapper.GetDeviceList(DeviceInfoWrapper.EGetParams.OnlyStarted, ui);

            // remove not exist
            for (int i = 0; i < m_Tuners.Count; i++)
            {
                bool bFound = false;

                foreach (DeviceInfoWrapper info in devList)
                {
                    if (info.m_ID.m_ID.Compare(m_Tuners[i].GetDeviceID()) == 0)
                    {
                        m_Tuners[i].DeviceInfo = info;
                        bFound = true;
                        break;
                    }
                }

                if (!bFound)
                {
                    ProvidersManager._m.g_Log.WriteLine("Tuner not founded in dev list. " + m_Tuners[i].GetCaption());
                    // In import mode a non-network tuner is bound to the first started device of
                    // the same tuner type, so a device that moved to another port still keeps its
                    // settings.
                    if (bImportMode)//	find tunertype, assumed change usb port for device
                    {
                        if (!m_Tuners[i].GetDeviceID().IsNetDevice)
                        {
                            foreach (DeviceInfoWrapper info in devList)
                            {
                                if (info.m_ID.m_TunerType == m_Tuners[i].GetTunerType())
                                {
                                    ProvidersManager._m.g_Log.WriteLine("Tuner connected to " + info.Name);
                                    m_Tuners[i].DeviceInfo = info;
                                    bFound = true;
                                    break;
                                }
                            }
                        }
                    }

                    if (!bFound)
                    {
                        // Only tuners that are not network providers are kept as lost; network
                        // ones are simply dropped. The i-- then keeps the loop on the shifted
                        // slot.
                        if (!m_Tuners[i].IsNetProvider()) m_LostedTuners.Add(m_Tuners[i]);
                        m_Tuners.RemoveAt(i--);
                    }
                }
            }


            foreach (DeviceInfoWrapper info in devList)
            {
                string Name = info.Name;

                //find new devices...

                int idx = -1;

                // The idx == -1 test ends the scan at the first tuner with a matching ID.
                for (int i = 0; idx == -1 && i < m_Tuners.Count; i++)
                {
                    if (info.m_ID.m_ID.Compare(m_Tuners[i].GetDeviceID()) == 0)
                    {
                        idx = i;
                        m_Tuners[i].DeviceInfo = info;
                    }
                }

                if (idx == -1)// new device, not found in settings yet
                {
                    ProviderType pt = NetProviders.CreateProviderTypeDeviceID(info.m_ID);

                    if (pt != null)
                    {
                        pt.DeviceInfo = info;
                        m_Tuners.Add(pt);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Ranks network providers at 300, devices whose info reports API version 200 or higher at
        /// 200, and all others at 100.
        /// </summary>
        private static int ui_GetTunerSortIndex(ProviderType x)
        {
            if(x.IsNetProvider()) return 300;
  
            if(x.DeviceInfo!=null && x.DeviceInfo.m_Info!=null&&x.DeviceInfo.m_Info.m_ApiVersion>=200) 
            {
                return 200;
            }

            return 100;
        }

        /// <summary>
        /// The rank difference is negated so higher ranks sort first, and equal ranks are ordered
        /// by caption. For example, a network provider sorts before an API-200 device, which sorts
        /// before any other tuner.
        /// </summary>
        static int ui_stCompareTuners(ProviderType xt,ProviderType yt)
        {
            int cmp = ui_GetTunerSortIndex(xt)-ui_GetTunerSortIndex(yt);
            if(cmp!=0)return -cmp;
            return String.Compare(xt.GetCaption(),yt.GetCaption());
        }

        private void ui_SortTuners()
        {
            m_Tuners.Sort(ui_stCompareTuners);
        }

        /// <summary>
        /// The same list is first refreshed provider by provider and then handed to
        /// ProvidersManager. Only normal and user providers are included.
        /// </summary>
        public void UpdateTreeObjects()
        {
            List<Provider> list = new List<Provider>();
            GetProviders(list, EGetProvidersType.NormalProviders | EGetProvidersType.User);

            foreach (Provider provider in list)
            {
                provider.UpdateProviderParamsFromTree();
            }

            ProvidersManager._m.InitFromTvSources(list);
        }

        /// <summary>
        /// Searches depth-first and returns the first Positioner found, which may be obj itself.
        /// Null ports are skipped, and null is returned when there is none.
        /// </summary>
        TvSourceItem FindPositionerObject(TvSourceItem obj)
        {
            if (obj.GetID() == EObjID.Positioner) return obj;
            else
            {
                for (int i = 0; i < obj.GetPortCount(); i++)
                {
                    if (obj.GetPort(i) != null)
                    {
                        TvSourceItem item = FindPositionerObject(obj.GetPort(i));
                        if (item != null) return item;
                    }
                }
            }
            return null;
        }
        public bool IsDiseqPositioner()
        {
            return FindPositionerObject(this) != null;
        }
        public void ShowDiseqPositionerDialog(ProvidersEngine.MyDialogOwner owner)
        {
            TvSourceItem pos = FindPositionerObject(this);
            if (pos == null) return;
            pos.ShowDialog(owner, null);
        }

        /// <summary>
        /// Steps run in this order. The device is registered as enabled, the tuner is appended, and
        /// UpdateTunersList binds it to its started device, removing it if no started device
        /// matches. The tree is then saved to the default file, and only after that is the tuner
        /// notified.
        /// </summary>
        public void AddNewNetProviderTuner(ProviderType tuner, bool needScanIfNeed)
        {
            EnabledNetDevicesList.AddNewNetProvider(tuner.DeviceInfo);
            m_Tuners.Add(tuner);
            UpdateTunersList(false, true);
            SaveTree(null,null);
            tuner.OnNewProviderTypeAdded(needScanIfNeed);
        }

        /// <summary>
        /// Returns the first provider in list order that passes the checks for the given mode, or
        /// null. Full2 also requires an equal device ID. Every mode except LookNetProvider requires
        /// the tuner type to match. For satellite providers, FirstLnb checks nothing more,
        /// OnlyPosition also requires an equal orbital position, and the remaining modes also
        /// require an equal LNB switch port.
        /// </summary>
        Provider FindNodeForChannel(List<Provider> list, BaseTypes.ChannelID id, BaseTypes.ETunerTypes type, TvSourceItem.EObjectFindMode mode)
        {
            if (mode == TvSourceItem.EObjectFindMode.LookNetProvider)
            {
                // Only channels whose device is a network device can match this way. The
                // comparison uses the network base IDs on both sides, so any provider sharing that
                // base matches.
                if(!id.m_DevID.IsNetDevice) return null;
                DeviceID item_id2 = id.m_DevID.GetNetBaseDeviceID();
                foreach (Provider provider in list)
                {
                    DeviceID provider_id = provider.GetDeviceID();
                    if (provider_id.IsNetDevice)
                    {
                        provider_id = provider.GetDeviceID();
                        provider_id =provider_id.GetNetBaseDeviceID();
                        if (provider_id.Compare(item_id2) == 0)
                        {
                            return provider;
                        }
                    }
                }
            }
            else
            {
                foreach (Provider provider in list)
                {

                    if (mode == TvSourceItem.EObjectFindMode.Full2)
                    {
                        DeviceID provider_id = provider.GetDeviceID();
                        if (provider_id.Compare(id.m_DevID) != 0)
                            continue;
                    }

                    if (provider.GetTunerType() == type)
                    {
                        if (type == BaseTypes.ETunerTypes.tDvbS && provider is SatelliteTunerProvider)
                        {
                            SatelliteTunerProvider prov = (SatelliteTunerProvider)provider;

                            // For example, take a channel at position 130 on LNB port 2.
                            // OnlyPosition accepts a satellite provider at 130 on any port, while
                            // AnyDevice2 accepts only one at 130 on port 2.
                            if (mode != TvSourceItem.EObjectFindMode.FirstLnb)
                            {
                                if (provider.ProviderParams.m_AngularPositionX10 != id.Position)
                                {
                                    continue;
                                }
                            }
                            if (mode != TvSourceItem.EObjectFindMode.FirstLnb && mode != TvSourceItem.EObjectFindMode.OnlyPosition)
                            {
                                if (prov.SwitchPort != id.LnbPort)
                                {
                                    continue;
                                }
                            }
                        }
                        return provider;
                    }
                }
            }
            return null;
        }
		/// <summary>
		/// Appends ProvidersManager's user provider unless a provider with the internet TV user
		/// device ID is already in the list, so it is never added twice.
		/// </summary>
		void AddUserListIfNotInList(List<Provider> list)
		{
			foreach (Provider provider in list)
			{
                if (provider.GetDeviceID().Compare(VirtualDevID.g_InternetTVUserDeviceID.m_ID) == 0)
				{
					return;
				}
			}
            list.Add(ProvidersManager._m.UserItvFakeProvider);
		}

        /// <summary>
        /// Tries the modes from strictest to loosest and returns the first hit. The order is exact
        /// device, network base device, any device with the same position and LNB, position only,
        /// and finally the first satellite provider of the right tuner type.
        /// </summary>
        public Provider FlexyFindProviderForChannelID(BaseTypes.ChannelID id, BaseTypes.ETunerTypes tuner_type, TvSourceItem.EObjectFindMode mode)
        {
            List<Provider> list = new List<Provider>();
            GetProviders(list, EGetProvidersType.All);
            AddUserListIfNotInList(list);


            Provider node;
            node = FindNodeForChannel(list, id, tuner_type, TvSourceItem.EObjectFindMode.Full2);
            if (node != null) return node;

            // ✓ поиск по паре - сеть и провайдер сети
            {
                node = FindNodeForChannel(list, id, tuner_type, TvSourceItem.EObjectFindMode.LookNetProvider);
                if (node != null) return node;
            }

            node = FindNodeForChannel(list, id, tuner_type, TvSourceItem.EObjectFindMode.AnyDevice2);
            if (node != null) return node;

            node = FindNodeForChannel(list, id, tuner_type, TvSourceItem.EObjectFindMode.OnlyPosition);
            if (node != null) return node;

            node = FindNodeForChannel(list, id, tuner_type, TvSourceItem.EObjectFindMode.FirstLnb);
            if (node != null) return node;

            return node;
        }

        /// <summary>
        /// Returns true as soon as any non-null tuner has one of the listed tuner types.
        /// </summary>
        public bool IsRequestDVBTables()
        {
            foreach (ProviderType pt in m_Tuners)
            {
                if (pt == null) continue;
                switch (pt.GetTunerType())
                {
                    case ETunerTypes.tDvbS:
                    case ETunerTypes.tDvbT:
                    case ETunerTypes.tDvbT2:
                    case ETunerTypes.tInternetTV:
                    case ETunerTypes.tDvbC:
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true on the second DVB-S tuner, without scanning the rest.
        /// </summary>
        public bool IsMoreThenOneSatellite()
        {
            int i = 0;
            foreach (ProviderType pt in m_Tuners)
            {
                if (pt.GetTunerType() == ETunerTypes.tDvbS)
                {
                    i++;
                    if (i > 1) return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first tuner whose device ID is equal, or null when none is.
        /// </summary>
        public ProviderType GetTunerForDevice(BaseTypes.DeviceID devID)
        {
            for (int i = 0; i < m_Tuners.Count; i++)
            {
                if (m_Tuners[i].GetDeviceID().Compare(devID) == 0)
                {
                    return m_Tuners[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a list of params for the providers that can receive the same channel. A null
        /// provider returns null rather than an empty list. Outside the dual-tuner case in the pro
        /// version, the result is at most one clone of v's own params.
        /// </summary>
        public List<BaseEngine.ProviderParams> FindSameDiseqTreeItems(Provider v, BaseTypes.ChannelID channelID, bool dualTuner)
        {
            List<BaseEngine.ProviderParams> ar = new List<BaseEngine.ProviderParams>();

            if (v == null) return null;

            ETunerTypes tunerType = v.GetTunerType();
            if (!dualTuner || !PEMain.st.InitParameters.bIsProVersion)
            {
                //ShowSingle
                BaseEngine.ProviderParams diseqcItem = v.ProviderParams;
                if (diseqcItem != null)
                    ar.Add(diseqcItem.Clone());
                return ar;
            }
            else
            {
                // search main tuner for device
                ProviderType pt = null;
                if (v != null)
                    foreach (ProviderType tuner in m_Tuners)
                    {
                        // The main tuner is the first tuner type that claims v's device. Without
                        // one, the result is empty.
                        if (tuner.IsDeviceFromThisType(v.GetDeviceID()))
                        {
                            pt = tuner;
                            break;
                        }
                    }

                if (pt == null) return ar;

                if (pt is SatelliteTunerProviderType)
                {
                    foreach (ProviderType tuner in m_Tuners)
                    {
                        if (tuner is SatelliteTunerProviderType)
                        {
                            List<Provider> list = new List<Provider>();
                            tuner.GetProviders(list, EGetProvidersType.All);
                            // Every satellite tuner type is searched with PositionAndLnb, so each
                            // one contributes at most one provider, namely the first with the
                            // channel's position and LNB port.
                            Provider node = FindNodeForChannel(list, channelID, tunerType, TvSourceItem.EObjectFindMode.PositionAndLnb);
                            if (node != null)
                            {
                                ar.Add(node.ProviderParams.Clone());
                            }
                        }
                    }
                }
                else if (pt is DvbTunerProviderType)
                {
                    // for cable and ground tv, finds only one transponder all
                    CTransponderListID transponderMainTuner = ((DvbTunerProviderType)pt).GetSingleProviderTransponderID();

                    // The main tuner's own single provider always comes first.
                    BaseEngine.ProviderParams dip = ((DvbTunerProviderType)pt).GetSingleTunerProvider().ProviderParams;
                    if (dip != null) ar.Add(dip.Clone());

                    foreach (ProviderType tuner in m_Tuners)
                    {
                        // Only other DVB tuners of v's exact tuner type are considered.
                        if (tuner is DvbTunerProviderType && tuner.GetTunerType() == v.GetTunerType() && tuner != pt)
                        {
                            DvbTunerProviderType ctp = (DvbTunerProviderType)tuner;
                            // get params for a single provider - search for same frequency..
                            // another tuner with the same frequency..
                            if (ctp.GetSingleProviderTransponderID() != null && transponderMainTuner != null)
                                if (!ctp.GetSingleProviderTransponderID().IsSame(transponderMainTuner)) continue;

                            dip = ctp.GetSingleTunerProvider().ProviderParams;
                            if (dip != null) ar.Add(dip.Clone());
                        }
                    }
                }

                // Falls back to v's own params when nothing else was found. Here the original
                // object is added, not a clone.
                if (ar.Count == 0)
                {
                    BaseEngine.ProviderParams diseqcItem = v.ProviderParams;
                    if (diseqcItem != null)
                        ar.Add(diseqcItem);
                }
                return ar;
            }
        }
		public static bool IsGoodDeviceForSimple(DeviceInfoWrapper info)
		{
            if (info.IsNetProvider) return true;
			// A device qualifies when it is a network provider or when its DLL name ID equals bda
			// once Tools.CfgString.ToLower has been applied.
			string s = Tools.CfgString.ToLower(info.m_DllNameID.DllNameID);
			return s=="bda";
		}


		/// <summary>
		/// Stops at the first tuner that fails. A tuner fails when its device does not qualify, or
		/// when port 0 is set and it has more than one port or port 0 is a positioner or a switch.
		/// More than ten qualifying tuners also fail. For example, eleven plain bda tuners give
		/// false at the eleventh.
		/// </summary>
		public bool IsGoodForSimple()
		{
            bool ok = true;

            int totalTuners = 0;
			for (int i = 0; ok && i < m_Tuners.Count; i++)
			{
				if (!IsGoodDeviceForSimple(m_Tuners[i].DeviceInfo))
				{
					ok = false;
				}
				else
				{
					{
						// не должно быть устройств с 2 тюнерами
						if (m_Tuners[i].GetPortCount() > 0 && m_Tuners[i].GetPort(0) != null)
						{
							if (m_Tuners[i].GetPortCount() > 1)
							{
								ok = false;
							}
							if (m_Tuners[i].GetPort(0).GetID() == EObjID.Positioner || 
							    m_Tuners[i].GetPort(0).GetID() == EObjID.Switch)
							{
								ok = false;
							}
						}
                        if (ok)
                        {
                            totalTuners++;
                            if (totalTuners > 10)
                            {
                                ok = false;
                            }
                        }
					}
				}
			}
            return ok;
		}

        public List<ProviderType> GetNotComplitedTuners()
        {
            List<ProviderType> b = new List<ProviderType>();
            foreach (ProviderType tuner in m_Tuners)
             {
                // TemplateM3uListProviderType always answers false to IsRequestSetup, so template
                // tuners never appear in this list.
                if (tuner.IsRequestSetup())
                {
                    b.Add(tuner);
                }
            }
            return b;
        }

        public void StartupInitSettingsAndUpdateProvidersIfNeed(List<Provider> updateList)
        {
            // Skipped entirely when g_bIsNotSameOS is set. Otherwise each tuner type may append
            // providers to the caller's list.
            if (PEMain.st.g_bIsNotSameOS) return;
            foreach (ProviderType pt in m_Tuners)
            {
                pt.StartupInitSettingsAndUpdateProvidersIfNeed( updateList);
            }
        }
        public void StartupInitSettingsAndUpdateProvidersIfNeed_FromStartApplication(ProvidersEngine.MyDialogOwner parent)
        {
            List<Provider> p=new List<Provider>();
            StartupInitSettingsAndUpdateProvidersIfNeed(p);
            if (p.Count > 0)
            {
                List<Task> tasks = new List<Task>();
                // All providers share one task list, which goes to TaskManager only if something
                // was added to it.
                foreach (Provider provider in p) provider.ScanOrUpdate(parent, tasks, false);
                if(tasks.Count>0)TaskManager._m.AddTasks(tasks);
            }
        }

        /// <summary>
        /// Returns a new list, so callers can change it without touching m_Tuners.
        /// </summary>
        public List<ProviderType> GetProvidersForDeviceOptions()
        {
            List<ProviderType> b = new List<ProviderType>();
            for(int i=0;i<m_Tuners.Count;i++)
            {
                b.Add(m_Tuners[i]);
            }
            return b;
        }
        // need for backward compability
        public ChannelID TryUpdateChannelID(ChannelID ID, ETunerTypes type)
        {
            // Only m_DevID may change. The same ID is returned whether or not a provider was
            // found.
            Provider node = FlexyFindProviderForChannelID(ID,type, EObjectFindMode.Full2);
            if( node!=null)
            {
                ID.m_DevID = node.GetDeviceID();
                return ID;
            }
            return ID;
        }

        public static TvSourcesManager _m = new TvSourcesManager();

        public void StartDevicesAndUpdateTuners()
        {
            
            // Reads the non-network devices that were enabled before and starts them by DLL name
            // ID before asking which devices exist now.
            List<DeviceInfo> wasEnabled = EnabledOtherDevicesList.ReadOtherDeviceList(true, false);
            List<DevDllNameID> enumList = new List<DevDllNameID>();
            foreach (DeviceInfo z in wasEnabled)
            {
                enumList.Add(z.m_DllNameID);
            }

            PEMain.st.BackApi.StartNotNetworkDevices(enumList);
            List<DeviceInfo> nowInfoList = PEMain.st.BackApi.GetNotNetworkDeviceList(true);

            List<DeviceInfo> newListEnabled = new List<DeviceInfo>();
    
            foreach (ProviderType pt in m_Tuners)
            {
                // Started state is cleared on every tuner type first, so only the devices reported
                // now are marked again below.
                pt.ClearDeviceInfoStartedStateIfNotNetwork(enumList);
            }

            foreach (DeviceInfo di in nowInfoList)
            {
                // A device reported in state None is treated as started, and only the first tuner
                // type that accepts it is updated.
                if(di.m_State==EState.None)di.m_State=EState.Started;

                foreach (ProviderType pt in m_Tuners)
                {
                    if (pt.UpdateDeviceInfoIfSame(di))
                    {
                        break;
                    }
                }
                for (int i = 0; i < wasEnabled.Count; i++)
                {
                    // Each device reported now is removed from the old list, and only the first
                    // StrictSame match goes.
                    if (wasEnabled[i].m_DllNameID.StrictSame(di.m_DllNameID))
                    {
                        wasEnabled.RemoveAt(i);
                        break;
                    }
                }

                if (!di.m_ID.m_ID.IsNetDevice) newListEnabled.Add(di);
            }
            // Devices that were enabled before but are not reported now stay enabled. For example,
            // old {A, B} with current {A, C} saves {A, C, B}.
            newListEnabled.AddRange(wasEnabled);
            EnabledOtherDevicesList.SaveEnabledDeviceList(newListEnabled);
        }
        #endregion
    }
}
