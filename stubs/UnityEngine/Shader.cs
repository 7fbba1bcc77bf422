// Part of the stand-in for the Unity engine: a shader (a name; nothing is drawn).
namespace UnityEngine
{
	/// <summary>
	/// A shader, known by its name; materials are made from it.
	/// </summary>
	public sealed class Shader : Object
	{
		#region Public API

		/// <summary>The shader of that name (the stand-in draws nothing, so every shader is available).</summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}

		#endregion
	}
}
