// A small replacement of SimpleJson's JSONNode (not served by NuGet): a JSON string value with the
// conversions from and to string that the Hotfix scripts use; ToString gives its JSON text.
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJson
{
    public class JSONNode
    {
        private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private readonly string m_value;

        public JSONNode(string r_value) { m_value = r_value; }
        public static implicit operator JSONNode(string r_value) { return r_value == null ? null : new JSONNode(r_value); }
        public static implicit operator string(JSONNode r_node) { return ReferenceEquals(r_node, null) ? null : r_node.m_value; }
        public override string ToString() { return JsonSerializer.Serialize(m_value, s_options); }
    }
}
