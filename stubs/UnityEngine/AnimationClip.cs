// Part of the stand-in for the Unity engine: an animation clip (curves over the values of an object's components).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Curves, each animating one value (a field or property) of a component under an object; sampling the clip at a
	/// time sets those values. A bool value is on where its curve is not 0, an int takes the curve's rounded value.
	/// </summary>
	public class AnimationClip : Object
	{
		#region Types

		/// <summary>One curve and the value it animates.</summary>
		private class CurveBinding
		{
			public string Path;
			public Type Type;
			public string PropertyName;
			public AnimationCurve Curve;
		}

		#endregion

		#region Fields

		private const BindingFlags k_MemberFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		private readonly List<CurveBinding> m_Bindings = new List<CurveBinding>();

		#endregion

		#region Properties

		/// <summary>The time of the clip's last key, in seconds.</summary>
		public float length
		{
			get
			{
				float end = 0f;
				foreach (CurveBinding binding in m_Bindings)
				{
					foreach (Keyframe key in binding.Curve.keys)
					{
						end = Math.Max(end, key.time);
					}
				}
				return end;
			}
		}

		#endregion

		#region Public API

		/// <summary>Animates the value <paramref name="propertyName"/> of the <paramref name="type"/> component of the object at <paramref name="relativePath"/> ("" for the root).</summary>
		public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
		{
			m_Bindings.RemoveAll(b => b.Path == relativePath && b.Type == type && b.PropertyName == propertyName);
			if (curve != null)
			{
				m_Bindings.Add(new CurveBinding { Path = relativePath ?? string.Empty, Type = type, PropertyName = propertyName, Curve = curve });
			}
		}

		/// <summary>Sets the animated values under <paramref name="go"/> to those of the curves at <paramref name="time"/>.</summary>
		public void SampleAnimation(GameObject go, float time)
		{
			foreach (CurveBinding binding in m_Bindings)
			{
				Transform transform = binding.Path.Length == 0 ? go.transform : go.transform.Find(binding.Path);
				Component target = transform != null ? transform.GetComponent(binding.Type) : null;
				if (target != null)
				{
					SetValue(target, binding.PropertyName, binding.Curve.Evaluate(time));
				}
			}
		}

		#endregion

		#region Internal

		private static void SetValue(Component target, string name, float value)
		{
			for (Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(name, k_MemberFlags | BindingFlags.DeclaredOnly);
				if (field != null)
				{
					field.SetValue(target, Convert(value, field.FieldType));
					return;
				}
				PropertyInfo property = type.GetProperty(name, k_MemberFlags | BindingFlags.DeclaredOnly);
				if (property != null && property.CanWrite)
				{
					property.SetValue(target, Convert(value, property.PropertyType));
					return;
				}
			}
		}

		private static object Convert(float value, Type type)
		{
			if (type == typeof(bool))
			{
				return value != 0f;
			}
			if (type == typeof(int))
			{
				return Mathf.RoundToInt(value);
			}
			return System.Convert.ChangeType(value, type);
		}

		#endregion
	}
}
