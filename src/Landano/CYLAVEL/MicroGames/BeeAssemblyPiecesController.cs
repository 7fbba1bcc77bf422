/*
 * Runs a drag-and-drop assembly puzzle of armour pieces. PlacePiecesInTray lays each piece out on
 * its own exploded anchor, and Update makes unplaced pieces bob and rock there every frame. A drop
 * counts when the piece lies within m_DropSuccessDistance of any of its allowed slots. A counted
 * drop returns the piece to its recorded starting transform, swaps its sprite and flashes it, and
 * OnPieceDropped then plays a sound chosen by the piece's name; a miss sends the piece back to its
 * anchor. Release restores scales and transforms and clears flashes before the base release.
 */
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.Timeline.AnimationHelpers;
using TelraTia.LandanoAnimations;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class BeeAssemblyPiecesController : PuzzleMicroGamePiecesController
    {
        // Sounds
        private const string GLOVE_PLACED_EVENT = "GLOVE_PLACED_EVENT";
        private const string HELMET_PLACED_EVENT = "HELMET_PLACED_EVENT";
        private const string WING_PLACED_EVENT = "WING_PLACED_EVENT";
        private const string OTHER_ARMOUR_PLACED_EVENT = "OTHER_ARMOUR_PLACED_EVENT";

        private const string ON_PIECE_DRAGGED = "ON_PIECE_DRAGGED";

        /// <summary>
        /// Keyed by piece object name; names not listed, such as Piece5, fall back to
        /// OTHER_ARMOUR_PLACED_EVENT in OnPieceDropped.
        /// </summary>
        private readonly Dictionary<string, string> PIECE_TO_AUDIO_EVENT = new Dictionary<string, string>
        {
            { "Piece3", GLOVE_PLACED_EVENT},
            { "Piece4", GLOVE_PLACED_EVENT},
            { "Piece11", WING_PLACED_EVENT},
            { "Piece12", WING_PLACED_EVENT},
            { "Piece13", HELMET_PLACED_EVENT},
        };

        // Asset keys
        private const string EXPLODED_ANCHOR_NAME = "_Anchor";
        private const string CHARACTER_HANDLE_NAME = "AnimationScaleAnchor";
        private const string TIMELINE_SHADER_VISUAL_KEY = "Visual";
        private const string TIMELINE_SHADER_CHARACTER_KEY = "Character";
        /// <summary>
        /// Asset key of the animator that PlayBeeAnimation drives.
        /// </summary>
        private const string SUCCESS_ANIMATOR_KEY = "FlappyBee";

        // Animations
        private const string BEE_ANIMATION_KEY = "Idle_NoFlutter";

        // Wiggle
        private readonly static Vector3 HOVER_AMOUNT_FACTOR = new Vector3(0.0f, 0.5f, 0.0f);
        private static readonly Vector3 ROTATE_AMOUNT_FACTOR = new Vector3(0.0f, 0.0f, 0.2f);
        private const float HOVER_SPEED_FACTOR = 2.0f;
        private const float HOVER_ROATION_SPEED_FACTOR = 1.4f;

        // Character
        private const string CHARACTER_HEAD_OBJECT = "Head";
        private const string CHARACTER_HEAD_SPRITE_NAME = "Karen_Head";
        private const string CHARACTER_HEAD_WITH_HELMET_SPRITE_NAME = "BB_Head";

        [SerializeField] private TimelineShaderFloat m_ColorFade;
        [SerializeField] private PuzzleMicroGamePieceFlasher m_PieceFlash;

        protected override string PieceVisualName => string.Empty;

        private Transform m_AnimationScaleAnchor;
        private LandanoAnimator m_SuccessBeeAnimator;

        /// <summary>
        /// Fetched on first use and then kept. Unity's null check also treats a destroyed transform
        /// as null, so in that case it is fetched again.
        /// </summary>
        private Transform AnimationScaleAnchor
        {
            get
            {
                if (m_AnimationScaleAnchor == null)
                {
                    m_AnimationScaleAnchor = m_Context.MicroGameVisual.GetAsset<Transform>(CHARACTER_HANDLE_NAME);
                }

                return m_AnimationScaleAnchor;
            }
        }
        
        /// <summary>
        /// Unity calls this every frame. The deltaTime check skips the motion while time is
        /// stopped, for example at a time scale of 0.
        /// </summary>
        public void Update()
        {
            // Hover the pieces still waiting in the tray
            if (Time.deltaTime > 0.0f)
            {
                TrayPuzzlePiece listPiece = null;
                Transform actualTransform = null;
                float uniquePieceRatio = 0f;

                for (int i = 0; i < m_TrayPieces.Count; i++)
                {
                    listPiece = m_TrayPieces[i];
                    actualTransform = listPiece.m_PieceObject.transform;
                    // Make each piece wiggle a different way.
                    // Do this by using the pieces initial position as an offset, this is deterministic, but works well enough practically.
                    uniquePieceRatio = actualTransform.position.x * (i + 1);

                    // Placed pieces are skipped, so they stay where DroppedInProperSlot put them.
                    if (!listPiece.m_IsPlacedOnPuzzle)
                    {
                        // Hover the parts in the tray
                        Vector3 hoverOffset = (HOVER_AMOUNT_FACTOR * Mathf.Sin(Time.timeSinceLevelLoad * HOVER_SPEED_FACTOR + uniquePieceRatio));
                        // Adds a sine-scaled offset of up to 0.5 on y to the current position
                        // every frame, rather than setting an absolute position, so the motion is
                        // built from these per-frame steps.
                        actualTransform.position += hoverOffset;

                        Vector3 rotateOffset = (ROTATE_AMOUNT_FACTOR * (Mathf.Sin(Time.timeSinceLevelLoad * HOVER_ROATION_SPEED_FACTOR + uniquePieceRatio)));
                        // Rotation steps the same way about z, by up to 0.2 degrees per frame, at
                        // speed 1.4 so it stays out of step with the bobbing.
                        actualTransform.eulerAngles += rotateOffset;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing until ResetVisuals has found the animator; otherwise it plays
        /// Idle_NoFlutter with QUEUE false and a looping wrap mode.
        /// </summary>
        public void PlayBeeAnimation()
        {
            if (m_SuccessBeeAnimator != null)
            {
                Hashtable parameter = new Hashtable();
                parameter[LandanoAnimator.eAnimationParameters.QUEUE] = false;
                parameter[LandanoAnimator.eAnimationParameters.WRAP_MODE] = WrapMode.Loop;

                m_SuccessBeeAnimator.Play(BEE_ANIMATION_KEY, parameter);
            }
        }

        public override Vector3 GetPieceHintEnd()
        {
            // Every piece gets the origin as its hint end.
            return Vector3.zero;
        }

        /// <summary>
        /// Tests the piece's current 2D position against each allowed slot in order and accepts the
        /// first within m_DropSuccessDistance; a distance exactly equal to the limit still counts.
        /// </summary>
        protected override bool DroppedInProperSlot(Vector3 position, TrayPuzzlePiece piece)
        {
            for (int i = 0; i < piece.m_PositionsInPuzzle.Count; i++)
            {
                // Check if position of dropped piece is inside the puzzle area
                if (Vector2.Distance(piece.m_PositionsInPuzzle[i], piece.m_PieceObject.transform.position) <= m_DropSuccessDistance)
                {
                    ResetPuzzlePiece(piece);
                    piece.m_IsPlacedOnPuzzle = true;
                    // The placed piece ends at its recorded starting position, not at the slot
                    // position that matched.
                    piece.m_PieceObject.transform.position = piece.m_StartingPos;
                    ChangePieceVisual(piece.m_PieceObject, true, false);

                    bool shouldCenterPositionFlash = false;
                    // Need to store the game object variable this way to properly handle the nulling of the game object below
                    // we use a local variable to get access to the flash post swaps for the helmets
                    GameObject visiblePieceObject = m_SpriteSwapper.OnSpritePlaced(piece, true);

                    // If we found no visible for the asset used that.
                    // Do not use the higher level asset because those could be shared
                    // across assets.
                    if (visiblePieceObject == null)
                    {
                        // Falls back to the dragged piece itself and centres the flash on it.
                        visiblePieceObject = piece.m_PieceObject;
                        shouldCenterPositionFlash = true;
                    }

                    m_PieceFlash.FlashColor(m_Context.MicroGameVisual, visiblePieceObject, Color.white, shouldCenterPositionFlash);

                    // Stop the hand Hint on a successful drag
                    m_Context.StopHandHint();

                    return true;
                }
            }

            // A miss snaps the piece back to the exploded anchor stored in PlacePiecesInTray, so
            // that method must have run first.
            piece.m_PieceObject.transform.position = piece.m_ExplodedAnchor.position;
            // return false because position of the piece is not the same as any of the slots
            return false;
        }

        protected override void OnPieceDropped(TrayPuzzlePiece piece)
        {
            // The sound is chosen after the base handling, from m_IsPlacedOnPuzzle as it stands
            // then; null or unplaced pieces play nothing here.
            base.OnPieceDropped(piece);

            if (piece != null && piece.m_IsPlacedOnPuzzle)
            {
                string audioEvent = string.Empty;
                if (PIECE_TO_AUDIO_EVENT.ContainsKey(piece.m_PieceObject.name))
                {
                    audioEvent = PIECE_TO_AUDIO_EVENT[piece.m_PieceObject.name];
                }
                else
                {
                    audioEvent = OTHER_ARMOUR_PLACED_EVENT;
                }
                GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = audioEvent });
            }
            
        }

        protected override void ResetPuzzle()
        {
            base.ResetPuzzle();

            // Removing before adding keeps exactly one subscription however many times the puzzle
            // is reset; removing a handler that was never added does nothing.
            m_TouchController.OnPieceTouch -= OnPieceTouched;
            m_TouchController.OnPieceTouch += OnPieceTouched;
        }

        protected void OnPieceTouched(TrayPuzzlePiece piece)
        {
            // Plays the drag sound each time the touch controller reports a piece touch.
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = ON_PIECE_DRAGGED });
        }

        // Logic for placing Tray Pieces in Tray
        protected override void PlacePiecesInTray()
        {
            // Initial positioning
            for (int i = 0; i < m_TrayPieces.Count; i++)
            {
                // For the final piece
                Transform target = m_Context.MicroGameVisual.GetAsset<Transform>(m_TrayPieces[i].m_PieceObject.name + EXPLODED_ANCHOR_NAME);

                // Stored so that a missed drop in DroppedInProperSlot can send the piece back
                // here.
                m_TrayPieces[i].m_ExplodedAnchor = target;

                // The anchor key is the piece name plus _Anchor, for example Piece3_Anchor; the
                // piece copies the anchor's scale, position and rotation.
                m_TrayPieces[i].m_PieceObject.transform.localScale = target.localScale;
                m_TrayPieces[i].m_PieceObject.transform.position = target.position;
                m_TrayPieces[i].m_PieceObject.transform.rotation = target.rotation;

                // Reports the piece to the sprite swapper as not placed.
                m_SpriteSwapper.OnSpritePlaced(m_TrayPieces[i], false);
            }
        }

        public override void ReleaseMicroGame(bool MovePieces)
        {
            // Goes through the lazy property, so it works even if the anchor was never fetched
            // during play.
            AnimationScaleAnchor.localScale = Vector3.one;

            if (m_TrayPieces != null)
            {
                foreach (var piece in m_TrayPieces)
                {
                    // Every piece, placed or not, goes back to its recorded starting scale,
                    // position and rotation.
                    ResetPuzzlePiece(piece);
                }
            }

            m_PieceFlash.ClearAll();

            // The base always receives false, whatever MovePieces holds.
            base.ReleaseMicroGame(false);
        }

        protected override void ResetVisuals()
        {
            var assetVisual = m_Context.MicroGameVisual;

            // Cleared first so the field holds only what this visual returns.
            m_SuccessBeeAnimator = null;
            m_SuccessBeeAnimator = assetVisual.GetAsset<LandanoAnimator>(SUCCESS_ANIMATOR_KEY);

            m_SpriteSwapper.SetAssetVisuals(assetVisual);

            // The swapper receives the current visual before InitializeData and is then marked as
            // initialized.
            m_SpriteSwapper.InitializeData();
            m_SpriteSwapper.m_HasBeenInitialized = true;

            m_PieceFlash.ClearAll();
        }

        private void ResetPuzzlePiece(TrayPuzzlePiece piece)
        {
            // m_StartingRot is stored as Euler angles and turned back into a rotation here.
            piece.m_PieceObject.transform.localScale = piece.m_StartingScale;
            piece.m_PieceObject.transform.position = piece.m_StartingPos;
            piece.m_PieceObject.transform.rotation = Quaternion.Euler(piece.m_StartingRot);
        }

        /// <summary>
        /// This function is used from the  inspector on the timeline track to setup the correct mesh renderers.
        /// Remove if you wish to clear renderers manually.
        /// </summary>
        public void AddRenderersToFade()
        {
            // Cleared first so that repeated calls do not add the same renderers twice.
            m_ColorFade.ClearRenderers();

            // Keys run from Visual1 to Visual{m_PieceCount}, 1-based and inclusive; with 3 pieces
            // they are Visual1, Visual2 and Visual3.
            for (int i = 1; i <= m_PieceCount; i++)
            {
                m_ColorFade.AddRenderer(m_Context.MicroGameVisual.GetAsset<MeshRenderer>(TIMELINE_SHADER_VISUAL_KEY + i));
            }

            // GetComponentsInChildren includes the Character transform's own renderer and, by
            // default, only active children.
            MeshRenderer[] characterRenderers = m_Context.MicroGameVisual.GetAsset<Transform>(TIMELINE_SHADER_CHARACTER_KEY).GetComponentsInChildren<MeshRenderer>();
            foreach (MeshRenderer mr in characterRenderers)
            {
                m_ColorFade.AddRenderer(mr);
            }
        }
    }
}
