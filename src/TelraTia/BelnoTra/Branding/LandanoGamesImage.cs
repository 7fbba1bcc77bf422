/*
 * In Awake, when BuildInfo.IsLandanoGames is true, puts the serialized texture on the serialized
 * BUIImage; otherwise the image keeps whatever it already shows.
 */
using TelraTia.BelnoTra.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra.Branding
{
	internal class LandanoGamesImage : MonoBehaviour
	{
		[SerializeField,Tooltip("The BUIImage used to display the texture.")] private BUIImage m_Image;
		[SerializeField,Tooltip("The Texture used for \"Landano Games\" branding.")] private Texture m_Texture;


		private void Awake()
		{
			if (BuildInfo.IsLandanoGames)
			{
				SetTexture(m_Image, m_Texture);
			}
		}
		private static void SetTexture(BUIImage image, Texture texture)
		{
			// If no image is assigned, nothing happens.
			if (image != null)
			{
				image.SetTexture(texture);
			}
		}

	}
}
