// Stand-in for the Boomlagoon JSON library: JSONObject, JSONArray and JSONValue, parsed and written through System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

namespace Boomlagoon.JSON
{
	public class JSONValue
	{
		readonly JsonValueKind m_kind;
		readonly string m_str;
		readonly double m_number;
		readonly JSONObject m_obj;
		readonly JSONArray m_array;

		internal JSONValue(JsonValueKind kind, string str, double number, JSONObject obj, JSONArray array)
		{
			m_kind = kind;
			m_str = str;
			m_number = number;
			m_obj = obj;
			m_array = array;
		}

		// The text of a string, number or boolean value; null for objects, arrays and null.
		public string Str
		{
			get
			{
				switch (m_kind)
				{
					case JsonValueKind.String: return m_str;
					// Unlike the Boomlagoon library, where Str is set only for string values and
					// is null for numbers and booleans, this stub also gives number, true and
					// false values as text.
					case JsonValueKind.Number: return m_number.ToString("R", CultureInfo.InvariantCulture);
					case JsonValueKind.True: return "true";
					case JsonValueKind.False: return "false";
					default: return null;
				}
			}
		}

		// A number, or a string holding one; 0 otherwise.
		public double Number
		{
			get
			{
				double value;
				// Unlike the Boomlagoon library, where Number is only the stored value and a
				// string value gives 0, this stub parses a numeric string here. For example, "2.5"
				// gives 2.5.
				if (m_kind == JsonValueKind.String && double.TryParse(m_str, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
					return value;
				return m_kind == JsonValueKind.Number ? m_number : 0;
			}
		}

		public JSONObject Obj { get { return m_obj; } }
		public JSONArray Array { get { return m_array; } }
		public bool Boolean { get { return m_kind == JsonValueKind.True; } }

		internal static JSONValue FromElement(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object: return new JSONValue(e.ValueKind, null, 0, JSONObject.FromElement(e), null);
				case JsonValueKind.Array: return new JSONValue(e.ValueKind, null, 0, null, JSONArray.FromElement(e));
				case JsonValueKind.String: return new JSONValue(e.ValueKind, e.GetString(), 0, null, null);
				case JsonValueKind.Number: return new JSONValue(e.ValueKind, null, e.GetDouble(), null, null);
				default: return new JSONValue(e.ValueKind, null, 0, null, null);
			}
		}

		internal void Write(Utf8JsonWriter w)
		{
			switch (m_kind)
			{
				case JsonValueKind.Object: m_obj.Write(w); break;
				case JsonValueKind.Array: m_array.Write(w); break;
				case JsonValueKind.String: w.WriteStringValue(m_str); break;
				case JsonValueKind.Number: w.WriteNumberValue(m_number); break;
				case JsonValueKind.True: w.WriteBooleanValue(true); break;
				case JsonValueKind.False: w.WriteBooleanValue(false); break;
				default: w.WriteNullValue(); break;
			}
		}

		// The value as JSON text (a string comes back quoted).
		public override string ToString()
		{
			return JSONObject.ToJson(Write);
		}
	}

	public class JSONArray : IEnumerable<JSONValue>
	{
		readonly List<JSONValue> m_values = new List<JSONValue>();

		public int Length { get { return m_values.Count; } }
		public JSONValue this[int index] { get { return m_values[index]; } }

		internal static JSONArray FromElement(JsonElement e)
		{
			JSONArray array = new JSONArray();
			foreach (JsonElement item in e.EnumerateArray())
				array.m_values.Add(JSONValue.FromElement(item));
			return array;
		}

		internal void Write(Utf8JsonWriter w)
		{
			w.WriteStartArray();
			foreach (JSONValue v in m_values)
				v.Write(w);
			w.WriteEndArray();
		}

		public IEnumerator<JSONValue> GetEnumerator() { return m_values.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public override string ToString() { return JSONObject.ToJson(Write); }
	}

	public class JSONObject
	{
		readonly List<KeyValuePair<string, JSONValue>> m_pairs = new List<KeyValuePair<string, JSONValue>>();
		readonly Dictionary<string, JSONValue> m_values = new Dictionary<string, JSONValue>();

		// null when the text is not a JSON object.
		public static JSONObject Parse(string text)
		{
			if (string.IsNullOrEmpty(text))
				return null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(text))
				{
					return doc.RootElement.ValueKind == JsonValueKind.Object ? FromElement(doc.RootElement) : null;
				}
			}
			catch (JsonException)
			{
				return null;
			}
		}

		internal static JSONObject FromElement(JsonElement e)
		{
			JSONObject obj = new JSONObject();
			foreach (JsonProperty p in e.EnumerateObject())
			{
				JSONValue v = JSONValue.FromElement(p.Value);
				if (obj.m_values.ContainsKey(p.Name))
					obj.m_pairs.RemoveAll(kv => kv.Key == p.Name);
				obj.m_values[p.Name] = v;
				obj.m_pairs.Add(new KeyValuePair<string, JSONValue>(p.Name, v));
			}
			return obj;
		}

		// null for a missing key.
		public JSONValue this[string key]
		{
			get
			{
				JSONValue v;
				return m_values.TryGetValue(key, out v) ? v : null;
			}
		}

		public bool ContainsKey(string key) { return m_values.ContainsKey(key); }

		// The getters give "", 0, false or null for a missing key.
		public string GetString(string key) { JSONValue v = this[key]; return v != null && v.Str != null ? v.Str : string.Empty; }
		public double GetNumber(string key) { JSONValue v = this[key]; return v != null ? v.Number : 0; }
		public bool GetBoolean(string key) { JSONValue v = this[key]; return v != null && v.Boolean; }
		public JSONObject GetObject(string key) { JSONValue v = this[key]; return v != null ? v.Obj : null; }
		public JSONArray GetArray(string key) { JSONValue v = this[key]; return v != null ? v.Array : null; }

		internal void Write(Utf8JsonWriter w)
		{
			w.WriteStartObject();
			foreach (KeyValuePair<string, JSONValue> kv in m_pairs)
			{
				w.WritePropertyName(kv.Key);
				kv.Value.Write(w);
			}
			w.WriteEndObject();
		}

		internal static string ToJson(Action<Utf8JsonWriter> write)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				using (Utf8JsonWriter w = new Utf8JsonWriter(ms, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
					write(w);
				return Encoding.UTF8.GetString(ms.ToArray());
			}
		}

		public override string ToString() { return ToJson(Write); }
	}
}
