/*
 * Tray layout for this memory game. It reports the burrito bucket enum as its sequence type. After
 * the base tray set-up, it collapses the speech bubble anchor found in the visual to zero scale.
 */
using UnityEngine;
using TelraTia.DataStructures;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.GameFX;
using System.Collections.Generic;
using TelraTia.Extensions;
using UnityEngine.Playables;

namespace Landano.CYLAVEL.MicroGames
{
    /// <summary>
    /// The class responsible for showing the burritos in the Memory No Sequence Tray Layout.
    /// </summary>
    public class BatGirlMemoryTrayLayout : MemoryNoSequenceTrayLayout
    {
        /// <summary>
        /// Read once when the class is first used; SequenceType returns it.
        /// </summary>
        static readonly System.Type m_SequenceType = MemoryNoSequenceHelper.BurritoBucketType;

        /// <summary>
        /// The lookup uses this exact string, so it must match the asset's name in the visual as
        /// spelled here.
        /// </summary>
        const string SPEECH_BUBBLE_ANCHOR_NAME = "SpeeechBubbleScalingAnchor";

        public override System.Type SequenceType { get => m_SequenceType; }

        protected override void InitializeTray(AssetVisual visuals, List<int> ItemsToShow)
        {
            base.InitializeTray(visuals, ItemsToShow);

            Transform speechBubbleAnchor = visuals.GetAsset<Transform>(SPEECH_BUBBLE_ANCHOR_NAME);

            // Zero scale hides the anchor and all its children without deactivating them.
            speechBubbleAnchor.localScale = Vector3.zero;
        }
    }
}
