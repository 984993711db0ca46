using System;
using System.Collections.Generic;
using Tools;

namespace Providers.Stalker.API
{
	/// <summary>
	/// The objects of one array of a portal's or a panel's answer (for example "data" of
	/// {"js":{"total_items":..,"data":[{..},..]}}; arrayName null: the top-level array) as field
	/// maps: scalar fields as they are, arrays of scalars joined with ','; objects nested in an
	/// item are skipped. Scalars outside the items go to Top under their innermost name.
	/// </summary>
	class DataItems
	{
		internal List<Dictionary<string, string>> Items = new List<Dictionary<string, string>>();
		internal Dictionary<string, string> Top = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		/// <summary>
		/// False when the answer is not JSON.
		/// </summary>
		internal bool Recognized = true;

		internal DataItems(string text, string arrayName)
		{
			JsonReader r = new JsonReader(text ?? "");
			Dictionary<string, string> item = null;
			List<bool> containers = new List<bool>();
			int itemDepth = -1;
			while (r.Read())
			{
				switch (r.Token)
				{
					case JsonReader.EToken.Undefined:
						Recognized = false;
						break;
					case JsonReader.EToken.StartObject:
					case JsonReader.EToken.StartArray:
						containers.Add(r.Token == JsonReader.EToken.StartArray);
						if (r.Token == JsonReader.EToken.StartObject && item == null && containers.Count > 1 && containers[containers.Count - 2]
							&& (arrayName == null ? containers.Count == 2 : r.PropertyName == arrayName))
						{
							item = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
							itemDepth = containers.Count;
						}
						break;
					case JsonReader.EToken.EndObject:
					case JsonReader.EToken.EndArray:
						if (item != null && containers.Count == itemDepth)
						{
							Items.Add(item);
							item = null;
						}
						if (containers.Count > 0)
							containers.RemoveAt(containers.Count - 1);
						break;
					case JsonReader.EToken.String:
					case JsonReader.EToken.NotString:
						if (item == null)
						{
							Top[r.PropertyName] = r.Value;
						}
						else if (containers.Count == itemDepth)
						{
							item[r.PropertyName] = r.Value;
						}
						else if (containers.Count == itemDepth + 1 && containers[containers.Count - 1])
						{
							string s;
							item[r.PropertyName] = item.TryGetValue(r.PropertyName, out s) ? s + "," + r.Value : r.Value;
						}
						break;
				}
			}
		}

		/// <summary>
		/// The error text of the answer ("" when there is none).
		/// </summary>
		internal string GetError()
		{
			string e;
			if (!Recognized)
				return "Answer not recognized";
			return Top.TryGetValue("error", out e) ? e : "";
		}

		internal static string Get(Dictionary<string, string> item, string key)
		{
			string s;
			return item.TryGetValue(key, out s) ? s : "";
		}

		/// <summary>
		/// Get, with a JSON null as "".
		/// </summary>
		internal static string GetNotNull(Dictionary<string, string> item, string key)
		{
			string s = Get(item, key);
			return s == "null" ? "" : s;
		}
	}
}
