// Part of the stand-in for the Unity engine: keyframed float curve.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A collection of keyframes evaluated with Unity's cubic Hermite interpolation between consecutive keys.
	/// </summary>
	[Serializable]
	public class AnimationCurve
	{
		#region Fields

		private List<Keyframe> m_Keys = new List<Keyframe>();

		#endregion

		#region Construction

		/// <summary>Creates an empty animation curve.</summary>
		public AnimationCurve()
		{
		}

		#endregion

		#region Keys

		/// <summary>All keys defined in the animation curve (a copy; setting replaces them, sorted by time).</summary>
		public Keyframe[] keys
		{
			get { return m_Keys.ToArray(); }
			set { SetKeys(value); }
		}

		/// <summary>Replaces the keys with <paramref name="keys"/> (null clears), sorted by time.</summary>
		private void SetKeys(Keyframe[] keys)
		{
			m_Keys.Clear();
			if (keys == null)
				return;
			m_Keys.AddRange(keys);
			// Stable sort by time.
			List<KeyValuePair<int, Keyframe>> indexed = new List<KeyValuePair<int, Keyframe>>(m_Keys.Count);
			for (int i = 0; i < m_Keys.Count; i++)
				indexed.Add(new KeyValuePair<int, Keyframe>(i, m_Keys[i]));
			indexed.Sort((a, b) =>
			{
				int c = a.Value.time.CompareTo(b.Value.time);
				return c != 0 ? c : a.Key.CompareTo(b.Key);
			});
			for (int i = 0; i < indexed.Count; i++)
				m_Keys[i] = indexed[i].Value;
		}

		/// <summary>
		/// Adds a new key to the curve with smooth tangents computed for it.
		/// Returns the index of the added key, or -1 if a key already exists at that time.
		/// </summary>
		public int AddKey(float time, float value)
		{
			int index = AddKey(new Keyframe(time, value));
			if (index != -1)
				RecalculateSplineSlope(index);
			return index;
		}

		/// <summary>Adds a new key to the curve. Returns its index, or -1 if a key already exists at that time.</summary>
		private int AddKey(Keyframe key)
		{
			int index = 0;
			while (index < m_Keys.Count && m_Keys[index].time < key.time)
				index++;
			if (index < m_Keys.Count && m_Keys[index].time == key.time)
				return -1;
			m_Keys.Insert(index, key);
			return index;
		}

		/// <summary>Sets the tangents of the key at <paramref name="index"/> to the smooth slope through its neighbours.</summary>
		private void RecalculateSplineSlope(int index)
		{
			int count = m_Keys.Count;
			if (count < 2)
				return;

			Keyframe key = m_Keys[index];
			float slope;
			if (index == 0)
			{
				slope = SafeSlope(m_Keys[1].value - key.value, m_Keys[1].time - key.time);
			}
			else if (index == count - 1)
			{
				slope = SafeSlope(key.value - m_Keys[index - 1].value, key.time - m_Keys[index - 1].time);
			}
			else
			{
				float m1 = SafeSlope(key.value - m_Keys[index - 1].value, key.time - m_Keys[index - 1].time);
				float m2 = SafeSlope(m_Keys[index + 1].value - key.value, m_Keys[index + 1].time - key.time);
				slope = 0.5F * m1 + 0.5F * m2;
			}
			key.inTangent = slope;
			key.outTangent = slope;
			m_Keys[index] = key;
		}

		/// <summary>dy / dx, or 0 when dx is zero.</summary>
		private static float SafeSlope(float dy, float dx)
		{
			return dx != 0F ? dy / dx : 0F;
		}

		#endregion

		#region Evaluation

		/// <summary>Evaluates the curve at <paramref name="time"/>.</summary>
		public float Evaluate(float time)
		{
			int count = m_Keys.Count;
			if (count == 0)
				return 0F;
			if (count == 1)
				return m_Keys[0].value;

			float begin = m_Keys[0].time;
			float end = m_Keys[count - 1].time;

			if (time <= begin)
				return m_Keys[0].value;
			if (time >= end)
				return m_Keys[count - 1].value;

			// Find the segment [lhs, rhs) containing time.
			int rhsIndex = 1;
			while (rhsIndex < count - 1 && m_Keys[rhsIndex].time <= time)
				rhsIndex++;
			return HermiteInterpolate(time, m_Keys[rhsIndex - 1], m_Keys[rhsIndex]);
		}

		/// <summary>Cubic Hermite interpolation between two keys using the outgoing tangent of lhs and incoming tangent of rhs.</summary>
		private static float HermiteInterpolate(float curveT, Keyframe lhs, Keyframe rhs)
		{
			float dx = rhs.time - lhs.time;
			if (dx == 0F)
				return lhs.value;

			float t = (curveT - lhs.time) / dx;
			float m0 = lhs.outTangent * dx;
			float m1 = rhs.inTangent * dx;

			// Infinite tangents mean a stepped (constant) segment.
			if (float.IsInfinity(m0) || float.IsInfinity(m1))
				return lhs.value;

			float t2 = t * t;
			float t3 = t2 * t;

			float a = 2.0F * t3 - 3.0F * t2 + 1.0F;
			float b = t3 - 2.0F * t2 + t;
			float c = t3 - t2;
			float d = -2.0F * t3 + 3.0F * t2;

			return a * lhs.value + b * m0 + c * m1 + d * rhs.value;
		}

		#endregion
	}
}
