/*
 * Turns the base reveal into a costume swap. The current renderers get a copy of the reveal
 * material with its lower clip pushed to -2000, and a duplicate of the renderers parent, offset
 * DUPLICATE_DEPTH along local forward, shows the new costume under the shared reveal material.
 * Each UpdateReveal sets the old costume's _ClipHeightMax and the new costume's _ClipHeightMin to
 * the same height. ReleaseReveal destroys the old parent, promotes the duplicate with a copied
 * animator controller and moves it back to the original depth.
 */
using System.Collections.Generic;
using TelraTia.LandanoAnimations;
using Landano.CYLAVEL.Common;
using UnityEngine;

namespace Landano.CYLAVEL.MainMenu
{
	public class CharacterRevealer : UpgradeRevealer
	{
		private const float DUPLICATE_DEPTH = 0.5f;


		private Material m_OldCostumeMaterial;
		private GameObject m_NewCostumeParent;

		public override List<Vector3> InitializeReveal(Transform burstParticleParent)
		{
			List<Vector3> localBurstPositions = base.InitializeReveal(burstParticleParent);

			m_OldCostumeMaterial = new Material(m_RevealMaterial);
			m_OldCostumeMaterial.SetFloat("_ClipHeightMin", -2000);
			m_OldCostumeMaterial.SetFloat("_FadeRatio", 0f);
			m_NewCostumeParent = GameObject.Instantiate(m_RenderersParent, m_RenderersParent.transform.parent);
			m_NewCostumeParent.transform.localPosition = m_RenderersParent.transform.localPosition + Vector3.forward * DUPLICATE_DEPTH;
			for(int i = 0; i < m_RenderersToReveal.Length; i++)
			{
				m_RenderersToReveal[i].sharedMaterial = m_OldCostumeMaterial;
			}
			MeshRenderer[] renderers = m_NewCostumeParent.GetComponentsInChildren<MeshRenderer>(true);
			for(int i = 0; i < renderers.Length; i++)
			{
				renderers[i].sharedMaterial = m_RevealMaterial;
			}

			return localBurstPositions;
		}

		public override void UpdateReveal(float height, float fadeRatio)
		{
			base.UpdateReveal(height, fadeRatio);
			if(m_OldCostumeMaterial != null)
			{
				m_OldCostumeMaterial.SetFloat("_ClipHeightMax", height);
			}
		}

		public override void ReleaseReveal()
		{
			m_RenderersToReveal = m_NewCostumeParent.GetComponentsInChildren<MeshRenderer>(true);
			for(int i = 0; i < m_RenderersToReveal.Length; i++)
			{
				// The duplicate's renderers get the captured materials by index; any renderer past
				// the captured count gets the first renderer's material instead.
				m_RenderersToReveal[i].sharedMaterial = i < m_OriginalMaterials.Length ? m_OriginalMaterials[i] : m_OriginalMaterial;
			}

			m_OriginalMaterial = null;
			m_OriginalMaterials = null;
			m_OldCostumeMaterial = null;
			m_RevealMaterial = null;
			// The controller is read from the old parent's Animator, so it is copied before that
			// parent is destroyed.
			RuntimeAnimatorController animController = GameObject.Instantiate(m_RenderersParent.GetComponent<Animator>().runtimeAnimatorController);
			GameObject.Destroy(m_RenderersParent);
			m_RenderersParent = m_NewCostumeParent;
			m_NewCostumeParent = null;
			m_RenderersParent.GetComponent<Animator>().runtimeAnimatorController = animController;
			m_RenderersParent.transform.localPosition += Vector3.back * DUPLICATE_DEPTH;
		}

		public void StartNewCostumeAnimation(string animationName)
		{
			// Works only between InitializeReveal and ReleaseReveal; after release the duplicate
			// field is null.
			m_NewCostumeParent.GetComponent<LandanoAnimator>().Play(animationName, DCUtilities.ANIM_LOOP_ONLY_PARAMETER);
		}

		public LandanoAnimator GetNewAnimator()
		{
			// After ReleaseReveal this returns the promoted duplicate's animator.
			return m_RenderersParent.GetComponent<LandanoAnimator>();
		}
	}
}
