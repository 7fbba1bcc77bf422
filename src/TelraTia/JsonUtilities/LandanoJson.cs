using System.Collections;
using System.Globalization;
using System.IO;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TelraTia.JsonUtilities
{
	/// <summary>
	/// Decodes JSON text into plain values and encodes them back: an object is a <see cref="Hashtable"/>, an array an
	/// <see cref="ArrayList"/>, a whole number a long, another number a double, then string, bool and null.
	/// </summary>
	public static class LandanoJson
	{
		#region Public Methods
		/// <summary>
		/// Decodes a JSON text. Text that is not JSON gives null.
		/// </summary>
		/// <param name="json">The JSON text</param>
		/// <returns>A Hashtable, ArrayList, long, double, string, bool or null</returns>
		public static object jsonDecode(string json)
		{
			JToken token;
			if(!TryParse(json, out token))
			{
				return null;
			}
			return ToValue(token);
		}

		/// <summary>
		/// Encodes a value made of dictionaries, lists and plain values as JSON text.
		/// </summary>
		/// <param name="json">The value to encode</param>
		/// <param name="prettyPrint">Whether the text is indented, one member a line</param>
		/// <param name="escapeUnicode">Whether characters outside ASCII are written as \u escapes</param>
		/// <returns>The JSON text</returns>
		public static string jsonEncode(object json, bool prettyPrint, bool escapeUnicode)
		{
			JsonSerializerSettings settings = new JsonSerializerSettings();
			settings.Formatting = prettyPrint ? Formatting.Indented : Formatting.None;
			settings.StringEscapeHandling = escapeUnicode ? StringEscapeHandling.EscapeNonAscii : StringEscapeHandling.Default;
			return JsonConvert.SerializeObject(json, settings);
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Parses a JSON text, strings kept as written (no dates). False when the text is not one JSON value.
		/// </summary>
		/// <param name="json">The JSON text</param>
		/// <param name="token">The parsed value</param>
		/// <returns>Whether the text is JSON</returns>
		internal static bool TryParse(string json, out JToken token)
		{
			token = null;
			if(json == null)
			{
				return false;
			}
			try
			{
				using(JsonTextReader reader = new JsonTextReader(new StringReader(json)))
				{
					reader.DateParseHandling = DateParseHandling.None;
					token = JToken.ReadFrom(reader);
					// Anything after the value makes the whole text invalid.
					if(reader.Read())
					{
						token = null;
						return false;
					}
				}
			}
			catch(JsonReaderException)
			{
				return false;
			}
			return true;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Turns a parsed value into Hashtables, ArrayLists and plain values.
		/// </summary>
		/// <param name="token">The parsed value</param>
		/// <returns>The plain value</returns>
		private static object ToValue(JToken token)
		{
			switch(token.Type)
			{
				case JTokenType.Object:
					Hashtable table = new Hashtable();
					foreach(JProperty property in ((JObject)token).Properties())
					{
						table[property.Name] = ToValue(property.Value);
					}
					return table;
				case JTokenType.Array:
					ArrayList list = new ArrayList();
					foreach(JToken item in (JArray)token)
					{
						list.Add(ToValue(item));
					}
					return list;
				case JTokenType.Integer:
					return System.Convert.ToInt64(((JValue)token).Value, CultureInfo.InvariantCulture);
				case JTokenType.Float:
					return System.Convert.ToDouble(((JValue)token).Value, CultureInfo.InvariantCulture);
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return ((JValue)token).Value;
			}
		}
		#endregion
	}
}
