// Stand-in for the SimpleJSON reader: JSON.Parse hands the text to System.Text.Json and wraps the result in JSONNode trees.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		private static readonly JsonDocumentOptions Options = new JsonDocumentOptions
		{
			AllowTrailingCommas = true,
			CommentHandling = JsonCommentHandling.Skip,
		};

		public static JSONNode Parse(string aJSON)
		{
			using (JsonDocument document = JsonDocument.Parse(aJSON, Options))
			{
				return JSONNode.From(document.RootElement);
			}
		}
	}

	/// <summary>
	/// A parsed value. A missing key or index gives an empty node (Value "", Count 0) rather than
	/// null, so chained lookups never throw.
	/// </summary>
	public class JSONNode
	{
		private readonly string _value;
		private readonly string _json;
		private readonly List<KeyValuePair<string, JSONNode>> _members;

		protected readonly List<JSONNode> _items = new List<JSONNode>();

		internal JSONNode() : this(string.Empty, string.Empty, null) { }

		internal JSONNode(string value, string json, List<KeyValuePair<string, JSONNode>> members)
		{
			_value = value;
			_json = json;
			_members = members;
		}

		internal static JSONNode From(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();
					JSONNode obj = new JSONNode(string.Empty, element.GetRawText(), members);
					foreach (JsonProperty property in element.EnumerateObject())
					{
						// A repeated key keeps its first place and takes the later value.
						int at = members.FindIndex(m => m.Key == property.Name);
						KeyValuePair<string, JSONNode> member = new KeyValuePair<string, JSONNode>(property.Name, From(property.Value));
						if (at < 0) members.Add(member); else members[at] = member;
					}
					foreach (KeyValuePair<string, JSONNode> member in members)
						obj._items.Add(member.Value);
					return obj;
				case JsonValueKind.Array:
					JSONArray array = new JSONArray(element.GetRawText());
					foreach (JsonElement item in element.EnumerateArray())
						array._items.Add(From(item));
					return array;
				case JsonValueKind.String:
					return new JSONNode(element.GetString(), element.GetRawText(), null);
				case JsonValueKind.Null:
					return new JSONNode(string.Empty, "null", null);
				default:
					// Numbers and booleans keep their text as written.
					return new JSONNode(element.GetRawText(), element.GetRawText(), null);
			}
		}

		/// <summary>The member of an object; an empty node for anything else.</summary>
		public JSONNode this[string aKey]
		{
			get
			{
				if (_members != null)
				{
					foreach (KeyValuePair<string, JSONNode> member in _members)
					{
						if (member.Key == aKey)
							return member.Value;
					}
				}
				return new JSONNode();
			}
		}

		/// <summary>The item of an array, or the member of an object in order; an empty node out of range.</summary>
		public JSONNode this[int aIndex]
		{
			get { return aIndex >= 0 && aIndex < _items.Count ? _items[aIndex] : new JSONNode(); }
		}

		/// <summary>The text of a string, number or boolean; "" for objects, arrays, null and missing nodes.</summary>
		public string Value
		{
			get { return _value; }
		}

		/// <summary>Number of members of an object or items of an array; 0 otherwise.</summary>
		public int Count
		{
			get { return _items.Count; }
		}

		/// <summary>The members' values of an object or the items of an array.</summary>
		public IEnumerable<JSONNode> Childs
		{
			get { return _items.ToArray(); }
		}

		/// <summary>This node if it is an array, otherwise an empty array.</summary>
		public JSONArray AsArray
		{
			get { return this as JSONArray ?? new JSONArray(string.Empty); }
		}

		public static implicit operator string(JSONNode d)
		{
			return d == null ? null : d.Value;
		}

		/// <summary>The node as JSON text ("" for a missing node).</summary>
		public override string ToString()
		{
			return _json;
		}
	}

	public class JSONArray : JSONNode
	{
		internal JSONArray(string json) : base(string.Empty, json, null) { }
	}
}
