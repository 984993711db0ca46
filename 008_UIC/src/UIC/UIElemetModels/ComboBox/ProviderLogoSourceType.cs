/*
 * Combobox that picks which source a provider uses first for channel logos. There are three fixed
 * choices, mapped to and from captions by GetCaption. OnOK finds the chosen type by caption and,
 * only if it changed, stores it on the provider and resets the channel list's logo cache.
 */
using System.Collections.Generic;
using System.Text;

using UIC.LeftMenuPages;
using Providers;
using CPC;


namespace UIC.UIElemetModels.ComboBox
{
    class ProviderLogoSourceType: BaseModel
    {
        BaseTypes.ELogoSourceOfProvider _Current;
        CustomListProvider _Provider;

        /// <summary>
        /// The order of this array is the menu order.
        /// </summary>
        BaseTypes.ELogoSourceOfProvider[] _Types = new BaseTypes.ELogoSourceOfProvider[] { BaseTypes.ELogoSourceOfProvider.None, BaseTypes.ELogoSourceOfProvider.LocalFolder, BaseTypes.ELogoSourceOfProvider.ChannelProvider, };

        public ProviderLogoSourceType(LeftMenuPageModelContext context, CustomListProvider prov) : base(context)
        {
            _Provider = prov;
            _Current = _Provider.GetLogoSourceOfProvider();
            CreateView(context, null);
            SetMinWidthID(ESetMinWidthIDParam.TextBoxWidth);
        }
        protected override string GetValue()
        {
            return GetCaption(_Current);

        }

        protected override string GetValueName()
        {
            return "LogoSource";
        }

        protected override string GetCaption()
        {
            return Loc.GetString("Priority source of the logos");
        }


        /// <summary>
        /// Reverse lookup by caption; unknown text maps to None.
        /// </summary>
        private BaseTypes.ELogoSourceOfProvider GetArchiveType()
        {
            string caption = GetValueFromUI();
            for (int i = 0; i < _Types.Length; ++i)
            {
                if (caption == GetCaption(_Types[i]))
                {
                    return _Types[i];
                }
            }
            return  BaseTypes.ELogoSourceOfProvider.None;

        }

        public override void OnOK()
        {
            BaseTypes.ELogoSourceOfProvider t = GetArchiveType();
            // Returning early on no change avoids a needless logo cache reset.
            if (_Current == t) return;
            _Provider.SetLogoSourceOfProvider(t);
            // The cache is reset after the new source is set, so logos are loaded again from it.
            ChList.ChannelList._m.ResetLogoCache();
            _Current = t;
        }

        public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
        {
            for (int i = 0; i < _Types.Length; ++i)
            {
                string s = GetCaption(_Types[i]);
                // list.Count is read before the Add, so it is the new entry's index even if list
                // already had items.
                if (s == currentValue) current = list.Count;
                list.Add(s);
            }
        }

        public static string GetCaption(BaseTypes.ELogoSourceOfProvider type)
        {
            switch (type)
            {
                case BaseTypes.ELogoSourceOfProvider.None: return Loc.GetString("None");
                case BaseTypes.ELogoSourceOfProvider.LocalFolder: return Loc.GetString("Local folder");
                case BaseTypes.ELogoSourceOfProvider.ChannelProvider: return Loc.GetString("Channel list");
            }
            // Any other enum value gets an empty caption.
            return "";
        }
    }
}
