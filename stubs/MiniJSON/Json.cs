// Stand-in for the MiniJSON library's Json class (outside code, not available here): parses with System.Text.Json
// and hands back MiniJSON's types (Dictionary<string,object>, List<object>, long, double, string, bool, null).
using System.Collections.Generic;
using System.Text.Json;

namespace MiniJSON {
	public static class Json {
		static readonly JsonDocumentOptions s_options = new JsonDocumentOptions { AllowTrailingCommas = true };

		public static object Deserialize(string json) {
			if (json == null)
				return null;
			if (json.Length > 0 && json[0] == '\uFEFF')
				json = json.Substring(1);
			try {
				using (JsonDocument doc = JsonDocument.Parse(json, s_options)) {
					return Convert(doc.RootElement);
				}
			} catch (JsonException) {
				return null;
			}
		}

		static object Convert(JsonElement e) {
			switch (e.ValueKind) {
				case JsonValueKind.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JsonProperty p in e.EnumerateObject())
						dict[p.Name] = Convert(p.Value);
					return dict;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in e.EnumerateArray())
						list.Add(Convert(item));
					return list;
				case JsonValueKind.String:
					return e.GetString();
				case JsonValueKind.Number:
					long l;
					// MiniJSON reads any number without '.' as a long, giving 0 when that parse
					// fails; here an exponent or an integer beyond the long range comes back as a
					// double.
					if (e.GetRawText().IndexOfAny(new char[] { '.', 'e', 'E' }) < 0 && e.TryGetInt64(out l))
						return l;
					double d;
					if (e.TryGetDouble(out d))
						return d;
					return null;
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
