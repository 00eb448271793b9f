// Stand-in for SimpleJSON (the JSON reader the scripts use); parsing is System.Text.Json's.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text) { return JSONNode.Wrap(JsonDocument.Parse(text).RootElement.Clone()); }
	}

	public class JSONNode
	{
		protected JsonElement e;
		bool missing;

		internal static JSONNode Wrap(JsonElement el) { return el.ValueKind == JsonValueKind.Array ? new JSONArray { e = el } : new JSONNode { e = el }; }

		/// <summary>
		/// Read-only here, while SimpleJSON's indexers also assign values.
		/// </summary>
		public JSONNode this[string key] { get { JsonElement c; return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out c) ? Wrap(c) : new JSONNode { missing = true }; } }
		public JSONNode this[int i] { get { return e.ValueKind == JsonValueKind.Array && i >= 0 && i < e.GetArrayLength() ? Wrap(e[i]) : new JSONNode { missing = true }; } }

		public int Count { get { if (e.ValueKind == JsonValueKind.Array) return e.GetArrayLength(); int n = 0; if (e.ValueKind == JsonValueKind.Object) foreach (var p in e.EnumerateObject()) n++; return n; } }

		public string Value
		{
			get
			{
				switch (e.ValueKind)
				{
					case JsonValueKind.String: return e.GetString();
					case JsonValueKind.Number: case JsonValueKind.True: case JsonValueKind.False: return e.GetRawText();
					case JsonValueKind.Null: return "null";
					default: return "";
				}
			}
		}

		public int AsInt { get { return (int)AsDouble; } }
		double AsDouble { get { double d; return double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0; } }
		public bool AsBool { get { bool b; return bool.TryParse(Value, out b) ? b : !missing && e.ValueKind != JsonValueKind.Null && Value != ""; } }
		// A missing key or index reads as an empty array, a present non-array as null (as SimpleJSON does).
		public JSONArray AsArray { get { return missing ? (JSONArray)Wrap(JsonDocument.Parse("[]").RootElement.Clone()) : this as JSONArray; } }

		bool IsNull { get { return missing || e.ValueKind == JsonValueKind.Null; } }

		public static implicit operator string(JSONNode n) { return n == null ? null : n.Value; }
		public static implicit operator JSONNode(string s) { return s == null ? null : Wrap(JsonSerializer.SerializeToElement(s)); }

		public static bool operator ==(JSONNode a, string b)
		{
			if (ReferenceEquals(a, null) || a.IsNull) return b == null;
			return b != null && a.Value == b;
		}
		public static bool operator !=(JSONNode a, string b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return missing ? "" : e.GetRawText(); }
	}

	public class JSONArray : JSONNode, IEnumerable<JSONNode>
	{
		public IEnumerator<JSONNode> GetEnumerator() { foreach (var c in e.EnumerateArray()) yield return Wrap(c); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}
}
