// Part of the stand-in for the Unity engine: the RequireComponent attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Declares that a component requires other components on the same GameObject (added automatically when it is added).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		#region Fields

		/// <summary>The first required component type.</summary>
		public Type m_Type0;

		/// <summary>The second required component type, or null.</summary>
		public Type m_Type1;

		/// <summary>The third required component type, or null.</summary>
		public Type m_Type2;

		#endregion

		#region Construction

		/// <summary>Requires a single component type.</summary>
		public RequireComponent(Type requiredComponent)
		{
			m_Type0 = requiredComponent;
		}

		/// <summary>Requires two component types.</summary>
		public RequireComponent(Type requiredComponent, Type requiredComponent2)
		{
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
		}

		/// <summary>Requires three component types.</summary>
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3)
		{
			m_Type0 = requiredComponent;
			m_Type1 = requiredComponent2;
			m_Type2 = requiredComponent3;
		}

		#endregion
	}
}
