/*
 * Drives a height-based reveal over a set of renderers. InitializeReveal puts every renderer on
 * one shared copy of the first renderer's material using the reveal shader, UpdateReveal writes
 * clip height and fade ratio into that copy, and ReleaseReveal restores each renderer's own
 * material. Renderers come from the serialized array, or from all children of the renderers parent
 * when the array is empty. The two anchors supply a zoom target and a width, and optional burst
 * locations are returned relative to the caller's particle parent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.MainMenu
{
	public class UpgradeRevealer : MonoBehaviour
	{
		[SerializeField]
		protected Transform m_TopAnchor;
		[SerializeField]
		protected Transform m_BottomAnchor;
		[SerializeField]
		protected BurstLocations m_BurstLocalPositions;
		[Header("Renderers")]
		[Tooltip("Use this array for specific Renderers")]
		[SerializeField]
		protected Renderer[] m_RenderersToReveal;
		[Header("   --- OR ---   ")]
		[Tooltip("Use this parent for getting ALL renderers in children")]
		[SerializeField]
		protected GameObject m_RenderersParent;
		
		protected Material m_OriginalMaterial;
		protected Material m_RevealMaterial;
		protected Material[] m_OriginalMaterials;

		public Transform TopAnchor { get { return m_TopAnchor; } }
		public Transform BottomAnchor { get { return m_BottomAnchor; } }
		/// <summary>
		/// World-space midpoint of the anchors; anchors at y 0 and y 10 give y 5.
		/// </summary>
		public Vector3 ZoomToPosition { get { return (m_TopAnchor.position + m_BottomAnchor.position) / 2f; } }
		/// <summary>
		/// Taken from the top anchor's local x scale, not from any distance between anchors.
		/// </summary>
		public float Width { get { return m_TopAnchor.localScale.x; } }

		public virtual List<Vector3> InitializeReveal(Transform burstParticleParent)
		{
			GetRenderers();
			// Returns null before any material is created when no renderers can be found.
			if(m_RenderersToReveal == null || m_RenderersToReveal.Length == 0)
				return null;
			// Only the first renderer's material is copied; each renderer's own material is kept
			// so ReleaseReveal can put it back.
			m_OriginalMaterial = m_RenderersToReveal[0].sharedMaterial;
			m_OriginalMaterials = new Material[m_RenderersToReveal.Length];
			m_RevealMaterial = new Material(m_OriginalMaterial);
			m_RevealMaterial.shader = RoomUpgradeLevels.Instance.RevealShader;
			for(int i = 0; i < m_RenderersToReveal.Length; i++) {
				m_OriginalMaterials[i] = m_RenderersToReveal[i].sharedMaterial;
				m_RenderersToReveal[i].sharedMaterial = m_RevealMaterial;
				m_RenderersToReveal[i].gameObject.SetActive(true);
			}
			// Gives the reveal material its starting clip height and full fade ratio before any
			// caller update.
			UpdateReveal(2000f, 1f);
			// We won't have a top, but we'll still need it for positioning, so take a flat 2000 to burst ballpark
			if(m_BurstLocalPositions != null && burstParticleParent != null)
				return m_BurstLocalPositions.GetLocalBurstPositions(burstParticleParent);
			return null;
		}

		public virtual void ReleaseReveal()
		{
			if(m_RenderersToReveal == null || m_RenderersToReveal.Length == 0 || m_OriginalMaterial == null)
				return;
			for(int i = 0; i < m_RenderersToReveal.Length; i++) {
				m_RenderersToReveal[i].sharedMaterial = m_OriginalMaterials[i];
			}
			m_OriginalMaterial = null;
			m_OriginalMaterials = null;
			m_RevealMaterial = null;
		}

		public virtual void UpdateReveal(float height, float fadeRatio)
		{
			if(m_RevealMaterial != null)
			{
				m_RevealMaterial.SetFloat("_ClipHeightMin", height);
				m_RevealMaterial.SetFloat("_FadeRatio", fadeRatio);
			}
		}

		public void SetRenderersActive(bool active)
		{
			// Resolving the renderers first lets this work before any reveal has run.
			GetRenderers();
			if(m_RenderersToReveal != null)
			{
				for(int i = 0; i < m_RenderersToReveal.Length; i++) {
					m_RenderersToReveal[i].gameObject.SetActive(active);
				}
			}
		}

		public void SetRendererParent(GameObject rendererParent)
		{
			m_RenderersParent = rendererParent;
		}

		protected void GetRenderers()
		{
			// A filled array always wins; the parent is scanned only when the array is null or
			// empty, and the result stays cached, so SetRendererParent has no effect once the
			// array is filled.
			if(m_RenderersToReveal == null || m_RenderersToReveal.Length == 0)
			{
				if(m_RenderersParent != null)
				{
					m_RenderersToReveal = m_RenderersParent.GetComponentsInChildren<Renderer>(true);
				}
			}
		}
	}
}
