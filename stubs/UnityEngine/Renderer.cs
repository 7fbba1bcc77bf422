// Part of the stand-in for the Unity engine: the base of renderers, holding a material (nothing is rendered).
namespace UnityEngine
{
	/// <summary>Draws its object with a material.</summary>
	public class Renderer : Component
	{
		#region Fields

		private Material m_Material;

		#endregion

		#region Properties

		/// <summary>This renderer's own material, created on first use.</summary>
		public Material material
		{
			get
			{
				if (m_Material == null)
				{
					m_Material = new Material();
				}
				return m_Material;
			}
		}

		#endregion
	}
}
