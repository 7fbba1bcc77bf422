// Part of the stand-in for the Unity engine: finds and calls script messages (Update, Awake, ...) by name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Looks up message methods by name on a script type and its base types (public or private, as
	/// Unity does) and calls them, logging exceptions instead of letting them escape.
	/// </summary>
	internal static class MessageCache
	{
		#region Fields

		private const BindingFlags k_Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		private static readonly object[] s_NoArguments = new object[0];
		private static readonly Dictionary<string, MethodInfo> s_Cache = new Dictionary<string, MethodInfo>();

		#endregion

		#region Lookup

		/// <summary>Finds an instance method with the given name and parameter count, walking base types.</summary>
		public static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			string key = type.AssemblyQualifiedName + "|" + name + "|" + parameterCount;
			MethodInfo method;
			if (s_Cache.TryGetValue(key, out method))
			{
				return method;
			}
			method = null;
			for (Type current = type; current != null && current != typeof(Object) && current != typeof(object); current = current.BaseType)
			{
				foreach (MethodInfo candidate in current.GetMethods(k_Flags))
				{
					if (candidate.Name == name && !candidate.IsGenericMethodDefinition && candidate.GetParameters().Length == parameterCount)
					{
						method = candidate;
						break;
					}
				}
				if (method != null)
				{
					break;
				}
			}
			s_Cache[key] = method;
			return method;
		}

		/// <summary>Does the type have a parameterless message with that name?</summary>
		public static bool Has(Type type, string name)
		{
			return FindMethod(type, name, 0) != null;
		}

		#endregion

		#region Sending

		/// <summary>Calls the parameterless message on the target if it exists; returns its result.</summary>
		public static object Send(Object target, string name)
		{
			MethodInfo method = FindMethod(target.GetType(), name, 0);
			if (method == null)
			{
				return null;
			}
			return Call(target, method, s_NoArguments);
		}

		/// <summary>Calls the one-argument message (or a parameterless one with that name) on the target.</summary>
		public static object Send(Object target, string name, object argument)
		{
			MethodInfo method = FindMethod(target.GetType(), name, 1);
			if (method != null)
			{
				return Call(target, method, new object[] { argument });
			}
			return Send(target, name);
		}

		private static object Call(Object target, MethodInfo method, object[] arguments)
		{
			try
			{
				return method.Invoke(target, arguments);
			}
			catch (TargetInvocationException exception)
			{
				Debug.LogException(exception.InnerException ?? exception, target);
			}
			catch (Exception exception)
			{
				Debug.LogException(exception, target);
			}
			return null;
		}

		#endregion
	}
}
