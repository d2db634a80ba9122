/*
 * Converts JSON text to and from plain trees using Newtonsoft.Json. Parse reads a single token
 * tree and rebuilds it with Plain, and Stringify serializes through JsonConvert, compact unless a
 * formatting is given.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace gs.data {
	/// <summary>
	/// JSON text to and from plain trees: objects are Dictionary&lt;string,object&gt;, arrays List&lt;object&gt;,
	/// integers long, other numbers double.
	/// </summary>
	public static class JSON {
		/// <summary>Returns default(T) when the text is not JSON or is not a T.</summary>
		public static T Parse<T>(string text) {
			if (text == null) {
				return default(T);
			}
			try {
				// DateParseHandling.None keeps date-like strings as strings instead of DateTime.
				using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None }) {
					object value = Plain(JToken.ReadFrom(reader));
					// Any further token after the first value makes the whole text count as
					// invalid.
					if (reader.Read()) {
						return default(T);
					}
					// Example: Parse<IDictionary<string, object>>("[1]") returns null, because the
					// result is a List<object>.
					return value is T ? (T)value : default(T);
				}
			} catch (JsonException) {
				return default(T);
			}
		}

		public static string Stringify(object obj) {
			return Stringify(obj, Formatting.None);
		}

		public static string Stringify(object obj, Formatting formatting) {
			return JsonConvert.SerializeObject(obj, formatting);
		}

		static object Plain(JToken token) {
			switch (token.Type) {
				case JTokenType.Object:
					var obj = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)token).Properties()) {
						obj[property.Name] = Plain(property.Value);
					}
					return obj;
				case JTokenType.Array:
					var list = new List<object>();
					foreach (JToken item in (JArray)token) {
						list.Add(Plain(item));
					}
					return list;
				case JTokenType.Integer:
					object value = ((JValue)token).Value;
					// An integer too large for long arrives as a BigInteger and is returned as a
					// double, which can lose digits.
					return value is long ? value : (object)(double)token;
				case JTokenType.Float:
					return (double)token;
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					// Strings, booleans and other scalar tokens are returned as their underlying
					// value.
					return ((JValue)token).Value;
			}
		}
	}
}
