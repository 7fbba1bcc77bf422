// Part of the stand-in for the Unity engine: a shader, known by name only (nothing is rendered).
namespace UnityEngine
{
	/// <summary>A shader program, found by name.</summary>
	public class Shader : Object
	{
		#region Lookup

		/// <summary>The shader of that name.</summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}

		#endregion
	}
}
