/*
 * Memory micro-game in which a food order must be remembered. The base memory controller gets the
 * food enum as its sequence type, four items to show and its config ID from here, and each picked
 * item plays a food-group sound. Initialize caches the starting scale or position of four scene
 * transforms the first time it runs, and ResetState puts those values back so each round starts
 * from the same layout. The learning time is shortened by the play state's intro hint duration.
 */
using System;
using System.Collections.Generic;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class BatGirlMemoryController : MemoryNoSequenceController
    {
        public enum eFoodOptions
        {
            CHEESE,
            JALAPENOS,
            RICE,
            ONIONS,
            SALSA,
            CILANTRO,
            GUACAMOLE,
            CORN
        }

        private const string SAUCE_EVENT = "SAUCE_EVENT";
        private const string CORN_RICE_EVENT = "CORN_RICE_EVENT";
        private const string LEAFY_EVENT = "LEAFY_EVENT";
        /// <summary>
        /// Maps each food value to one of three sound keys. All eight enum members have an entry,
        /// so any other item value makes the indexer in AddItemToResult throw.
        /// </summary>
        private readonly Dictionary<int, string> FOOD_AUDIO_EVENTS = new Dictionary<int, string>() 
        {
            { (int)eFoodOptions.CHEESE, LEAFY_EVENT },
            { (int)eFoodOptions.JALAPENOS, LEAFY_EVENT },
            { (int)eFoodOptions.RICE, CORN_RICE_EVENT },
            { (int)eFoodOptions.ONIONS, LEAFY_EVENT },
            { (int)eFoodOptions.SALSA, SAUCE_EVENT },
            { (int)eFoodOptions.CILANTRO, LEAFY_EVENT },
            { (int)eFoodOptions.GUACAMOLE, SAUCE_EVENT },
            { (int)eFoodOptions.CORN, CORN_RICE_EVENT }
        };
        
        private const int NUMBER_OF_ITEMS_TO_SHOW = 4;
        private readonly Type SEQUENCE_TYPE = typeof(eFoodOptions);
        private const string CONFIG_ID_NAME = "BurritoBucket";
        private const string TRAY_OBJECT_NAME = "Tray";
        private const string BACKGROUND_OBJECT_NAME = "Background";
        private const string NPC_BODY_NAME = "NPC_Body";
        private const string BATGIRL_BODY_NAME = "BurritoGirl";
        
        private Vector3 m_CachedTrayStartScale = Vector3.zero;
        private Vector3 m_CachedNPCStartScale = Vector3.zero;
        private Vector3 m_CachedBackgroundStartScale = Vector3.zero;
        private Vector3 m_CachedBatGirlStartPos = Vector3.zero;

        private Transform m_CachedTray;
        private Transform m_CachedNPC;
        private Transform m_CachedBackground;
        private Transform m_CachedBatGirl;
        
        /// <summary>
        /// True until the first Initialize has cached the intro transforms.
        /// </summary>
        private bool m_FirstInit = true;
        
        public override string ConfigDataID => CONFIG_ID_NAME;

        protected override Type SequenceType => SEQUENCE_TYPE;
        
        protected override int NumberOfItemsToShow => NUMBER_OF_ITEMS_TO_SHOW;
        
        protected override void SetLayout(AssetVisual visuals)
        {
            // The request layout shows the items to remember and the tray shows the selectable
            // items. Success marks are cleared so a new round starts unmarked.
            m_RequestLayout.Set(m_ItemsToRemember, visuals);
            m_TrayLayout.Set(m_AvailableItems, visuals);
            m_RequestLayout.ResetSuccessIndicators();
        }
        
        public override void Initialize(AssetVisual visuals, int difficultyIndex)
        {
            // Set before caching because CacheIntroTransformData reads its assets from m_Visuals.
            m_Visuals = visuals;
            
            if (m_FirstInit)
            {
                CacheIntroTransformData();
                m_FirstInit = false;
            }
            
            base.Initialize(visuals, difficultyIndex);
            // The play state must be a BatGirlMemoryGamePlayingState, or this cast throws.
            float introDuration = ((BatGirlMemoryGamePlayingState)m_PlayState).IntroTimelineHintDuration;
            
            // Read after base.Initialize so the intro hint time is taken out of the learning time.
            // For example, 5 s with a 2 s hint leaves 3 s, and a 6 s hint clamps to 0.
            m_TimeToLearn -= introDuration;
            m_TimeToLearn = Mathf.Max(0f, m_TimeToLearn);
        }

        protected override void AddItemToResult(int item, int buttonID)
        {
            base.AddItemToResult(item, buttonID);
            
            // Play audio
            GameEventDispatcher.DispatchEvent<SFXAudioEvent>(new SFXAudioEvent
            {
                Key = FOOD_AUDIO_EVENTS[item]
            });
        }

        protected override void ResetState()
        {
            base.ResetState();
            
            // Unity's null test is also true for destroyed objects. In that case the transforms
            // are fetched again, and their current values become the new start values instead of
            // being restored.
            if (IsAnyCacheDataNull())
            {
                CacheIntroTransformData();
            }
            else
            {
                m_CachedTray.localScale = m_CachedTrayStartScale;
                m_CachedBackground.localScale = m_CachedBackgroundStartScale;
                m_CachedNPC.localScale = m_CachedNPCStartScale;

                m_CachedBatGirl.localPosition = m_CachedBatGirlStartPos;
            }
        }
        
        protected void CacheIntroTransformData()
        {
            m_CachedBackground = m_Visuals.GetAsset<Transform>(BACKGROUND_OBJECT_NAME);
            m_CachedBackgroundStartScale = m_CachedBackground.localScale;
            
            m_CachedTray = m_Visuals.GetAsset<Transform>(TRAY_OBJECT_NAME);
            m_CachedTrayStartScale = m_CachedTray.localScale;
            
            m_CachedNPC = m_Visuals.GetAsset<Transform>(NPC_BODY_NAME);
            m_CachedNPCStartScale = m_CachedNPC.localScale;
            
            m_CachedBatGirl = m_Visuals.GetAsset<Transform>(BATGIRL_BODY_NAME);
            m_CachedBatGirlStartPos = m_CachedBatGirl.localPosition;
        }

        protected bool IsAnyCacheDataNull()
        {
            if (m_CachedTray == null
                || m_CachedBackground == null
                || m_CachedNPC == null
                || m_CachedBatGirl == null)
            {
                return true;
            }

            return false;
        }
    }
}
