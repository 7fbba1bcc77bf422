using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace TelraTia.JsonUtilities
{
	/// <summary>
	/// Typed reads of the values of a decoded JSON object.
	/// </summary>
	public static class HashtableExtensions
	{
		#region Public Methods
		/// <summary>
		/// The value of a key as the given type, or the default when the key is missing or its value null.
		/// A value of another plain type is converted, e.g. a JSON number 3 to an int, or "true" to a bool.
		/// </summary>
		/// <typeparam name="T">The type of the value</typeparam>
		/// <param name="table">The decoded object</param>
		/// <param name="key">The key</param>
		/// <param name="defaultValue">The value when the key is missing</param>
		/// <returns>The value</returns>
		public static T GetValue<T>(this Hashtable table, string key, T defaultValue)
		{
			object value = table[key];
			if(value == null)
			{
				return defaultValue;
			}
			if(value is T)
			{
				return (T)value;
			}
			return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Copies a decoded object into a dictionary, each key as a string and each value through the converter.
		/// </summary>
		/// <typeparam name="TKey">The key type, string</typeparam>
		/// <typeparam name="TValue">The value type</typeparam>
		/// <param name="table">The decoded object</param>
		/// <param name="valueConverter">Turns a value into TValue, e.g. Convert.ToBoolean</param>
		/// <returns>The dictionary</returns>
		public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this Hashtable table, Func<object, TValue> valueConverter)
		{
			Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
			foreach(DictionaryEntry entry in table)
			{
				dictionary[(TKey)Convert.ChangeType(entry.Key, typeof(TKey), CultureInfo.InvariantCulture)] = valueConverter(entry.Value);
			}
			return dictionary;
		}
		#endregion
	}
}
