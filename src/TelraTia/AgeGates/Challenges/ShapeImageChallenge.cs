using System.Collections.Generic;
using TelraTia.AgeGates.UI;
using UnityEngine;

namespace TelraTia.AgeGates.Challenges
{
	/// <summary>
	/// The shape challenge under an image of the app the gate leads to: the challenge parameter APP_IMAGE (a
	/// texture) is shown in the view's app image.
	/// </summary>
	public class ShapeImageChallenge : ShapeChallenge
	{
		#region Constants
		private const string APP_IMAGE_KEY = "APP_IMAGE";
		#endregion

		#region Vars
		private Dictionary<string, object> m_Parameters;
		#endregion

		#region Constructors
		public ShapeImageChallenge(AgeGateViewUI viewUI, Dictionary<string, object> parameters) : base(viewUI)
		{
			m_Parameters = parameters;
		}
		#endregion

		#region Public Methods
		public override void Reset()
		{
			base.Reset();
			object image;
			if(m_ViewUI != null && m_ViewUI.AppImage != null && m_Parameters != null && m_Parameters.TryGetValue(APP_IMAGE_KEY, out image))
			{
				m_ViewUI.AppImage.SetTexture(image as Texture);
				m_ViewUI.AppImage.gameObject.SetActive(true);
			}
		}
		#endregion
	}
}
