// Part of the stand-in for the Unity engine: the SerializeField attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Forces Unity to serialize a private field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public sealed class SerializeField : Attribute
	{
	}
}
