// Part of the stand-in for the Unity engine: a key of an AnimationCurve.
using System;

namespace UnityEngine
{
	/// <summary>
	/// A single keyframe that can be injected into an animation curve: a time, a value and the
	/// incoming and outgoing tangents (slopes) used by the cubic Hermite interpolation.
	/// </summary>
	[Serializable]
	public struct Keyframe
	{
		#region Fields

		private float m_Time;
		private float m_Value;
		private float m_InTangent;
		private float m_OutTangent;

		#endregion

		#region Construction

		/// <summary>Creates a keyframe with zero tangents.</summary>
		public Keyframe(float time, float value)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = 0;
			m_OutTangent = 0;
		}

		/// <summary>Creates a keyframe with the given tangents.</summary>
		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			m_Time = time;
			m_Value = value;
			m_InTangent = inTangent;
			m_OutTangent = outTangent;
		}

		#endregion

		#region Properties

		/// <summary>The time of the keyframe.</summary>
		public float time { get { return m_Time; } set { m_Time = value; } }

		/// <summary>The value of the curve at the keyframe.</summary>
		public float value { get { return m_Value; } set { m_Value = value; } }

		/// <summary>The incoming tangent (slope) for this key.</summary>
		public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }

		/// <summary>The outgoing tangent (slope) for this key.</summary>
		public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }

		#endregion
	}
}
