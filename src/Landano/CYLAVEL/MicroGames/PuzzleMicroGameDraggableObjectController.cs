using System;
using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// Lets the finger drag the pieces of a puzzle: a touch that begins on the collider of a piece not yet placed takes
	/// that piece, the piece follows the finger (in x and y), and it is dropped where the finger is lifted. Each step is
	/// reported with the piece.
	/// </summary>
	public class PuzzleMicroGameDraggableObjectController : BaseTouchable
	{
		#region Vars
		private List<PuzzleMicroGamePiecesController.TrayPuzzlePiece> m_Pieces = new List<PuzzleMicroGamePiecesController.TrayPuzzlePiece>();
		private PuzzleMicroGamePiecesController.TrayPuzzlePiece m_HeldPiece;
		private bool m_IsDragEnabled;
		#endregion

		#region Events
		/// <summary>
		/// A piece was taken by the finger.
		/// </summary>
		public event Action<PuzzleMicroGamePiecesController.TrayPuzzlePiece> OnPieceTouch;

		/// <summary>
		/// The piece held followed the finger.
		/// </summary>
		public event Action<PuzzleMicroGamePiecesController.TrayPuzzlePiece> OnPieceMoved;

		/// <summary>
		/// The piece held was let go where it is.
		/// </summary>
		public event Action<PuzzleMicroGamePiecesController.TrayPuzzlePiece> OnPieceDropped;
		#endregion

		#region Public Methods
		/// <summary>
		/// The finger may drag these pieces from now on.
		/// </summary>
		public void Enable(List<PuzzleMicroGamePiecesController.TrayPuzzlePiece> pieces)
		{
			m_Pieces = pieces;
			m_IsDragEnabled = true;
		}

		/// <summary>
		/// The finger drags nothing more; a piece held stays where it is.
		/// </summary>
		public void Disable()
		{
			m_IsDragEnabled = false;
			m_HeldPiece = null;
		}

		/// <summary>
		/// Takes the touch when it begins on a piece not yet placed, and puts that piece under the finger.
		/// </summary>
		public override bool OnTouchBegan(TouchEvent evt)
		{
			if(!m_IsDragEnabled)
			{
				return false;
			}

			Vector2 point = TouchComponent.ScreenToWorldPoint(evt.position);
			m_HeldPiece = m_Pieces.Find(piece => !piece.m_IsPlacedOnPuzzle && piece.m_PieceObject.activeInHierarchy
				&& piece.m_PieceObject.GetComponentInChildren<Collider2D>().OverlapPoint(point));
			if(m_HeldPiece == null)
			{
				return false;
			}

			FollowTouch(evt);
			if(OnPieceTouch != null)
			{
				OnPieceTouch(m_HeldPiece);
			}
			return true;
		}

		/// <summary>
		/// The piece held follows the finger.
		/// </summary>
		public override void OnTouchMoved(TouchEvent evt)
		{
			if(m_HeldPiece == null)
			{
				return;
			}

			FollowTouch(evt);
			if(OnPieceMoved != null)
			{
				OnPieceMoved(m_HeldPiece);
			}
		}

		/// <summary>
		/// The piece held is dropped.
		/// </summary>
		public override void OnTouchEnded(TouchEvent evt)
		{
			PuzzleMicroGamePiecesController.TrayPuzzlePiece piece = m_HeldPiece;
			m_HeldPiece = null;
			if(piece != null && OnPieceDropped != null)
			{
				OnPieceDropped(piece);
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Puts the piece held under the finger, keeping its depth.
		/// </summary>
		private void FollowTouch(TouchEvent evt)
		{
			Transform piece = m_HeldPiece.m_PieceObject.transform;
			Vector3 worldPoint = TouchComponent.ScreenToWorldPoint(evt.position);
			piece.position = new Vector3(worldPoint.x, worldPoint.y, piece.position.z);
		}
		#endregion
	}
}
