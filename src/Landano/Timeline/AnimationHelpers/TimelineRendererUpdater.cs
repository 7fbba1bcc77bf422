/*
 * Abstract base for timeline helpers that push a value onto lists of LandanoSprites, renderers and
 * text meshes. The lists come from the inspector, from the Add methods, or from a child search run
 * in Awake or Start as m_FindTiming chooses. Start then calls the subclass's UpdateRenderers once,
 * and LateUpdate calls it every frame. GetSharedMaterial gives subclasses material copies that are
 * cached per original material.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Landano.Timeline.AnimationHelpers
{
	public abstract class TimelineRendererUpdater : MonoBehaviour
	{
		#region Members

		[SerializeField]
		protected eScaleTiming m_FindTiming = eScaleTiming.AWAKE;
		[SerializeField]
		protected bool m_FindAllSpritesInChildren; 
		[SerializeField]
		protected bool m_FindAllTextMeshesInChildren; 
		[SerializeField]
		protected List<LandanoSprite> m_LandanoSprites;
		[SerializeField]
		protected List<Renderer> m_AdditionnalRenderers;
		[SerializeField]
		protected List<TextMesh> m_TextMeshes;
		
		/// <summary>
		/// Maps each original shared material to the copy made from it. Only GetSharedMaterial adds
		/// to it.
		/// </summary>
		protected Dictionary<Material, Material> m_Materials = new Dictionary<Material, Material>();


		#endregion Members

		#region Protected Methods
		/// <summary>
		/// Awake this instance.
		/// </summary>
		protected virtual void Awake()
		{
			if (m_FindTiming == eScaleTiming.AWAKE)
				FetchRenderersInChildren();
		}

		/// <summary>
		/// Runs every frame, so implementations compare against the last value they applied before
		/// writing anything.
		/// </summary>
		protected abstract void UpdateRenderers();

		#endregion Protected Methods

		#region Private Methods

		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{
			// The START timing lets the child search see objects set up during other components'
			// Awake calls.
			if (m_FindTiming == eScaleTiming.START)
				FetchRenderersInChildren();

			//Update
			UpdateRenderers();
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		private void LateUpdate()
		{
			UpdateRenderers();
		}

		#endregion //private methods

		#region Public Methods

		public void AddLandanoSprite( LandanoSprite sprite )
		{
			m_LandanoSprites.Add( sprite );
		}

		public void RemoveLandanoSprite( LandanoSprite sprite )
		{
			m_LandanoSprites.Remove( sprite );
		}

		public void ClearLandanoSprites()
		{
			m_LandanoSprites.Clear();
		}

		public void FindAllSpritesInChildren()
		{
			// Passing true also includes inactive children and this object itself. AddRange does
			// not check for duplicates, so a second call lists each sprite twice.
			m_LandanoSprites.AddRange( GetComponentsInChildren<LandanoSprite>( true ) );
		}

		public void FindAllTextMeshesInChildren()
		{
			m_TextMeshes.AddRange( GetComponentsInChildren<TextMesh>( true ) );
		}

		public void AddTextMesh( TextMesh textMeshToAdd )
		{
			if ( textMeshToAdd != null )
			{
				m_TextMeshes.Add( textMeshToAdd );
			}
		}

		public void RemoveRenderer( TextMesh textMeshToRemove )
		{
			m_TextMeshes.Remove( textMeshToRemove );
		}

		public void ClearTextMeshes()
		{
			m_TextMeshes.Clear();
		}

		public void AddAdditionnalRenderer( Renderer rendererToAdd )
		{
			if ( rendererToAdd != null )
			{
				m_AdditionnalRenderers.Add( rendererToAdd );
			}
		}
		
		public void RemoveAdditionnalRenderer( Renderer rendererToRemove )
		{
			m_AdditionnalRenderers.Remove( rendererToRemove );
		}

		public void ClearAdditionnalRenderers()
		{
			m_AdditionnalRenderers.Clear();
		}

		/// <summary>
		/// If the material is already one of the copies, it is returned unchanged. Otherwise a copy
		/// is made once per original and reused. Example: renderers A and B both use M. The first
		/// call creates M' under M, the second returns the same M', and on the next frame A's M' is
		/// found among the values and returned as is.
		/// </summary>
		protected Material GetSharedMaterial( Material currentSharedMaterial )
		{
			if (! m_Materials.ContainsValue ( currentSharedMaterial ) )
			{
				if ( !m_Materials.ContainsKey( currentSharedMaterial ) )
				{
					m_Materials.Add( currentSharedMaterial, new Material( currentSharedMaterial ) );
				}
				
				return m_Materials[currentSharedMaterial];
			}
			
			return currentSharedMaterial;
		}

		protected void FetchRenderersInChildren()
		{
			if ( m_FindAllSpritesInChildren )
			{
				FindAllSpritesInChildren();
			}

			if ( m_FindAllTextMeshesInChildren )
			{
				FindAllTextMeshesInChildren();
			}
		}

		#endregion Public Methods

		#region Enums

		/// <summary>
		/// NONE skips the automatic child search, so the lists hold only what was assigned or
		/// added.
		/// </summary>
		public enum eScaleTiming
		{
			START,
			AWAKE,
			NONE
		}

		#endregion //enums
	}
}
