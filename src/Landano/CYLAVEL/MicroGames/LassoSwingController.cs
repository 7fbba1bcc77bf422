/*
 * Sets up and runs the lasso swing game on top of the tap-to-jump controller, adding an enemy that
 * rides a wire ahead of the character. OnPostInitialize times an intro with two paths: the
 * character runs in from the screen's left edge, while the enemy waits, plays its wire-entry clip
 * and travels out. Whichever path would finish first is delayed so both arrive together, and
 * UpdateIntro then drives both from elapsed time. During play, UpdateCharacter keeps the enemy at
 * a fixed offset from the character, and failure is passed on to the character.
 */
using Landano.CYLAVEL.Common;
using TelraTia.LandanoAnimations;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class LassoSwingController : TapToJumpController
    {
        public override string ConfigKey { get { return "WonderWomanLassoSwing"; } }

        [SerializeField]
        private LassoSwingEnemy m_Enemy = null;
        public AssetData CurrentWire { get { return ((LassoSwingForeground)m_ForegroundLayer).CurrentWire; } }
        private float m_IntroDuration;
        public float IntroDuration { get { return m_IntroDuration; } }
        private float m_WonderWomanDelay;
        private float m_LiveWireDelay;
        private const float LIVE_WIRE_INTRO_MIN_DELAY_TIME = 0.5f;
        private float Speed { get { return Singleton<ConfigLoader>.Instance.TapToJumpConfig.GetSpeed(m_DifficultyIndex, ConfigKey); } }
        private const string CUT_WIRE_PATH_NAME = "CutWire";

        public void UpdateIntro(float elapsedTime)
        {
            //Update Character
            float percentComplete = Mathf.Clamp01((elapsedTime - m_WonderWomanDelay) / (m_IntroDuration - m_WonderWomanDelay));
            // The character's x moves from the left screen edge to its play position between the
            // character delay and the end of the intro.
            float introX = Mathf.Lerp(m_ForegroundLayer.GetLocalX(m_ScreenLeftEdge.position), m_ForegroundLayer.CharacterRightPosition, percentComplete);
            m_Character.UpdateIntro(introX);

            //Update Lasso bad guy
            float travelTime = elapsedTime - (m_LiveWireDelay + m_Enemy.GetEnterWireDuration());
            // After the wait and the entry clip, the enemy moves out from the character's position
            // at level speed. By the intro's end it has covered DistanceFromCharacter, matching
            // the offset UpdateEnemy adds during play.
            if (travelTime > 0f)
            {
                float localX = m_ForegroundLayer.CharacterRightPosition + (travelTime * Speed);
                m_Enemy.UpdateEnemy(localX, false);
            }
            else if (elapsedTime > m_LiveWireDelay)
            {
                m_Enemy.StartEnterWireAnimation();
            }
        }

        protected override void InitializeCharacter()
        {
            // Assigned before the base setup runs, so the jump distance already holds the fail
            // buffer distance there.
            m_JumpDistance = m_FailBufferDistance;

            base.InitializeCharacter();

            LandanoAnimator enemyAnimator = m_MicroGameVisual.GetAsset<LandanoAnimator>("EnemyAnimator");
            EdgeCollider2D wirePath = m_MicroGameVisual.GetAsset<EdgeCollider2D>("Wire");
            EdgeCollider2D cutWirePath = m_MicroGameVisual.GetAsset<EdgeCollider2D>(CUT_WIRE_PATH_NAME);
            m_Enemy.Initialize(enemyAnimator, wirePath, ((LassoSwingForeground)m_ForegroundLayer).PolePositions, cutWirePath);
        }

        protected override void OnPostInitialize()
        {
            // Positions the level first so the positions read below are current.
            UpdateLevel(0f);

            float speed = Speed;

            //Amount of time = entering wire animation and time to reach the character after the animation is done
            m_LiveWireDelay = LIVE_WIRE_INTRO_MIN_DELAY_TIME;
            float safePathDuration = m_LiveWireDelay + m_Enemy.GetEnterWireDuration() + (m_Enemy.DistanceFromCharacter / speed);

            float startX = m_ForegroundLayer.GetLocalX(m_ScreenLeftEdge.position);
            float runDuration = (m_ForegroundLayer.CharacterRightPosition - startX) / speed;
            // Whichever path is shorter is delayed so both end together. Example: at speed 400, a
            // 2 s run against 0.5 + 1 + 300/400 = 2.25 s for the enemy gives a 0.25 s character
            // delay and a 2.25 s intro.
            if (runDuration > safePathDuration)
            {
                m_LiveWireDelay += runDuration - safePathDuration;
                m_WonderWomanDelay = 0f;
            }
            else
            {
                m_WonderWomanDelay = safePathDuration - runDuration;
            }
            m_IntroDuration = Mathf.Max(runDuration, safePathDuration);

            m_Character.StartRunAnimation();
            m_Character.UpdateIntro(startX);
            m_Enemy.StartIdleAnimation(m_ForegroundLayer.CharacterRightPosition);
        }

        protected override void UpdateCharacter(float timeRatio)
        {
            base.UpdateCharacter(timeRatio);

            m_Enemy.UpdateEnemy(m_ForegroundLayer.CharacterRightPosition);
        }

        protected override void OnFailed()
        {
            base.OnFailed();
            m_Character.OnFailed();
        }
    }
}
