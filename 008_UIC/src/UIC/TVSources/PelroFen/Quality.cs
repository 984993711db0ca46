/*
 * Combo-box model for the provider's quality setting, offering two levels. The view works with
 * captions, not enum values, so reading, filling the popup and applying all go through GetCaption.
 * OpenPopupMenuHelper lists the captions and marks the current one. OnOK maps the chosen caption
 * back to an enum value by comparing it against the same captions.
 */
using Providers;
using System.Collections.Generic;
using System.Text;
using UIC.UIElemetModels.ComboBox;

namespace UIC.TVSources.PelroFen
{
    class Quality : BaseModel
    {
        /// <summary>
        /// Sets the order of the popup entries; OnOK only accepts values present in this array.
        /// </summary>
        private static readonly PelroFenProvider.EQuality[] commands = new[] { PelroFenProvider.EQuality.Middle, PelroFenProvider.EQuality.Original};
        private PelroFenProvider _Provider;
        public Quality(UIC.LeftMenuPages.LeftMenuPageModelContext a, PelroFenProvider item)
            : base(a)
        {
            this._Provider = item;
            CreateView(a, null);
        }
        protected override string GetValue()
        {
            return GetCaption(_Provider._Quality);
        }
        protected override string GetValueName()
        {
            return "Prov_Quality";
        }
        protected override string GetCaption()
        {
        return CPC.Loc.GetString("Bitrate");
        }

        /// <summary>
        /// A caption that matches no entry leaves _Quality unchanged.
        /// </summary>
        public override void OnOK()
        {
            var newValue = GetValueFromUI();
            foreach (var cmd in commands)
            {
                if (newValue == GetCaption(cmd))
                {
                    _Provider._Quality = cmd;
                    break;
                }
            }
        }

        /// <summary>
        /// current becomes the index in list of the caption equal to currentValue, because
        /// list.Count is read before Add. With an empty list, Middle gets 0 and the second level 1.
        /// If nothing matches, current keeps the caller's value.
        /// </summary>
        public override void OpenPopupMenuHelper(string currentValue, List<string> list, ref int current)
        {
            foreach (var cmd in commands)
            {
                string s = GetCaption(cmd);
                if (s == currentValue)
                    current = list.Count;
                list.Add(s);
            }
        }

        /// <summary>
        /// Any value not in the switch shows the localized None text, which OnOK cannot map back to
        /// a value.
        /// </summary>
        private string GetCaption(PelroFenProvider.EQuality cmd)
        {
            switch (cmd)
            {
                case PelroFenProvider.EQuality.Middle:
                    return "Middle";
                case PelroFenProvider.EQuality.Original:
                    return "Origenal";
            }
            return CPC.Loc.GetString("None");
        }
    }
}
