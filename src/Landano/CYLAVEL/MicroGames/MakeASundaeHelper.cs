/*
 * Constants shared by the sundae success and fail states: the face asset and sprite names, and the
 * wait, scale, vibrato and duration of the face punch tween.
 */
using TelraTia.Extensions;
using Landano.CYLAVEL.Common;
using UnityEngine;

using ClickHandlerFunc = TelraTia.ClickHandler<TelraTia.Input.Controller>.ClickHandlerFunc;

namespace Landano.CYLAVEL.MicroGames
{
    public class MakeASundaeHelper : MonoBehaviour
    {
        public const float CHARACTER_FACE_ANIMATION_TIME = 0.6f;
        /// <summary>
        /// The 0.45 s wait plus the 0.6 s face animation makes 1.05 s, which fits within both
        /// states' 1.55 s duration.
        /// </summary>
        public const float WAIT_FOR_SWAP_DURATION = 0.45f;
        public const float CHARACTER_SCALING = 0.2f;
        public const int CHARACTER_SCALING_VIBRATO = 7;
        public const float CHARACTER_TRANSITION_TIME = 0.5f;
        public const string CHARACTER_REGULAR_FACE = "Diana_Face01";
        public const string CHARACTER_SAD_FACE = "Diana_Face02";
        public const string CHARACTER_FACE_ASSET_NAME = "NPC_Face";
        public const string CHARACTER_HAPPY_FACE = "Diana_Face03";
    }
}
