using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Playables;

namespace Landano.Timeline.Event
{
	/// <summary>
	/// The behaviour of an event clip: when the director's time reaches the clip, it calls the public method named by
	/// its key ("Component.Method") on the track's bound object, with no argument or with the clip's argument of the
	/// method's parameter type (string, float, int or bool).
	/// </summary>
	[Serializable]
	public class TimelineEventBehaviour : PlayableBehaviour
	{
		#region Vars
		/// <summary>
		/// "Component.Method", or INVALID_METHOD_KEY for no call.
		/// </summary>
		[SerializeField]
		private string m_MethodKey = TimelineUtilities.INVALID_METHOD_KEY;

		[SerializeField]
		private string m_StringArgument = string.Empty;

		[SerializeField]
		private float m_FloatArgument;

		[SerializeField]
		private int m_IntArgument;

		[SerializeField]
		private bool m_BoolArgument;
		#endregion

		#region Public properties
		/// <summary>
		/// The object the track is bound to, whose component is called.
		/// </summary>
		public GameObject TargetObject { get; set; }
		#endregion

		#region Public Methods
		/// <summary>
		/// Calls the method when the clip starts; a key that names no method of the object is reported.
		/// </summary>
		public override void OnBehaviourPlay(Playable playable, FrameData info)
		{
			if (TargetObject == null || string.IsNullOrEmpty(m_MethodKey) || m_MethodKey == TimelineUtilities.INVALID_METHOD_KEY)
			{
				return;
			}
			string[] parts = m_MethodKey.Split(TimelineUtilities.KEY_SPLIT_CHAR);
			if (parts.Length == 2)
			{
				foreach (Component component in TargetObject.GetComponents<Component>())
				{
					if (component.GetType().Name == parts[0] && Call(component, parts[1]))
					{
						return;
					}
				}
			}
			Debudge.LogWarningFormat(TimelineUtilities.DEBUDGE_TAG, "{0} has no method {1} to call.", TargetObject.name, m_MethodKey);
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Calls the component's method of that name that takes nothing or one supported argument.
		/// </summary>
		private bool Call(Component component, string methodName)
		{
			foreach (MethodInfo method in component.GetType().GetMethods(TimelineUtilities.METHOD_BINDING_FLAGS))
			{
				if (method.Name != methodName)
				{
					continue;
				}
				ParameterInfo[] parameters = method.GetParameters();
				if (parameters.Length == 0)
				{
					method.Invoke(component, null);
					return true;
				}
				if (parameters.Length == 1 && TimelineUtilities.SUPPORTED_TYPES.Contains(parameters[0].ParameterType))
				{
					method.Invoke(component, new[] { GetArgument(parameters[0].ParameterType) });
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The clip's argument of the given type.
		/// </summary>
		private object GetArgument(Type type)
		{
			if (type == typeof(string))
			{
				return m_StringArgument;
			}
			if (type == typeof(float))
			{
				return m_FloatArgument;
			}
			if (type == typeof(int))
			{
				return m_IntArgument;
			}
			return m_BoolArgument;
		}
		#endregion
	}
}
