using System;
using System.Collections.Generic;
using Tools;

namespace Providers.XtreamCodes
{
	/// <summary>
	/// The objects of a panel answer as field maps: the objects of the top-level array (or of the
	/// array named arrayName), their scalar fields as they are; scalars elsewhere go to Top under
	/// their name (the innermost one, e.g. "auth" of "user_info").
	/// </summary>
	class JsonItems
	{
		internal List<Dictionary<string, string>> Items = new List<Dictionary<string, string>>();
		internal Dictionary<string, string> Top = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		internal bool Recognized = true;

		internal JsonItems(string text, string arrayName)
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
							Top[r.PropertyName] = r.Value;
						else if (containers.Count == itemDepth)
							item[r.PropertyName] = r.Value;
						break;
				}
			}
		}

		internal static string Get(Dictionary<string, string> item, string name)
		{
			string s;
			return item.TryGetValue(name, out s) && s != null && s != "null" ? s : "";
		}
	}
}
