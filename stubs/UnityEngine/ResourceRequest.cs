// Part of the stand-in for the Unity engine: the operation returned by Resources.LoadAsync.
using System;

namespace UnityEngine
{
	/// <summary>Asynchronous load request from <see cref="Resources"/>; finished on the next frame step.</summary>
	public class ResourceRequest : AsyncOperation
	{
		#region Fields

		private readonly string m_Path;
		private readonly Type m_Type;
		private bool m_Loaded;
		private Object m_Asset;

		#endregion

		#region Construction

		/// <summary>Creates an empty request.</summary>
		public ResourceRequest()
		{
		}

		/// <summary>Creates a request for the given path and type.</summary>
		internal ResourceRequest(string path, Type type)
		{
			m_Path = path;
			m_Type = type;
			SetWork(EnsureLoaded);
		}

		#endregion

		#region Properties

		/// <summary>The loaded asset (loads it at once if the request has not finished yet), or null.</summary>
		public Object asset
		{
			get
			{
				EnsureLoaded();
				return m_Asset;
			}
		}

		#endregion

		#region Internal

		/// <summary>Loads the asset if not done yet.</summary>
		internal void EnsureLoaded()
		{
			if (!m_Loaded && m_Path != null)
			{
				m_Loaded = true;
				m_Asset = Resources.Load(m_Path, m_Type);
			}
		}

		#endregion
	}
}
