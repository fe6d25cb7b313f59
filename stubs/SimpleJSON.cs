// Stand-in for the SimpleJSON library: the members that src/ calls; the parsing is handed on to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text) => new JSONNode(JsonSerializer.Deserialize<JsonElement>(text));
	}

	/// <summary>A value of a parsed document; a missing key reads as an empty value, so 0 and false.</summary>
	public class JSONNode
	{
		readonly JsonElement element;

		public JSONNode(JsonElement element) => this.element = element;

		public JSONNode this[string key] => new JSONNode(element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out var v) ? v : default);

		/// <summary>A string's text, or the JSON text of any other value.</summary>
		public string Value => element.ValueKind == JsonValueKind.String ? element.GetString() : element.ValueKind == JsonValueKind.Undefined ? "" : element.GetRawText();
		public int AsInt => double.TryParse(Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
		public bool AsBool => bool.TryParse(Value, out bool b) && b;
	}
}
