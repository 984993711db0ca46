using System;
using System.Collections.Generic;

namespace Providers
{
    /// <summary>
    /// Models a satellite tuner as a type with one provider per orbital position. Each provider
    /// stores its position in tenths of a degree in ProviderParams. From that value it derives its
    /// transponder list ID, caption, tooltip, tree defaults and short ID. It reads the switch port
    /// from the first two configured DiSEqC devices. The type lists its providers through the base
    /// GetProviders and asks for setup when it has no usable first port.
    /// </summary>
    public class SatelliteTunerProvider : DvbTunerProvider
    {

	    internal int m_Alias;
	    Providers.Satellite.Objects.SatellitePosition m_TvSourceItem;

        /// <summary>
        /// A null provider type passes an empty device ID to the base constructor; pos is cast to
        /// ushort, so it is taken as a non-negative position in tenths of a degree.
        /// </summary>
        internal SatelliteTunerProvider(ProviderType pt, Providers.Satellite.Objects.SatellitePosition item, int pos, int alias) : base(pt == null? BaseTypes.DeviceIDWT.Empty() : pt.GetDeviceIDWT(), pt)
        {
		    m_TvSourceItem = item;
		    ProviderParams.m_AngularPositionX10 = (ushort)pos;
		    m_Alias = alias;
        }	


	    override public Providers.Satellite.CTransponderListID GetTranponderListID()
	    {
		    return new Providers.Satellite.CTransponderListID(GetTunerType(), ProviderParams.m_AngularPositionX10);
	    }

	    override public void UpdateProviderParamsFromTree() 
	    {
		    if (m_TvSourceItem != null)
			    m_TvSourceItem.UpdateProviderParamsFromTree( null, this);
	    }

	    override public void SetDefaultChannelTreeParams(BaseTypes.ChannelsTreeFormat.TreeParams p)
	    {
            base.SetDefaultChannelTreeParams(p);

            // Position 3300 uses head-group grouping and every other position uses hand-made
            // folders; both sort ascending by number with DVB numbering.
            int[] clubs = new int[] { 3300 };
			if (Array.IndexOf<int>(clubs, ProviderParams.m_AngularPositionX10) >= 0)
                p.m_GroupType = BaseTypes.ChannelsTreeFormat.EGroupType.HeadGroupTypeOnly;
            else
                p.m_GroupType = BaseTypes.ChannelsTreeFormat.EGroupType.FolderByHand;
            p.m_SortType = BaseTypes.ChannelsTreeFormat.ESortType.NumberASC;
            p.m_ChannelNumberMode = BaseTypes.ChannelsTreeFormat.EChannelNumberMode.DVB;
	    }

	    public override BaseTypes.ShortProviderID GetShortProviderID()
	    {
		    // Starts from the base ID, then overwrites the position and the LNB port taken from
		    // SwitchPort.
		    BaseTypes.ShortProviderID ret = base.GetShortProviderID();
		    ret.m_Position = ProviderParams.m_AngularPositionX10;
		    ret.m_Lnb = SwitchPort;
		    return ret;
	    }	

	    override public void StartupInitSettingsAndUpdateProvidersIfNeed(List<Provider> UpdatedProviders)
        {
	    }

	    override public AvailableFunctions GetAvailableFunctions()
	    {
		    AvailableFunctions ret = AvailableFunctions.Mosaic | AvailableFunctions.CAM | AvailableFunctions.DvbScan | AvailableFunctions.Teletext 
			    | AvailableFunctions.Transponders| AvailableFunctions.PossibleChannelNumberFromSID
			    | AvailableFunctions.Plugins | AvailableFunctions.Subtitles | AvailableFunctions.TsDemux | AvailableFunctions.DvbTuner
			    | AvailableFunctions.Modules | AvailableFunctions.Guide;
		    // The positioner function is added only when the sources manager reports a DiSEqC
		    // positioner.
		    if (TvSourcesManager._m.IsDiseqPositioner())
			    ret |= AvailableFunctions.DiseqPositioner;
                return ret;
	    }
    	
	    override public bool IsRequestSetup(){ 
		    // Setup is requested when the tuner type is not satellite, because SatPosition then
		    // returns 0, or when the stored position is 0 or less.
		    return SatPosition <= 0; 
	    }

        override public string GetCaption()
        { 
            string ret= Providers.Satellite.TranspondersBase.MuxTablesManager._m.GetSatelliteName(ProviderParams.m_AngularPositionX10, true);
		    // With more than one satellite configured, the caption becomes the satellite name, a
		    // colon and the provider type's caption.
		    if (TvSourcesManager._m.IsMoreThenOneSatellite())
		    {
                ret += ": "+GetProviderType().GetCaption();
		    }
            return ret;
        }

        override public string GetToolTip()
        { 
            return GetPositionTextFixed(ProviderParams.m_AngularPositionX10); 
        }

	    /// <summary>
	    /// Positions above 1800 count as west and are shown as 3600 minus the value: 3300 gives
	    /// 300, "30.0° W". Position 192 stays east, "19.2° E".
	    /// </summary>
	    static public string GetPositionText(int position)
	    {
		    int x10diseq = (position>1800)? (3600-position) : position;
            return string.Format("{0}.{1}° {2}", x10diseq/10, x10diseq%10, (position>1800)? "W" : "E");
	    }

	    /// <summary>
	    /// Left-pads the whole degrees with zeros to three digits: 192 gives "019.2° E" and 3300
	    /// gives "030.0° W". An integer part of 100 or more gets no padding.
	    /// </summary>
	    static public string GetPositionTextFixed(int position)
	    {
		    int x10diseq = (position>1800)? (3600-position) : position;
		    int iPos =  x10diseq/10;
		    string str = iPos.ToString();
		    str = "000".Substring(0, 3-str.Length);
            return str + GetPositionText(position);
	    }

        bool IsSwitchHelper(BaseTypes.EDiseqTypes type)
        {
            return type == BaseTypes.EDiseqTypes.Switch
                || type == BaseTypes.EDiseqTypes.V1_0
                || type == BaseTypes.EDiseqTypes.V1_1
                || type == BaseTypes.EDiseqTypes.V1_1_0
                || type == BaseTypes.EDiseqTypes.V1_2;
        }

	    /// <summary>
	    /// Returns the port of device 0 if it has a switch-style type, otherwise that of device 1,
	    /// otherwise 0; the port value is cast to a byte. Reaching device 1 requires m_DiseqDevices
	    /// to hold at least two entries.
	    /// </summary>
	    public Byte SwitchPort 
	    {
		    get
		    {
                if (IsSwitchHelper(ProviderParams.m_DiseqDevices[0].m_Type))
				    return (Byte)ProviderParams.m_DiseqDevices[0].m_PortOrPosition;
                else if (IsSwitchHelper(ProviderParams.m_DiseqDevices[1].m_Type))
				    return (Byte)ProviderParams.m_DiseqDevices[1].m_PortOrPosition;
			    else
				    return 0;
		    }
	    }

        public int SatPosition
        {
            get
            {
                return (ProviderParams.m_TunerType == BaseTypes.ETunerTypes.Satellite) ? ProviderParams.m_AngularPositionX10 : 0;
            }
        }
    }




    public class SatelliteTunerProviderType : DvbTunerProviderType
    {
	    public SatelliteTunerProviderType(BaseTypes.DeviceIDWT devID) : base(devID) { }

	    override public bool IsNeedSubItemsInTree(){ 
		    return true; 
	    }

	    // gui
	    override public bool ShowBasicDialog(ProvidersEngine.MyDialogOwner owner, ProvidersEngine.DialogResultAction resultAction)
	    {
		    PEMain.st.Dialogs.BDADeviceOptionsDlg(owner, GetDeviceID(), resultAction);
		    return true;
	    }

	    override public List<Provider> GetProviders(EGetProvidersType type)
	    {
		    List<Provider> ret = new List<Provider>();
		    GetProviders(ret, type);
		    return ret;
	    }

	    override public bool IsStoreProvidersInDiseqTreeManager(){
                return true;
        }

	    override public bool IsRequestSetup(){
		    // A type with no ports or a null first port always needs setup; otherwise the base
		    // class decides.
		    if (GetPortCount() < 1 || GetPort(0) == null)
			    return true;
		    return base.IsRequestSetup();
	    }
    }
}
