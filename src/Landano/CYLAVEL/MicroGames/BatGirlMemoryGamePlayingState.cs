/*
 * Memory playing state for this game. It fills its placed sprites with one entry per member of the
 * burrito bucket enum, finding each one in the visual by formatting the converted enum name into
 * the placed sprite name format. It dispatches a camera pan sound event once memorizing completes.
 * It also exposes IntroTimelineHintDuration, a fixed share of the intro timeline's length scaled
 * by the context's transition duration modifier.
 */
using UnityEngine;
using UnityEngine.Playables;
using TelraTia.DataStructures;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameScene;
using TelraTia.Extensions;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// Bat Girl's playing state through direct inheritance.
    /// </summary>
    public class BatGirlMemoryGamePlayingState : MemoryNoSequencePlayingState
    {
        const float MAGIC_NUMBER_INTRO_HINT_TEXT_RATIO = 0.725f;

        const string CAMERA_PAN_EVENT = "CAMERA_PAN_EVENT";

        [SerializeField]
        PlayableAsset m_IntroTimeline = null;

        /// <summary>
        /// Format string with one slot; SetupVisuals fills {0} with each converted enum name.
        /// </summary>
        protected string m_PlacedSpriteName = "Taco_{0}";

        protected override string PlacedSpriteNameFormat
        {
            get => m_PlacedSpriteName;
        }

        public float IntroTimelineHintDuration
        {
            get
            {
                if (m_IntroTimeline != null)
                {
                    float duration = (float)m_IntroTimeline.duration;

                    // Worked example: a 2 second timeline with a modifier of 1 gives 2 × 0.725 =
                    // 1.45 seconds. With no timeline assigned the property returns 0.
                    duration *= MAGIC_NUMBER_INTRO_HINT_TEXT_RATIO;
                    duration *= m_MicroGameContext.TransitionDurationModifier;

                    return duration;
                }

                return 0f;
            }
        }

        public override void ResetState()
        {
            
            base.ResetState();
            
        }

        public override void SetupVisuals(AssetVisual visuals)
        {

            string[] burritoTypeNames = System.Enum.GetNames(MemoryNoSequenceHelper.BurritoBucketType);
            
            // The array is created only once, sized to the enum's member count. Later calls reuse
            // it and only fetch its entries again.
            if (m_PlacedItems == null)
            {
                m_PlacedItems = new LandanoSprite[burritoTypeNames.Length];
            }

            // Slot i takes enum name i, so the array must not be longer than the enum has names.
            for (int i = 0 ; i < m_PlacedItems.Length ; i++)
            {
                string reformattedName = burritoTypeNames[i].EnumToAssetName();
                
                // If the enum name converts to "Red", the asset looked up is "Taco_Red".
                m_PlacedItems[i] = visuals.GetAsset<LandanoSprite>(string.Format(PlacedSpriteNameFormat, reformattedName));
            }

        }

        protected override void OnMemorizeComplete()
        {
            // Base completion logic runs first, then the camera pan sound is dispatched.
            base.OnMemorizeComplete();

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent
            {
                Key = CAMERA_PAN_EVENT,
            });
        }

    }
}
