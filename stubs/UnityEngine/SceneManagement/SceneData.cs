// Part of the stand-in for the Unity engine: the engine-side record of one scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	/// <summary>Engine-side record of a scene: handle, name, build index, loaded flag and root objects.</summary>
	internal sealed class SceneData
	{
		#region Construction

		/// <summary>Creates the record.</summary>
		public SceneData(int handle, string name, int buildIndex)
		{
			Handle = handle;
			Name = name;
			BuildIndex = buildIndex;
			Roots = new List<GameObject>();
		}

		#endregion

		#region Properties

		/// <summary>Unique scene handle.</summary>
		public int Handle { get; private set; }

		/// <summary>Scene name.</summary>
		public string Name { get; private set; }

		/// <summary>Build index (0 for the boot scene, -1 when not in the build).</summary>
		public int BuildIndex { get; private set; }

		/// <summary>Is the scene loaded?</summary>
		public bool IsLoaded { get; set; }

		/// <summary>Set once an unload was requested.</summary>
		public bool IsUnloading { get; set; }

		/// <summary>Root GameObjects in hierarchy order (live list).</summary>
		public List<GameObject> Roots { get; private set; }

		#endregion

		#region Public API

		/// <summary>Adds a root GameObject and moves its hierarchy into this scene.</summary>
		public void AddRoot(GameObject gameObject)
		{
			if (!Roots.Contains(gameObject))
			{
				Roots.Add(gameObject);
			}
			gameObject.SetSceneRecursive(this);
		}

		#endregion
	}
}
