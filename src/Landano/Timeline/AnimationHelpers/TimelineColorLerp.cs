/*
 * Tints a set of sprites, renderers and text meshes with a colour blended between a start and an
 * end colour by a 0–1 ratio. The base class calls UpdateRenderers from Start and every LateUpdate.
 * Each target keeps its own alpha, and only the RGB channels are driven.
 */
using UnityEngine;

namespace Landano.Timeline.AnimationHelpers
{
	public class TimelineColorLerp : TimelineRendererUpdater
	{
		#region members

		[Range(0,1)]
		[SerializeField]
		private float m_Ratio;
		[Space(10)] 
		[SerializeField] 
		private Color m_StartColor; 
		[SerializeField]
		private Color m_EndColor;
		[SerializeField]
		private bool m_CreateMaterialForAdditionalRenderers = true;
		[SerializeField]
		private bool m_UpdateColor = true;

		/// <summary>
		/// -1 is outside the inspector range of 0..1, so the first update after loading always
		/// applies the colour.
		/// </summary>
		private float m_PreviousRatio = -1;

		#endregion //members
		
		#region properties

		public Color StartColor
		{
			get { return m_StartColor; }
			set { m_StartColor = value; }
		}

		public Color EndColor
		{
			get { return m_EndColor; }
			set { m_EndColor = value; }
		}

		public float Ratio { get { return m_Ratio; } set { m_Ratio = value; } }

		#endregion //properties

		#region public methods

		protected override void UpdateRenderers()
		{
			// Nothing is written unless the ratio has changed. The previous ratio is stored only
			// when m_UpdateColor is on, so a ratio change made while it is off still applies once
			// it is turned back on.
			if (m_Ratio != m_PreviousRatio && m_UpdateColor)
			{
				m_PreviousRatio = m_Ratio;
				
				// Example: a red start (1,0,0), a blue end (0,0,1) and a ratio of 0.25 give
				// (0.75,0,0.25).
				Color currentColor = Color.Lerp(m_StartColor, m_EndColor, m_Ratio);
				
				// LandanoSprites
				for (int i = 0; i < m_LandanoSprites.Count; i++)
				{
					// The alpha is copied from each target before writing, so any fade set
					// elsewhere survives the tint.
					currentColor.a = m_LandanoSprites[i].color.a;
					m_LandanoSprites[i].color = currentColor;
				}
				
				// Additional Renderers
				for (int i = 0; i < m_AdditionnalRenderers.Count; i++)
				{
					Material renderersSharedMat;
					// With the flag on, the base class swaps in a per-original copy of the
					// material. With it off, the tint is written into the shared material itself,
					// which changes every renderer that uses it.
					if (m_CreateMaterialForAdditionalRenderers)
					{
						renderersSharedMat = GetSharedMaterial(m_AdditionnalRenderers[i].sharedMaterial);
						m_AdditionnalRenderers[i].sharedMaterial = renderersSharedMat;
					}
					else
					{
						renderersSharedMat = m_AdditionnalRenderers[i].sharedMaterial;
					}
					currentColor.a = renderersSharedMat.color.a;
					renderersSharedMat.color = currentColor;
				}

				// Text Meshes.
				for (int i = 0; i < m_TextMeshes.Count; i++)
				{
					currentColor.a = m_TextMeshes[i].color.a;
					m_TextMeshes[i].color = currentColor;
				}
			}
		}
		#endregion //public methods
	}
}
