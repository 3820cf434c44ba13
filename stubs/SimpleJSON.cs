// Stand-in for SimpleJSON (not served by NuGet): a small JSON parser with the members the game calls:
// JSON.Parse, a node by key and by index, Value, AsInt, the string cast, and `== null` for a missing key.
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace SimpleJSON
{
	public class JSONNode
	{
		private readonly Dictionary<string, JSONNode> m_members;
		private readonly List<JSONNode> m_items;
		private readonly string m_value;
		private readonly bool m_missing;

		private static readonly JSONNode s_missing = new JSONNode((string)null, true);

		private JSONNode(string value, bool missing) { m_value = value; m_missing = missing; }

		internal JSONNode(Dictionary<string, JSONNode> members) { m_members = members; }
		internal JSONNode(List<JSONNode> items) { m_items = items; }
		internal JSONNode(string value) { m_value = value; }

		public JSONNode this[string key]
		{
			get
			{
				JSONNode node;
				return m_members != null && m_members.TryGetValue(key, out node) ? node : s_missing;
			}
		}

		public JSONNode this[int index]
		{
			get { return m_items != null && index >= 0 && index < m_items.Count ? m_items[index] : s_missing; }
		}

		public string Value { get { return m_value ?? string.Empty; } }

		public int AsInt
		{
			get
			{
				double d;
				return double.TryParse(m_value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (int)d : 0;
			}
		}

		public static implicit operator string(JSONNode node) { return ReferenceEquals(node, null) || node.m_missing ? null : node.Value; }

		public static bool operator ==(JSONNode a, object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.m_missing;
			if (b == null)
				return aNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return Value; }
	}

	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			int i = 0;
			JSONNode node = parseValue(text, ref i);
			skip(text, ref i);
			if (i != text.Length)
				throw new System.FormatException("JSON: unexpected text at " + i);
			return node;
		}

		private static void skip(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i]))
				i++;
		}

		private static JSONNode parseValue(string s, ref int i)
		{
			skip(s, ref i);
			if (i >= s.Length)
				throw new System.FormatException("JSON: unexpected end");
			char c = s[i];
			if (c == '{')
			{
				Dictionary<string, JSONNode> members = new Dictionary<string, JSONNode>();
				i++;
				skip(s, ref i);
				if (s[i] == '}') { i++; return new JSONNode(members); }
				while (true)
				{
					skip(s, ref i);
					string key = parseString(s, ref i);
					skip(s, ref i);
					expect(s, ref i, ':');
					members[key] = parseValue(s, ref i);
					skip(s, ref i);
					if (s[i] == ',') { i++; continue; }
					expect(s, ref i, '}');
					return new JSONNode(members);
				}
			}
			if (c == '[')
			{
				List<JSONNode> items = new List<JSONNode>();
				i++;
				skip(s, ref i);
				if (s[i] == ']') { i++; return new JSONNode(items); }
				while (true)
				{
					items.Add(parseValue(s, ref i));
					skip(s, ref i);
					if (s[i] == ',') { i++; continue; }
					expect(s, ref i, ']');
					return new JSONNode(items);
				}
			}
			if (c == '"')
				return new JSONNode(parseString(s, ref i));
			int start = i;
			while (i < s.Length && ",}] \t\r\n".IndexOf(s[i]) < 0)
				i++;
			if (start == i)
				throw new System.FormatException("JSON: unexpected '" + c + "' at " + i);
			string literal = s.Substring(start, i - start);
			return new JSONNode(literal == "null" ? null : literal);
		}

		private static void expect(string s, ref int i, char c)
		{
			if (i >= s.Length || s[i] != c)
				throw new System.FormatException("JSON: expected '" + c + "' at " + i);
			i++;
		}

		private static string parseString(string s, ref int i)
		{
			expect(s, ref i, '"');
			StringBuilder sb = new StringBuilder();
			while (i < s.Length && s[i] != '"')
			{
				if (s[i] == '\\')
				{
					i++;
					char e = s[i];
					if (e == 'n') sb.Append('\n');
					else if (e == 't') sb.Append('\t');
					else if (e == 'u') { sb.Append((char)int.Parse(s.Substring(i + 1, 4), NumberStyles.HexNumber)); i += 4; }
					else sb.Append(e);
				}
				else
					sb.Append(s[i]);
				i++;
			}
			expect(s, ref i, '"');
			return sb.ToString();
		}
	}
}
