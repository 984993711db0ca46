/*
 * Two checkbox models, each bound to one boolean field of a CustomListProvider: one merges
 * channels that share a name, the other imports channels as radio. Each seeds its box from the
 * field in the constructor and writes the box back on OK. A null provider reads as unchecked.
 */
using Providers;

namespace UIC.UIElemetModels.CheckBox
{
    class MergeChannelsWithSameName : BaseModel
    {
        CustomListProvider _Provider;
        public MergeChannelsWithSameName(LeftMenuPages.LeftMenuPageModelContext context , CustomListProvider prov) : base(context)
        {
            _Provider = prov;
            UpdateValue();
        }
        public override void OnOK()
        {
            // Unlike GetValue, this writes with no null check, so the provider must be non-null by
            // the time OK is handled.
            _Provider.m_bOneChannelIfNameName = GetValueFromUI();
        }
        protected override bool GetValue()
        {
            return _Provider != null ? _Provider.m_bOneChannelIfNameName : false;
        }

        protected override string GetValueName()
        {
            return "Options_MergeChannelsWithSameName";
        }
        protected override string GetCaption()
        {
            return CPC.Loc.GetString("Merge channels with same name");
        }
    }
    class ImportChannelsAsRadio : BaseModel
    {
        CustomListProvider _Provider;
        public ImportChannelsAsRadio(LeftMenuPages.LeftMenuPageModelContext context , CustomListProvider prov) : base(context)
        {
            _Provider = prov;
            UpdateValue();
        }
        public override void OnOK()
        {
            // The same precondition as the merge option applies: the provider must be non-null
            // here.
            _Provider.m_bImportChannelsAsRadio = GetValueFromUI();
        }
        protected override bool GetValue()
        {
            return _Provider != null ? _Provider.m_bImportChannelsAsRadio : false;
        }

        protected override string GetValueName()
        {
            return "Options_ImportChannelsAsRadio";
        }
        protected override string GetCaption()
        {
            return CPC.Loc.GetString("Import channels as radio");
        }
    }
}
