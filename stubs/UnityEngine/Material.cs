// Part of the stand-in for the Unity engine: a material keeps its shader and the values set on it (nothing is rendered).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>The shader and the shader values a renderer draws with.</summary>
	public class Material : Object
	{
		#region Fields

		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		#endregion

		#region Properties

		/// <summary>The main color.</summary>
		public Color color { get; set; } = Color.white;

		/// <summary>The shader used.</summary>
		public Shader shader { get; set; }

		#endregion

		#region Values

		/// <summary>Sets a float value of the shader.</summary>
		public void SetFloat(string name, float value)
		{
			m_Floats[name] = value;
		}

		#endregion
	}
}
