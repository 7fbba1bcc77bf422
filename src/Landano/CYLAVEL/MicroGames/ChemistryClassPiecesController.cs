/*
 * Drives the chemistry microgame's visuals on top of the base puzzle pieces controller.
 * ResetVisuals hides the explosion and win juice, shrinks the drop to nothing, restores the
 * beaker's first juice sprite and rebinds the shader animator to the win juice mesh.
 * OnDropTouchedLiquid then swaps the beaker to its second juice sprite.
 */
using Landano.Timeline.AnimationHelpers;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class ChemistryClassPiecesController : PuzzleMicroGamePiecesController
    {
        private const string DROP_VISUAL_NAME = "Drop";
        private const string JUICE_VISUAL_NAME = "Juice";
        private const string BECHER_JUICE_SPRITE_NAME = "01_Becher_Juice";
        private const string BECHER_JUICE_02_SPRITE_NAME = "01_Becher_Juice2";
        private const string WIN_JUICE_VISUAL_NAME = "WinJuice";
        [SerializeField]
        private TimelineShaderFloat m_WinJuiceShaderFloatAnimator;

        #region Public api
        public void OnDropTouchedLiquid()
        {
            m_Context.MicroGameVisual.GetAsset<Animator>(JUICE_VISUAL_NAME).GetComponent<LandanoSprite>().SwitchSprite(BECHER_JUICE_02_SPRITE_NAME);
        }
        #endregion

        protected override void ResetVisuals()
        {
            base.ResetVisuals();
            m_Context.MicroGameVisual.GetAsset<Animation>("Boom_Explosion").gameObject.SetActive(false);
            m_Context.MicroGameVisual.GetAsset<Transform>(WIN_JUICE_VISUAL_NAME).gameObject.SetActive(false);
            // Zero scale keeps the drop invisible while its object stays active.
            m_Context.MicroGameVisual.GetAsset<Animator>(DROP_VISUAL_NAME).transform.localScale = Vector3.zero;
            m_Context.MicroGameVisual.GetAsset<Animator>(JUICE_VISUAL_NAME).GetComponent<LandanoSprite>().SwitchSprite(BECHER_JUICE_SPRITE_NAME);
            // Clearing first stops repeated resets from adding the same renderer again.
            m_WinJuiceShaderFloatAnimator.ClearRenderers();
            m_WinJuiceShaderFloatAnimator.AddRenderer(m_Context.MicroGameVisual.GetAsset<MeshRenderer>(WIN_JUICE_VISUAL_NAME));
        }
    }
}
