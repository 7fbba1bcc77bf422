using System.Collections;

using Newtonsoft.Json.Linq;

namespace TelraTia.JsonUtilities
{
	/// <summary>
	/// JSON conversions of strings and dictionaries.
	/// </summary>
	public static class JsonExtensions
	{
		#region Public Methods
		/// <summary>
		/// Encodes a dictionary (a Hashtable, a Dictionary) as a JSON object.
		/// </summary>
		/// <param name="dictionary">The dictionary to encode</param>
		/// <param name="prettyPrint">Whether the text is indented, one member a line</param>
		/// <returns>The JSON text</returns>
		public static string toJson(this IDictionary dictionary, bool prettyPrint = false)
		{
			return LandanoJson.jsonEncode(dictionary, prettyPrint, false);
		}

		/// <summary>
		/// Decodes a JSON object. Text that is not a JSON object gives null.
		/// </summary>
		/// <param name="json">The JSON text</param>
		/// <returns>The object's members</returns>
		public static Hashtable hashtableFromJson(this string json)
		{
			return LandanoJson.jsonDecode(json) as Hashtable;
		}

		/// <summary>
		/// Whether the text is one JSON value. An empty text is not.
		/// </summary>
		/// <param name="json">The text</param>
		/// <returns>True when it parses as JSON</returns>
		public static bool isValidJson(this string json)
		{
			JToken token;
			return LandanoJson.TryParse(json, out token);
		}
		#endregion
	}
}
