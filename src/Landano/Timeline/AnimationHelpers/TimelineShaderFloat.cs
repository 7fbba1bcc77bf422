/*
 * Drives one float shader property on a single material that a list of renderers share. In Awake
 * or Start, depending on the mode, each listed renderer goes through AddRenderer. The first one
 * supplies the material, either as a new copy or as its own shared material. Update writes m_Value
 * whenever it differs from the material's current value. OnDestroy destroys the material only when
 * this component created it.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Landano.Timeline.AnimationHelpers
{
	public class TimelineShaderFloat : MonoBehaviour
	{
		#region Enums
		public enum eInitilizationLocation
		{
			AWAKE,
			START
		}
		#endregion //Enums

		#region Members

		[SerializeField]
		private string m_ShaderProperty;
		[SerializeField]
		private float m_Value;
		[SerializeField]
		private eInitilizationLocation m_InitilizationMode;

		private Material m_Material;

		[SerializeField]
		private List<Renderer> m_Renderers = new List<Renderer>();
		[SerializeField]
		private bool m_CreateNewMaterial = true;
		#endregion Members

		#region Private Methods

		private void Awake()
		{
			if ( m_InitilizationMode == eInitilizationLocation.AWAKE )
			{
				InitializeRenderers();
			}
		}	

		private void Start()
		{
			if ( m_InitilizationMode == eInitilizationLocation.START )
			{
				InitializeRenderers();
			}
		}	

		private void OnDestroy()
		{
			if ( m_CreateNewMaterial && m_Material != null )
			{
				Destroy( m_Material );
			}
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			// The material is read every frame, so a value changed by other code is overwritten
			// again.
			if ( m_Material != null && m_Material.GetFloat( m_ShaderProperty ) != m_Value )
			{
				m_Material.SetFloat( m_ShaderProperty, m_Value );
			}
		}

		private void InitializeRenderers()
		{
			if (m_Renderers != null)
			{
				for (int i = 0; i < m_Renderers.Count; i++)
				{
					AddRenderer( m_Renderers[i] );
				}
			}
		}


		#endregion Private Methods

		#region Public Methods
		
		public void AddRenderer( Renderer rendererToAdd )
		{
			if ( rendererToAdd != null )
			{
				// Only the first non-null renderer decides the material. Later renderers have
				// theirs replaced whatever shader they used.
				if ( m_Material == null )
				{
					if (m_CreateNewMaterial)
					{
						m_Material = new Material( rendererToAdd.sharedMaterial );
					}
					else
					{
						m_Material = rendererToAdd.sharedMaterial;
					}
				}
				rendererToAdd.sharedMaterial = m_Material;
				// InitializeRenderers passes in renderers that are already in the list. Adding
				// them again would lengthen the list while it is being walked by index.
				if ( !m_Renderers.Contains( rendererToAdd ) )
					m_Renderers.Add( rendererToAdd );
			}

		}

		/// <summary>
		/// Removing or clearing only drops the list entry. The renderer keeps the shared material
		/// already assigned to it.
		/// </summary>
		public void RemoveRenderer( Renderer rendererToRemove )
		{
			m_Renderers.Remove( rendererToRemove );
		}

		public void ClearRenderers()
		{
			m_Renderers.Clear();
		}
		#endregion Public Methods
	}
}
