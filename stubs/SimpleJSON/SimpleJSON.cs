// Stand-in for SimpleJSON (outside code): a thin layer over System.Text.Json, own code.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			using (var document = JsonDocument.Parse(text)) return JSONNode.From(document.RootElement);
		}
	}

	/// A value; a missing key or a non-object answers with an empty node (Value "", AsObject null).
	public class JSONNode
	{
		readonly string value = "";

		internal JSONNode() { }
		JSONNode(string value) { this.value = value; }

		public virtual JSONNode this[string key] { get { return new JSONNode(); } }
		public string Value { get { return value; } }
		public JSONClass AsObject { get { return this as JSONClass; } }

		internal static JSONNode From(JsonElement element)
		{
			switch (element.ValueKind) {
				case JsonValueKind.Object: return new JSONClass(element);
				case JsonValueKind.String: return new JSONNode(element.GetString());
				case JsonValueKind.Number:
				case JsonValueKind.True:
				case JsonValueKind.False: return new JSONNode(element.GetRawText());
				default: return new JSONNode();
			}
		}
	}

	/// A JSON object: its members in document order.
	public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
	{
		readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();

		internal JSONClass(JsonElement element)
		{
			foreach (var property in element.EnumerateObject())
				members.Add(new KeyValuePair<string, JSONNode>(property.Name, From(property.Value)));
		}

		// A repeated key answers with its last value.
		public override JSONNode this[string key] {
			get {
				for (int i = members.Count - 1; i >= 0; i--)
					if (members[i].Key == key) return members[i].Value;
				return base[key];
			}
		}

		public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() { return members.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
