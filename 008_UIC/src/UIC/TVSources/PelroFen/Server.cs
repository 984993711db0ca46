/*
 * Combo-box model choosing which server the provider uses. GetCaption turns each enum value into a
 * fixed display name, and OpenPopupMenuHelper lists those names in the order of commands, marking
 * the current one. OnOK maps the chosen name back to an enum value. The display name is the only
 * link between the view and _Provider._Server, so a caption change here affects both directions.
 */
using Providers;
using System.Collections.Generic;
using System.Text;
using UIC.UIElemetModels.ComboBox;

namespace UIC.TVSources.PelroFen
{
    class Server : BaseModel
    {
        /// <summary>
        /// Sets the popup order, with Default first; OnOK only recognizes values in this array.
        /// </summary>
        private static readonly PelroFenProvider.EServers[] commands = new[] 
            {
                PelroFenProvider.EServers.Default, 
                PelroFenProvider.EServers.Germany1,
                PelroFenProvider.EServers.Czeh, 
                PelroFenProvider.EServers.Germany2,
                PelroFenProvider.EServers.Spanish,
                PelroFenProvider.EServers.Netherland,
                PelroFenProvider.EServers.France
            };
        private PelroFenProvider _Provider;
        public Server(UIC.LeftMenuPages.LeftMenuPageModelContext a, PelroFenProvider item): base(a)
        {
            this._Provider = item;
            CreateView(a, null);
        }
        protected override string GetValue()
        {
            return GetCaption(_Provider._Server);
        }
        protected override string GetValueName()
        {
            return "Prov_Server";
        }
        protected override string GetCaption()
        {
        return CPC.Loc.GetString("Server");
        }
      
        /// <summary>
        /// Looks up the enum value whose caption equals the chosen text and stores it. Text that
        /// matches nothing, such as the None caption, leaves _Server as it was.
        /// </summary>
        public override void OnOK()
        {
            bool isChanged = false;
            var newValue = GetValueFromUI();
            foreach (var cmd in commands)
            {
                if (newValue == GetCaption(cmd))
                {
                    isChanged = _Provider._Server != cmd;
                    _Provider._Server = cmd;
                    break;
                }
            }
        }

        /// <summary>
        /// current is set to list.Count just before the matching caption is added, which makes it
        /// that caption's index. For example, with Czech current on an empty list, Default is 0,
        /// Germany(1) is 1, and current becomes 2.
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
        /// Captions are fixed English text, not localized; only the fallback for an unknown value
        /// goes through Loc.
        /// </summary>
        private string GetCaption(PelroFenProvider.EServers cmd)
        {
            switch (cmd)
            {
                case PelroFenProvider.EServers.Default:
                  return "Default";
                case PelroFenProvider.EServers.Germany1:
                  return "Germany(1)";
                case PelroFenProvider.EServers.Czeh:
                  return "Czech";
                case PelroFenProvider.EServers.Germany2:
                  return "Germany(2)";
                case PelroFenProvider.EServers.Spanish:
                  return "Spain";
                case PelroFenProvider.EServers.Netherland:
                  return "Netherlands";
                case PelroFenProvider.EServers.France:
                  return "France";
                default:
                  return CPC.Loc.GetString("None");
            }
        }
    }
}
