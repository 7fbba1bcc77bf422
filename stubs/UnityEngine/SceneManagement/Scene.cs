// Part of the stand-in for the Unity engine: a handle to a scene.
namespace UnityEngine.SceneManagement
{
	/// <summary>Run-time data structure for a scene, compared by handle.</summary>
	public struct Scene
	{
		#region Fields

		private int m_Handle;

		#endregion

		#region Construction

		/// <summary>Wraps a scene handle.</summary>
		internal Scene(int handle)
		{
			m_Handle = handle;
		}

		#endregion

		#region Properties

		/// <summary>The scene handle.</summary>
		internal int handle
		{
			get { return m_Handle; }
		}

		/// <summary>The scene name (null for an invalid scene).</summary>
		public string name
		{
			get
			{
				SceneData data = Data;
				return data != null ? data.Name : null;
			}
		}

		/// <summary>The build index (0 for the boot scene, -1 otherwise).</summary>
		public int buildIndex
		{
			get
			{
				SceneData data = Data;
				return data != null ? data.BuildIndex : -1;
			}
		}

		private SceneData Data
		{
			get { return SceneManager.FindData(m_Handle); }
		}

		#endregion
	}
}
