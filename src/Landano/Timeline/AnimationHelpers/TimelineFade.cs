using UnityEngine;

namespace Landano.Timeline.AnimationHelpers
{
	public class TimelineFade : TimelineRendererUpdater
	{
		#region members

        [Range(0, 1)]
        [SerializeField]
        protected float m_TargetAlpha;

        [Space(10)]
        [SerializeField]
        [Tooltip( "If your shader is setup with Premultiplied alphas, you will need to check this." )]
        protected bool m_PremulAlpha = false;

        protected float m_PreviousAlphaOverride = -1;

		#endregion member

		#region Properties

		public float Alpha { 
			get { return m_TargetAlpha; } 
			set { m_TargetAlpha = value; } 
		}
      
		#endregion Properties

        #region Protected Methods
        
        protected override void UpdateRenderers()
        {
            // Starts at -1 so the first update always applies the alpha.
            if(m_TargetAlpha != m_PreviousAlphaOverride) //Only update if necessary
            {
                m_PreviousAlphaOverride = m_TargetAlpha;
                
                //Apply fade amount to sprites
                for (int i = 0; i < m_LandanoSprites.Count; i++)
                {
                    // Since sprites in the pooled projectile prefab touch this script and the script is not
                    // disabled when the projectile goes out of scope, sometimes the sprites do not exist
                    // on frames when the projectile explodes.
                    if(m_LandanoSprites[i] != null)
                    {
                        m_LandanoSprites[i].Alpha = m_TargetAlpha;
                    }
                }

                //Apply to additonnal renderers
                for (int i = 0; i < m_AdditionnalRenderers.Count; i++)
                {
					Material material = GetSharedMaterial(m_AdditionnalRenderers[i].sharedMaterial);
					m_AdditionnalRenderers[i].sharedMaterial = material;

                    // With premultiplied alpha the RGB is set to grey equal to alpha, for example
                    // 0.5 gives (0.5,0.5,0.5,0.5), so the color darkens along with the fade.
                    Color color = (!m_PremulAlpha) ? 
                                                        material.color : 
                                                        Color.Lerp( Color.black, Color.white, m_TargetAlpha );
					color.a = m_TargetAlpha;
                    material.color = color;
                }

				// Apply to text meshes.
				for (int i = 0; i < m_TextMeshes.Count; i++)
				{
					Color color = m_TextMeshes[i].color;
					color.a = m_TargetAlpha;
					m_TextMeshes[i].color = color;
				}
            }
        }
        #endregion Protected Methods
    }
}
