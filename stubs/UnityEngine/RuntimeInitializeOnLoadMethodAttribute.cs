// Part of the stand-in for the Unity engine: the RuntimeInitializeOnLoadMethod attribute.
using System;
using UnityEngine.Scripting;

namespace UnityEngine
{
	/// <summary>
	/// Marks a static method to be called automatically when the runtime starts, at the given load time.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class RuntimeInitializeOnLoadMethodAttribute : PreserveAttribute
	{
		#region Fields

		private RuntimeInitializeLoadType m_LoadType;

		#endregion

		#region Construction

		/// <summary>Calls the method after the first scene has loaded.</summary>
		public RuntimeInitializeOnLoadMethodAttribute()
		{
			m_LoadType = RuntimeInitializeLoadType.AfterSceneLoad;
		}

		/// <summary>Calls the method at <paramref name="loadType"/>.</summary>
		public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType)
		{
			m_LoadType = loadType;
		}

		#endregion

		#region Properties

		/// <summary>Set RuntimeInitializeOnLoadMethod type.</summary>
		public RuntimeInitializeLoadType loadType
		{
			get { return m_LoadType; }
			private set { m_LoadType = value; }
		}

		#endregion
	}
}
