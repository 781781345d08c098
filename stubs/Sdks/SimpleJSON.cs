// Stand-in for the SimpleJSON reader (JSON.Parse and JSONNode): a small working reader handing the
// parsing on to System.Text.Json, with the members the scripts call.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                return new JSONNode(document.RootElement.Clone());
            }
        }
    }

    /// <summary>
    /// A value of the document; a missing key or index gives an empty node.
    /// </summary>
    public class JSONNode
    {
        readonly JsonElement? element;

        internal JSONNode(JsonElement? element)
        {
            this.element = element;
        }

        public JSONNode this[string key]
        {
            get
            {
                return element?.ValueKind == JsonValueKind.Object && element.Value.TryGetProperty(key, out JsonElement value) ? new JSONNode(value) : new JSONNode(null);
            }
        }

        public JSONNode this[int index]
        {
            get
            {
                return index >= 0 && index < Count && element?.ValueKind == JsonValueKind.Array ? new JSONNode(element.Value[index]) : new JSONNode(null);
            }
        }

        public int Count
        {
            get
            {
                switch (element?.ValueKind)
                {
                    case JsonValueKind.Array:
                        return element.Value.GetArrayLength();
                    case JsonValueKind.Object:
                        int count = 0;
                        foreach (JsonProperty property in element.Value.EnumerateObject())
                        {
                            count++;
                        }
                        return count;
                    default:
                        return 0;
                }
            }
        }

        public static explicit operator string(JSONNode node)
        {
            if (node?.element == null)
            {
                return null;
            }
            // In this stub an object or array node gives its raw JSON text, unlike SimpleJSON,
            // where the string value of such a node is empty.
            return node.element.Value.ValueKind == JsonValueKind.String ? node.element.Value.GetString() : node.element.Value.GetRawText();
        }
    }
}
