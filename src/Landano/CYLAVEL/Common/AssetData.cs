using System;
using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// Named values a visuals prefab gives a part of it (a width, an offset, a scale), read by the game by name or
	/// by the name's hash (string.GetHashCode).
	/// </summary>
	public class AssetData : MonoBehaviour
	{
		#region Nested Types
		/// <summary>
		/// A named number.
		/// </summary>
		[Serializable]
		public class FloatValue
		{
			public string m_Key;
			public float m_Value;
		}

		/// <summary>
		/// A named vector.
		/// </summary>
		[Serializable]
		public class Vector3Value
		{
			public string m_Key;
			public Vector3 m_Value;
		}
		#endregion

		#region Vars
		[SerializeField]
		private List<FloatValue> m_FloatValues = new List<FloatValue>();

		[SerializeField]
		private List<Vector3Value> m_Vector3Values = new List<Vector3Value>();
		#endregion

		#region Public Methods
		/// <summary>
		/// The number of that name, or <paramref name="defaultValue"/>.
		/// </summary>
		public float GetFloatValue(string key, float defaultValue)
		{
			return GetFloatValue(key.GetHashCode(), defaultValue);
		}

		/// <summary>
		/// The number whose name has that hash, or 0.
		/// </summary>
		public float GetFloatValue(int keyHash)
		{
			return GetFloatValue(keyHash, 0f);
		}

		/// <summary>
		/// The number whose name has that hash, or <paramref name="defaultValue"/>.
		/// </summary>
		public float GetFloatValue(int keyHash, float defaultValue)
		{
			FloatValue entry = m_FloatValues.Find(x => x.m_Key.GetHashCode() == keyHash);
			return entry != null ? entry.m_Value : defaultValue;
		}

		/// <summary>
		/// The vector of that name, or <paramref name="defaultValue"/>.
		/// </summary>
		public Vector3 GetVector3Value(string key, Vector3 defaultValue)
		{
			Vector3Value entry = m_Vector3Values.Find(x => x.m_Key == key);
			return entry != null ? entry.m_Value : defaultValue;
		}
		#endregion
	}
}
