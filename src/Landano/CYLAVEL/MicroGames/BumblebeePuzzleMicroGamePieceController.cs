/*
 * Adds sound cues and play-field limits to the base drag-and-drop puzzle piece handling. Touching
 * a piece, dropping it, and solving the board each dispatch an SFX event. Dragging a piece is
 * bounded by a 2D collider. Each reset of the visuals rebuilds a hidden win sprite fade. Each
 * reset of the puzzle rewires the touch callback.
 */
namespace Landano.CYLAVEL.MicroGames
{
    using Landano.CYLAVEL.AudioSystem;
    using Landano.CYLAVEL.Common;
    using Landano.CYLAVEL.GameEvents;
    using Landano.Timeline.AnimationHelpers;
    using UnityEngine;

    public class BumblebeePuzzleMicroGamePieceController : PuzzleMicroGamePiecesController
    {
        private const string ON_TILE_DRAGGED = "ON_TILE_DRAGGED";
        private const string ON_TILE_PLACED_FAIL = "ON_TILE_PLACED_FAIL";
        private const string ON_TILE_PLACED_SUCCESS = "ON_TILE_PLACED_SUCCESS";
        private const string ON_BOARD_POWERUP = "ON_BOARD_POWERUP";
        private const string WIN_VISUAL_NAME = "WinVisual";

        [SerializeField] private TimelineFade m_WinVisualFade;
        [SerializeField] private BoxCollider2D m_PlayField;

        protected override void ResetVisuals()
        {
            base.ResetVisuals();

            // Clearing first keeps sprites from earlier resets from piling up in the fade, so it
            // only ever drives the current WinVisual sprite.
            m_WinVisualFade.ClearLandanoSprites();
            LandanoSprite landanoSprite = m_Context.MicroGameVisual.GetAsset<LandanoSprite>(WIN_VISUAL_NAME);

            m_WinVisualFade.AddLandanoSprite(landanoSprite);
            // Alpha 0 keeps the win visual invisible until something fades it in.
            m_WinVisualFade.Alpha = 0;
        }

        protected override void ResetPuzzle()
        {
            base.ResetPuzzle();

            // Removing before adding keeps exactly one subscription no matter how many times the
            // puzzle is reset; a plain += would play the drag sound once per reset.
            m_TouchController.OnPieceTouch -= OnPieceTouched;
            m_TouchController.OnPieceTouch += OnPieceTouched;
        }

        protected void OnPieceTouched(PuzzleMicroGamePiecesController.TrayPuzzlePiece piece)
        {
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = ON_TILE_DRAGGED });
        }

        protected override void OnPieceMoved(PuzzleMicroGamePiecesController.TrayPuzzlePiece piece)
        {
            base.OnPieceMoved(piece);

            // The cast to Vector2 drops z, so only the x/y footprint of the play field counts. A
            // piece dragged outside is snapped back to m_PositionInTray.
            if (!m_PlayField.bounds.Contains((Vector2)piece.m_PieceObject.transform.position))
            {
                piece.m_PieceObject.transform.position = piece.m_PositionInTray;
            }
            else
            {
                // While inside the field, m_PositionInTray is overwritten every move, so it holds
                // the last in-field position rather than the original tray slot; a snap-back
                // returns the piece to where it last was inside.
                piece.m_PositionInTray = piece.m_PieceObject.transform.position;
            }
        }

        protected override void OnPieceDropped(TrayPuzzlePiece piece)
        {
            base.OnPieceDropped(piece);

            if (piece != null)
            {
                // m_IsPlacedOnPuzzle is read after base.OnPieceDropped, so the sound reflects the
                // placement result as the base leaves it.
                if (piece.m_IsPlacedOnPuzzle)
                {
                    GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = ON_TILE_PLACED_SUCCESS });
                }
                else
                {
                    GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = ON_TILE_PLACED_FAIL });
                }
            }
        }

        protected override void OnSuccess()
        {
            base.OnSuccess();

            GameEventDispatcher.DispatchEvent(new SFXAudioEvent() { Key = ON_BOARD_POWERUP });
        }
    }
}
