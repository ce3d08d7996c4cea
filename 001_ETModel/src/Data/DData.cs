using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace ETModel
{
	/// <summary>
	/// The data bag passed everywhere: a string-keyed dictionary with typed reads that convert
	/// whatever was stored or parsed, and a JSON text form.
	/// </summary>
	public partial class DData : Dictionary<string, object>
	{
		private static readonly JsonSerializerOptions s_JsonOptions = new JsonSerializerOptions { IncludeFields = true };

		public DData()
		{
		}

		public DData(int capacity) : base(capacity)
		{
		}

		/// <summary>
		/// Reads the JSON object text that ToString writes.
		/// </summary>
		public DData(string text)
		{
			if (string.IsNullOrEmpty(text))
			{
				return;
			}
			using (JsonDocument document = JsonDocument.Parse(text))
			{
				ReadObject(document.RootElement, this);
			}
		}

		/// <summary>
		/// Key, value, key, value, ...
		/// </summary>
		public DData(params object[] keyValues) : base(keyValues.Length / 2)
		{
			for (int i = 0; i + 1 < keyValues.Length; i += 2)
			{
				this[(string)keyValues[i]] = keyValues[i + 1];
			}
		}

		/// <summary>
		/// A new empty bag each time, so no caller can change another's.
		/// </summary>
		public static DData Empty => new DData();

		public static DData RestoreJson(string json) => new DData(json);

		public object Query(string key)
		{
			TryGetValue(key, out object value);
			return value;
		}

		public int QueryInt(string key, int def = 0)
		{
			object value = Query(key);
			switch (value)
			{
				case null:
					return def;
				case int i:
					return i;
				case Fix64 f:
					return f.int_value;
				case bool b:
					return b ? 1 : 0;
				case string s:
					return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int parsed) ? parsed : def;
				default:
					return Convert.ToInt32(value, CultureInfo.InvariantCulture);
			}
		}

		public long QueryLong(string key, long def = 0)
		{
			object value = Query(key);
			switch (value)
			{
				case null:
					return def;
				case long l:
					return l;
				case Fix64 f:
					return f.int_value;
				case bool b:
					return b ? 1 : 0;
				case string s:
					return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long parsed) ? parsed : def;
				default:
					return Convert.ToInt64(value, CultureInfo.InvariantCulture);
			}
		}

		public float QueryFloat(string key, float def = 0)
		{
			object value = Query(key);
			switch (value)
			{
				case null:
					return def;
				case Fix64 f:
					return f.flt_value;
				case string s:
					return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float parsed) ? parsed : def;
				default:
					return Convert.ToSingle(value, CultureInfo.InvariantCulture);
			}
		}

		public Fix64 QueryFix64(string key)
		{
			object value = Query(key);
			switch (value)
			{
				case null:
					return 0;
				case Fix64 f:
					return f;
				case int i:
					return i;
				case string s:
					return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double parsed) ? Fix64.New(parsed) : 0;
				default:
					return Fix64.New(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			}
		}

		public bool QueryBoolean(string key, bool def = false)
		{
			object value = Query(key);
			switch (value)
			{
				case null:
					return def;
				case bool b:
					return b;
				case string s:
					return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
				default:
					return Convert.ToDouble(value, CultureInfo.InvariantCulture) != 0;
			}
		}

		public string QueryString(string key, string def = null)
		{
			object value = Query(key);
			return value == null ? def : value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		public DData QueryData(string key)
		{
			return Query(key) as DData;
		}

		private static IEnumerable<object> Items(object value)
		{
			return value is IEnumerable items && !(value is string) && !(value is IDictionary) ? items.Cast<object>() : null;
		}

		/// <summary>
		/// The values under the key; when it is absent, null, or an empty array with create.
		/// </summary>
		public int[] QueryIntArray(string key, bool create = false)
		{
			return Items(Query(key))?.Select(v => Convert.ToInt32(v, CultureInfo.InvariantCulture)).ToArray() ?? (create ? new int[0] : null);
		}

		public long[] QueryLongArray(string key)
		{
			return Items(Query(key))?.Select(v => Convert.ToInt64(v, CultureInfo.InvariantCulture)).ToArray();
		}

		public List<int> QueryIntList(string key)
		{
			return QueryIntArray(key)?.ToList();
		}

		/// <summary>
		/// The values under the key; when it is absent, null, or an empty list with create.
		/// </summary>
		public List<long> QueryLongList(string key, bool create = false)
		{
			return QueryLongArray(key)?.ToList() ?? (create ? new List<long>() : null);
		}

		public List<DData> QueryDataList(string key)
		{
			return Items(Query(key))?.Cast<DData>().ToList();
		}

		/// <summary>
		/// The value as a T, stored as it is or read back from its JSON form; default when absent.
		/// </summary>
		public T Query<T>(string key)
		{
			object value = Query(key);
			return value is T t ? t : value == null ? default : JsonSerializer.Deserialize<T>(ToJson(value), s_JsonOptions);
		}

		/// <summary>
		/// A list of plain objects, stored as they are or read back from their JSON form.
		/// </summary>
		public List<T> QueryList<T>(string key)
		{
			object value = Query(key);
			if (value is List<T> list)
			{
				return list;
			}
			return Items(value)?.Select(v => v is T t ? t : JsonSerializer.Deserialize<T>(ToJson(v), s_JsonOptions)).ToList();
		}

		public void Set(string key, object value)
		{
			this[key] = value;
		}

		public void SetInt(string key, int value) => this[key] = value;

		public void SetLong(string key, long value) => this[key] = value;

		public void SetBoolean(string key, bool value) => this[key] = value;

		public void SetString(string key, string value) => this[key] = value;

		public void SetFix64(string key, Fix64 value) => this[key] = value;

		public void SetData(string key, DData value) => this[key] = value;

		/// <summary>
		/// key=value pairs joined by '&' in insertion order, the values as they are (for signing).
		/// </summary>
		public string ToHttpParam()
		{
			return string.Join("&", this.Select(kv => $"{kv.Key}={Text(kv.Value)}"));
		}

		/// <summary>
		/// The url with this bag as its escaped query string.
		/// </summary>
		public string BuilHttpUrl(string url)
		{
			string query = string.Join("&", this.Select(kv => $"{Uri.EscapeDataString(kv.Key)}={Uri.EscapeDataString(Text(kv.Value))}"));
			return Count == 0 ? url : url + (url.Contains('?') ? "&" : "?") + query;
		}

		private static string Text(object value)
		{
			return value as string ?? Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
		}

		public override string ToString()
		{
			return ToJson(this);
		}

		private static string ToJson(object value)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				{
					Write(writer, value);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		private static void Write(Utf8JsonWriter writer, object value)
		{
			switch (value)
			{
				case null:
					writer.WriteNullValue();
					break;
				case string s:
					writer.WriteStringValue(s);
					break;
				case bool b:
					writer.WriteBooleanValue(b);
					break;
				case int i:
					writer.WriteNumberValue(i);
					break;
				case long l:
					writer.WriteNumberValue(l);
					break;
				case Fix64 f:
					writer.WriteNumberValue(f.dbl_value);
					break;
				case Enum e:
					writer.WriteNumberValue(Convert.ToInt64(e, CultureInfo.InvariantCulture));
					break;
				case byte[] bytes:
					writer.WriteBase64StringValue(bytes);
					break;
				case IConvertible c when c.GetTypeCode() != TypeCode.Object:
					writer.WriteNumberValue(Convert.ToDouble(c, CultureInfo.InvariantCulture));
					break;
				case IDictionary dictionary:
					writer.WriteStartObject();
					foreach (DictionaryEntry entry in dictionary)
					{
						writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
						Write(writer, entry.Value);
					}
					writer.WriteEndObject();
					break;
				case IEnumerable items:
					writer.WriteStartArray();
					foreach (object item in items)
					{
						Write(writer, item);
					}
					writer.WriteEndArray();
					break;
				default:
					JsonSerializer.Serialize(writer, value, value.GetType(), s_JsonOptions);
					break;
			}
		}

		/// <summary>
		/// Arrays of objects come back as DData[], other arrays as object[].
		/// </summary>
		private static object ToArray(IEnumerable<object> values)
		{
			object[] items = values.ToArray();
			return items.Length > 0 && items.All(i => i is DData) ? items.Cast<DData>().ToArray() : items;
		}

		private static void ReadObject(JsonElement element, DData data)
		{
			foreach (JsonProperty property in element.EnumerateObject())
			{
				data[property.Name] = Read(property.Value);
			}
		}

		/// <summary>
		/// Objects come back as DData, arrays of objects as DData[], other arrays as object[],
		/// whole numbers as int or long.
		/// </summary>
		private static object Read(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					DData data = new DData();
					ReadObject(element, data);
					return data;
				case JsonValueKind.Array:
					return ToArray(element.EnumerateArray().Select(Read));
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					if (element.TryGetInt32(out int i))
					{
						return i;
					}
					if (element.TryGetInt64(out long l))
					{
						return l;
					}
					return element.GetDouble();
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
