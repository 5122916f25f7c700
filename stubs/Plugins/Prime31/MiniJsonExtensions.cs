// Stand-in for the Prime31 MiniJSON extensions (not the real plugin): parses JSON with System.Text.Json into
// Hashtable (objects), ArrayList (arrays), string, double, bool and null.
using System.Collections;
using System.Text.Json;

namespace Prime31
{
	public static class MiniJsonExtensions
	{
		/// <summary>The JSON object in the string, or null when it is not valid JSON or not an object.</summary>
		public static Hashtable hashtableFromJson(this string json)
		{
			if (string.IsNullOrEmpty(json))
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json))
					return ToValue(doc.RootElement) as Hashtable;
			}
			catch (JsonException)
			{
				return null;
			}
		}

		static object ToValue(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					Hashtable table = new Hashtable();
					foreach (JsonProperty p in e.EnumerateObject())
						table[p.Name] = ToValue(p.Value);
					return table;
				case JsonValueKind.Array:
					ArrayList list = new ArrayList();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(ToValue(item));
					return list;
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}
	}
}
