/*
 * Tints the required BUIImage with the BackgroundColor of a BUIStyleResource, in the editor as
 * well as at runtime. In play mode it also copies this component's enabled state onto the image.
 * Awake caches the image and applies the serialized style, and the Style setter swaps in a new
 * style and reapplies its color.
 */
using UnityEngine;
using UnityEngine.UI;
using TelraTia.BelnoTra.Styles;


namespace TelraTia.BelnoTra
{
	[ExecuteInEditMode]
	[RequireComponent(typeof(BUIImage))]
	public class BUIBackground : MonoBehaviour, IBUIElement, IBUIStylable, IBUIStylable<BUIStyleResource>
	{
        #region Inspector Variables

        [SerializeField]
		private BUIStyleResource m_Style;

		#endregion

		
		#region Private Variables

		private BUIImage m_Image;

        #endregion


        #region Properties

		/// <summary>
		/// This property is write-only; null values are ignored by SetStyle.
		/// </summary>
		public BUIStyleResource Style
		{
			set
			{
				SetStyle(value);
			}
		}

		#endregion

		#region Unity Methods

		private void Awake()
		{
			m_Image = GetComponent<BUIImage>();
			LoadColorFromStyle(m_Style);
		}

		/// <summary>
		/// Inside OnDisable, enabled is already false, so the image is hidden along with this
		/// component.
		/// </summary>
		private void OnDisable()
		{
			if (Application.isPlaying)
			{
				SetImageEnabled(enabled);
			}
		}

		/// <summary>
		/// Inside OnEnable, enabled is true, so the image is shown again.
		/// </summary>
		private void OnEnable()
		{
			if (Application.isPlaying)
			{
				SetImageEnabled(enabled);
			}
		}

		#endregion

		
		#region Private Methods

		private void LoadColorFromStyle(BUIStyleResource style)
		{
			// Before Awake has cached the image, nothing is tinted.
			if (m_Image != null && style != null)
			{
				m_Image.color = style.BackgroundColor;
			}
		}

		private void SetImageEnabled(bool isEnabled)
		{
			if (m_Image != null)
			{
				m_Image.enabled = isEnabled;
			}
		}

		private void SetStyle(BUIStyleResource style)
		{
			// A null style leaves the current style and color as they are.
			if (style != null)
			{
				m_Style = style;
				LoadColorFromStyle(m_Style);
			}
		}

		#endregion
	}
}
