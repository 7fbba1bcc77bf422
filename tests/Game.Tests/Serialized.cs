using System;
using System.Reflection;

namespace Game.Tests
{
	/// <summary>
	/// Sets the [SerializeField] fields a scene or an asset would hold.
	/// </summary>
	public static class Serialized
	{
		public static void Set(object target, string fieldName, object value)
		{
			for(Type type = target.GetType(); type != null; type = type.BaseType)
			{
				FieldInfo field = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if(field != null)
				{
					field.SetValue(target, value);
					return;
				}
			}
			throw new ArgumentException(target.GetType().Name + " has no field " + fieldName);
		}
	}
}
