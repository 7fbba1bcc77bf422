using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra
{
	/// <summary>
	/// An image of the toolkit: a graphic that shows a texture.
	/// </summary>
	public class BUIImage : Graphic
	{
		#region Inspector Variables

		[SerializeField]
		private Texture m_Texture;

		#endregion


		#region Public Methods

		/// <summary>
		/// Shows the given texture.
		/// </summary>
		public void SetTexture(Texture texture)
		{
			m_Texture = texture;
		}

		#endregion
	}
}
