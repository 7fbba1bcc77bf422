// Part of the stand-in for the Unity engine: a handle to a scene.
using System.Collections.Generic;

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
		public int handle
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

		/// <summary>A made-up asset path "Assets/Scenes/{name}.unity".</summary>
		public string path
		{
			get
			{
				SceneData data = Data;
				return data != null ? "Assets/Scenes/" + data.Name + ".unity" : string.Empty;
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

		/// <summary>Is the scene loaded?</summary>
		public bool isLoaded
		{
			get
			{
				SceneData data = Data;
				return data != null && data.IsLoaded;
			}
		}

		/// <summary>Always false.</summary>
		public bool isDirty
		{
			get { return false; }
		}

		/// <summary>Number of root GameObjects.</summary>
		public int rootCount
		{
			get
			{
				SceneData data = Data;
				return data != null ? data.Roots.Count : 0;
			}
		}

		private SceneData Data
		{
			get { return SceneManager.FindData(m_Handle); }
		}

		#endregion

		#region Public API

		/// <summary>Is this a valid (existing) scene?</summary>
		public bool IsValid()
		{
			return Data != null;
		}

		/// <summary>Returns the root GameObjects of the scene.</summary>
		public GameObject[] GetRootGameObjects()
		{
			SceneData data = Data;
			return data != null ? data.Roots.ToArray() : new GameObject[0];
		}

		/// <summary>Fills the list with the root GameObjects of the scene.</summary>
		public void GetRootGameObjects(List<GameObject> rootGameObjects)
		{
			rootGameObjects.Clear();
			SceneData data = Data;
			if (data != null)
			{
				rootGameObjects.AddRange(data.Roots);
			}
		}

		/// <summary>Compares by handle.</summary>
		public static bool operator ==(Scene lhs, Scene rhs)
		{
			return lhs.m_Handle == rhs.m_Handle;
		}

		/// <summary>Compares by handle.</summary>
		public static bool operator !=(Scene lhs, Scene rhs)
		{
			return lhs.m_Handle != rhs.m_Handle;
		}

		/// <summary>Compares by handle.</summary>
		public override bool Equals(object other)
		{
			return other is Scene scene && scene.m_Handle == m_Handle;
		}

		/// <summary>The handle.</summary>
		public override int GetHashCode()
		{
			return m_Handle;
		}

		#endregion
	}
}
