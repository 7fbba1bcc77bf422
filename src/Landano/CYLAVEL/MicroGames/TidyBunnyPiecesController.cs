/*
 * Adapts the puzzle pieces controller to the tidy-bunny game, where each piece holds a bunny as
 * its first child whose name keys the animations in TidyBunnyAnimationController. Touching a piece
 * lifts it to a hold depth and plays grab then drag. Dropping it in its proper slot starts the hat
 * drop, and success is reported from OnBunnyDropDone after the tween. Dropping it outside any slot
 * sends it back to its tray anchor with a poof. ResetVisuals binds the animations, the hat
 * particles and the drop callback, and ReleaseMicroGame undoes them.
 */
using DG.Tweening;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.AudioSystem;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class TidyBunnyPiecesController : PuzzleMicroGamePiecesController
    {
        private const string TRAY_ANCHOR_NAME = "WorldPos_";

        private const string BUNNY_EMITTER_NAME = "Bunny_Poof_Emitter";

        private const string HAT_EMITTER_NAME = "Hat_Poof_Emitter";

        /// <summary>
        /// z values for the poof emitter, a held bunny and a bunny at rest.
        /// </summary>
        private const float BUNNY_POOF_Z_DEPTH = -4f;
        private const float BUNNY_HOLD_Z_DEPTH = -5.5f;
        private const float BUNNY_GROUND_Z_DEPTH = -1f;

        private const string SNAP_SFX = "CYLAVEL_ZtTb_Snap";
        private const string POOF_SFX = "CYLAVEL_ZtTb_Poof";

        [SerializeField]
        private TidyBunnyAnimationController m_AnimationController;

        /// <summary>
        /// Scale returned through PieceResetScale.
        /// </summary>
        private Vector3 BUNNY_RESET_SCALE = new Vector3(0.4f, 0.4f, 1f);

        private ParticleSystem m_HatParticles;

        protected override Vector3 PieceResetScale
        {
            get
            {
                return BUNNY_RESET_SCALE;
            }
        }

        public override void ReleaseMicroGame(bool movePieces = true)
        {
            m_AnimationController.CleanUpTweeneres();
            m_HatParticles = null;
            m_AnimationController.OnDropAnimationDone -= OnBunnyDropDone;
            base.ReleaseMicroGame(movePieces);
        }

        protected override void PlacePiecesInTray()
        {
            for(int i = 0; i < m_TrayPieces.Count; i++)
            {
                // The anchor name is the piece name minus PIECE_NAME_PREFIX, prefixed with
                // "WorldPos_".
                string anchorName = m_TrayPieces[i].m_PieceObject.name.Substring(PIECE_NAME_PREFIX.Length);
                Transform trayAnchor = m_Context.MicroGameVisual.GetAsset<Transform>(TRAY_ANCHOR_NAME + anchorName);
                // Stored so OnPieceDroppedOutsideOfSlots can send the piece back to this position.
                m_TrayPieces[i].m_ExplodedAnchor = trayAnchor;

                m_TrayPieces[i].m_PieceObject.transform.position = trayAnchor.position;

                m_TrayPieces[i].m_PieceObject.SetActive(true);
            }

            for(int i = 0; i < m_NonTrayPieces.Count; i++)
            {
                m_NonTrayPieces[i].SetActive(false);
            }

            m_AnimationController.SetStartIdleAnimationWithOffsets();
        }

        protected override void ChangePieceVisual( GameObject piece, bool isInPuzzle, bool enableGhostVisual )
        {
            // Pieces outside the puzzle go back to idle
            if( !isInPuzzle )
            {
                m_AnimationController.ChangeAnimationForRabbit( TidyBunnyAnimationController.eBunnyStates.IDLE, piece.transform.GetChild( 0 ).gameObject.name );
            }

            // Ghost visuals are always turned off here, whatever the caller passed.
            base.ChangePieceVisual( piece, isInPuzzle, false ); 
        }

        protected override void ResetVisuals()
        {
            base.ResetVisuals();
            m_AnimationController.SetVisuals();
            m_HatParticles = m_Context.MicroGameVisual.GetAsset<ParticleSystem>(HAT_EMITTER_NAME);
            // Removed first so the handler stays subscribed only once when ResetVisuals runs
            // again.
            m_AnimationController.OnDropAnimationDone -= OnBunnyDropDone;
            m_AnimationController.OnDropAnimationDone += OnBunnyDropDone;
            m_AnimationController.SetStartIdleAnimationWithOffsets();
        }

        protected override void OnPieceDroppedOutsideOfSlots(TrayPuzzlePiece piece)
        {
            // Uses the base class's wrong-slot handling for a drop outside all slots.
            base.OnPieceDroppedInWrongSlot(piece);

            var pieceName = piece.m_PieceObject.transform.GetChild(0).name;
            m_AnimationController.ChangeAnimationForRabbit(TidyBunnyAnimationController.eBunnyStates.IDLE, pieceName);

            piece.m_PieceObject.transform.position = piece.m_ExplodedAnchor.position;

            var particleSystem = m_Context.MicroGameVisual.GetAsset<ParticleSystem>(BUNNY_EMITTER_NAME);
            var emitterPos = piece.m_PieceObject.transform.position;
            emitterPos.z = BUNNY_POOF_Z_DEPTH;

            particleSystem.gameObject.transform.position = emitterPos;
            particleSystem.Play();

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = POOF_SFX });
        }

        protected override void OnPieceTouch(TrayPuzzlePiece piece)
        {
            m_AnimationController.PickUpRabbit(piece.m_PieceObject.transform.GetChild(0).name);
            var pos = piece.m_PieceObject.transform.position;
            pos.z = BUNNY_HOLD_Z_DEPTH;

            piece.m_PieceObject.transform.position = pos;

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = SNAP_SFX });
        }

        /// <summary>
        /// Empty override: nothing happens here, and the move into the hat comes from
        /// OnPieceDropped and the drop tween.
        /// </summary>
        protected override void PutPieceInProperSlotFromDrop(TrayPuzzlePiece piece, Vector3 puzzlePositionForPiece)
        {

        }

        protected override void OnPieceDropped(TrayPuzzlePiece piece)
        {
            if (piece != null)
            {
                var pos = piece.m_PieceObject.transform.position;
                pos.z = BUNNY_GROUND_Z_DEPTH;
                piece.m_PieceObject.transform.position = pos;

                // Only a drop in the proper slot is handled here.
                if (DroppedInProperSlot(piece.m_PieceObject.transform.position, piece))
                {
                    m_AnimationController.DropRabbitInHat(piece.m_PieceObject.transform.GetChild(0).name);
                }
            }
        }

        /// <summary>
        /// Runs from the animation controller's callback, so success is reported only after the
        /// drop tween ends.
        /// </summary>
        private void OnBunnyDropDone()
        {
            m_HatParticles.Play();
            OnDroppedInProperSlot();
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = POOF_SFX });
        }
    }
}
