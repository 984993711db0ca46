using System.Collections.Generic;
using BaseTypes;
using Providers.Devices;

namespace Providers.InternetTV
{
    /// <summary>
    /// Names of the internet TV/radio lists. The device ID of a list is
    /// DeviceIDWT(index + 1, NetProviders.SUB_INTERNET_TV, InternetTV).
    /// </summary>
    public class ListIDManager
    {
        public static List<string> g_ListIDArray = new List<string>
        {
            "InternetRadio", "InternetTV", "ShortDemo", "user", "MyHtml", "Adult", "Premium"
        };

        /// <summary>
        /// An edition adds a list of its own (its device ID follows the existing ones).
        /// </summary>
        public static void AddItvListID(string listID)
        {
            if (!string.IsNullOrEmpty(listID) && g_ListIDArray.IndexOf(listID) < 0)
                g_ListIDArray.Add(listID);
        }

        public static DeviceIDWT GetVirtualDeviceID(string listID)
        {
            int i = g_ListIDArray.IndexOf(listID);
            if (i < 0)
                return DeviceIDWT.Empty();
            return new DeviceIDWT((ushort)(i + 1), NetProviders.SUB_INTERNET_TV, ETunerTypes.InternetTV);
        }

        public static string GetListID(DeviceID devID)
        {
            if (!devID.IsSameNetBase(VirtualDevID.g_BaseInternetTVDeviceID.m_ID))
                return null;
            int i = devID.DllID - 1;
            return i >= 0 && i < g_ListIDArray.Count ? g_ListIDArray[i] : null;
        }

        /// <summary>
        /// Caption of a list for the UI; lists without a translated caption show their list ID.
        /// </summary>
        public static string GetListCaption(DeviceID devID)
        {
            string id = GetListID(devID);
            switch (id)
            {
                case null:
                    // the family itself (its row on the TV sources page) is no list
                    return devID.Compare(VirtualDevID.g_BaseInternetTVDeviceID.m_ID) == 0 ? NetProviders.g_InternetTV.m_Caption : devID.All.ToString("X8");
                case "InternetRadio":
                    return PEMain.st.GetString(ProvidersEngine.EStrings.Device__InternetRadio);
                case "InternetTV":
                    return PEMain.st.GetString(ProvidersEngine.EStrings.Device__InternetTV);
                case "user":
                    return PEMain.st.GetString(ProvidersEngine.EStrings.Device__InternetUserList);
                default:
                    return id;
            }
        }
    }
}
