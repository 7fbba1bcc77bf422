// Part of the stand-in for the Unity engine: layer bit mask.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A bit mask of layers, implicitly convertible to and from int.
	/// </summary>
	[Serializable]
	public struct LayerMask
	{
		#region Fields

		private int m_Mask;

		#endregion

		#region Properties

		/// <summary>Converts a layer mask value to an integer value.</summary>
		public int value { get { return m_Mask; } set { m_Mask = value; } }

		#endregion

		#region Conversions

		/// <summary>Converts a layer mask to its integer bit mask.</summary>
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }

		/// <summary>Converts an integer bit mask to a layer mask.</summary>
		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		#endregion
	}
}
