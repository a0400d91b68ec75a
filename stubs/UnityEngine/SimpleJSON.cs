// Stand-in for SimpleJSON (no package of that name is served): the members the game calls, over
// System.Text.Json.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>Null for null text.</summary>
        public static JSONNode Parse(string aJSON) => aJSON == null ? null : new JSONNode(JsonDocument.Parse(aJSON).RootElement);
    }

    public class JSONNode
    {
        readonly JsonElement element;

        internal JSONNode(JsonElement element) => this.element = element;

        /// <summary>Null when there is no such key.</summary>
        public JSONNode this[string aKey] =>
            element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out var value) ? new JSONNode(value) : null;

        public JSONNode this[int aIndex] =>
            element.ValueKind == JsonValueKind.Array && aIndex < element.GetArrayLength() ? new JSONNode(element[aIndex]) : null;

        public int Count => element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0;

        /// <summary>A string's value; a number's text.</summary>
        public override string ToString() => element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();

        public static implicit operator string(JSONNode d) => d?.ToString();

        public static implicit operator int(JSONNode d) => int.TryParse(d?.ToString(), out var value) ? value : 0;
    }
}
