/*
 * Sets the tiling and offset of one texture property on a single material that a list of renderers
 * share. Initialisation in Awake or Start sends each listed renderer through AddRenderer. The
 * first one provides the material, copied or used directly depending on m_CreateNewMaterial, and
 * every renderer is then pointed at it. Update pushes the values each frame.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Landano.Timeline.AnimationHelpers
{
	public class TimelineShaderTexControl : MonoBehaviour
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
		private Vector2 m_Tiling;
		[SerializeField]
		private Vector2 m_Offset;
		[SerializeField]
		private eInitilizationLocation m_InitilizationMode;

		/// <summary>
		/// Stays null until a non-null renderer is added, and Update does nothing while it is null.
		/// </summary>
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
			// A material taken directly from a renderer is left alone here, because other objects
			// may still use it.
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
			// HasProperty guards against a shader without this texture property. Both values are
			// written every frame without checking for a change.
			if ( m_Material != null && m_Material.HasProperty( m_ShaderProperty ) )
			{
				m_Material.SetTextureScale( m_ShaderProperty, m_Tiling );
				m_Material.SetTextureOffset( m_ShaderProperty, m_Offset );
			}
		}

		#endregion //private methods

		#region Public Methods

		public void AddRenderer( Renderer rendererToAdd )
		{
			if ( rendererToAdd != null )
			{
				// The first non-null renderer decides the material, and each later renderer has
				// its own replaced.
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
				// The duplicate check lets the initialisation loop re-add list members without
				// growing the list it is iterating.
				if ( !m_Renderers.Contains( rendererToAdd ) )
					m_Renderers.Add( rendererToAdd );
			}
		}

		/// <summary>
		/// Only the list changes. The renderer still uses the shared material.
		/// </summary>
		public void RemoveRenderer( Renderer rendererToRemove )
		{
			m_Renderers.Remove( rendererToRemove );
		}

		public void ClearRenderers()
		{
			m_Renderers.Clear();
		}

		#endregion //public methods

		#region Private methods

		/// <summary>
		/// Each entry is routed through AddRenderer, so renderers listed in the inspector get the
		/// shared material. A null list is skipped.
		/// </summary>
		private void InitializeRenderers()
		{
			if (m_Renderers != null)
				for (int i = 0; i < m_Renderers.Count; i++)
					AddRenderer( m_Renderers[i] );
		}

		#endregion //private methods
	}
}
