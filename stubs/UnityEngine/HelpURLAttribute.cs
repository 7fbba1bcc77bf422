// Part of the stand-in for the Unity engine: the HelpURL attribute.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Provides a custom documentation URL for a class.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class HelpURLAttribute : Attribute
	{
		#region Fields

		private readonly string m_Url;

		#endregion

		#region Construction

		/// <summary>Sets the documentation URL.</summary>
		public HelpURLAttribute(string url)
		{
			m_Url = url;
		}

		#endregion

		#region Properties

		/// <summary>The documentation URL.</summary>
		public virtual string URL { get { return m_Url; } }

		#endregion
	}
}
