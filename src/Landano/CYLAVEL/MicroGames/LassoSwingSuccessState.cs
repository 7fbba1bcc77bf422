/*
 * Shows the lasso sprite and plays the character's success and the enemy's caught animations when
 * the success state begins.
 */
using Landano.CYLAVEL.Common;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class LassoSwingSuccessState : MicroGameSuccessState
    {
        private const string LASSO_SPRITE_NAME = "LassoSprite";

        [SerializeField]
        private LassoSwingCharacter m_CharacterAnimation;
        [SerializeField]
        private LassoSwingEnemy m_EnemyAnimation;

        public override void ResetState()
        {
            base.ResetState();

            // Hiding the sprite on reset keeps it visible only while the success state is running.
            m_MicroGameContext.MicroGameVisual.GetAsset<Transform>(LASSO_SPRITE_NAME).gameObject.SetActive(false);
        }

        public override void OnBegin()
        {
            base.OnBegin();

            m_MicroGameContext.MicroGameVisual.GetAsset<Transform>(LASSO_SPRITE_NAME).gameObject.SetActive(true);
            m_CharacterAnimation.PlaySuccessAnimation();
            m_EnemyAnimation.PlayCaughtAnimation();
        }
    }
}
