using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The pieces of a puzzle micro game. The visual holds the pieces, "Piece1" to "Piece{count}"; for each play the
	/// puzzle's tuning (by micro game id and difficulty) says how many of them are missing: those are taken out to the
	/// tray, with extra pieces that fit nowhere, and the player drags each missing piece back to its slot. A piece
	/// dropped within the drop distance of one of its slots is placed; dropped on another piece's slot or elsewhere, it
	/// goes back to the tray. The game is won once every missing piece is placed.
	/// </summary>
	public class PuzzleMicroGamePiecesController : MonoBehaviour
	{
		#region Nested types
		/// <summary>
		/// A piece the player drags: where it goes in the puzzle, and where it was taken from and put in the tray.
		/// </summary>
		public class TrayPuzzlePiece
		{
			public GameObject m_PieceObject;
			public bool m_IsPlacedOnPuzzle;

			/// <summary>
			/// The slots the piece is placed at; none for an extra piece.
			/// </summary>
			public List<Vector3> m_PositionsInPuzzle;

			/// <summary>
			/// The piece's position, scale and rotation (Euler angles) in the puzzle, before it was taken out.
			/// </summary>
			public Vector3 m_StartingPos;
			public Vector3 m_StartingScale;
			public Vector3 m_StartingRot;

			/// <summary>
			/// Where a game that lays its tray out on anchors put the piece.
			/// </summary>
			public Transform m_ExplodedAnchor;

			/// <summary>
			/// Where the piece goes back to when it is not placed.
			/// </summary>
			public Vector3 m_PositionInTray;
		}
		#endregion

		#region Constants
		protected const string PIECE_NAME_PREFIX = "Piece";

		/// <summary>
		/// The child of a piece that shows it.
		/// </summary>
		protected const string PIECE_VISUAL_NAME = "Visual";

		/// <summary>
		/// The opacity of a piece's ghost visual.
		/// </summary>
		private const float GHOST_ALPHA = 0.5f;
		#endregion

		#region Vars
		[SerializeField]
		protected MicroGameContext m_Context;

		[SerializeField]
		protected PuzzleMicroGamePlayState m_PlayState;

		[SerializeField]
		protected PuzzleMicroGameDraggableObjectController m_TouchController;

		[SerializeField]
		protected PuzzleMicroGameSpriteSwapHandler m_SpriteSwapper;

		/// <summary>
		/// The tray; its children are the places of the pieces in it.
		/// </summary>
		[SerializeField]
		protected Transform m_TrayAnchor;

		/// <summary>
		/// The pieces of the puzzle in the visual.
		/// </summary>
		[SerializeField]
		protected int m_PieceCount;

		[SerializeField]
		protected float m_PieceScaleInTray = 1f;

		/// <summary>
		/// How near its slot (in x and y) a piece must be dropped to be placed.
		/// </summary>
		[SerializeField]
		protected float m_DropSuccessDistance = 50f;

		protected TelraTia.SeededRandom.Random m_Random;

		/// <summary>
		/// The missing pieces, to be placed.
		/// </summary>
		protected List<GameObject> m_Pieces = new List<GameObject>();

		/// <summary>
		/// The pieces left in the puzzle.
		/// </summary>
		protected List<GameObject> m_NonTrayPieces = new List<GameObject>();

		/// <summary>
		/// The pieces in the tray: the missing ones, then the extra ones.
		/// </summary>
		protected List<TrayPuzzlePiece> m_TrayPieces = new List<TrayPuzzlePiece>();

		private PuzzleMicroGameConfiguration.PuzzleDifficulty m_PuzzleDifficulty;
		private int m_PlacedCount;
		private bool m_IsPlaying;
		#endregion

		#region Public properties
		/// <summary>
		/// The puzzle's tuning by difficulty, or null when the configuration has no entry for the game.
		/// </summary>
		public PuzzleMicroGameConfiguration.PuzzleDifficulty PuzzleDifficulty
		{
			get { return m_PuzzleDifficulty; }
		}
		#endregion

		#region Protected properties
		/// <summary>
		/// The name of the child that shows a piece; empty for pieces shown otherwise.
		/// </summary>
		protected virtual string PieceVisualName
		{
			get { return PIECE_VISUAL_NAME; }
		}

		/// <summary>
		/// The scale of a piece in the tray.
		/// </summary>
		protected virtual Vector3 PieceResetScale
		{
			get { return Vector3.one * m_PieceScaleInTray; }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Reads the puzzle's tuning and lays the puzzle out for a new play.
		/// </summary>
		public void Initialize(TelraTia.SeededRandom.Random random)
		{
			m_Random = random;
			m_PuzzleDifficulty = Singleton<ConfigLoader>.Instance.PuzzleConfiguration.GetDifficultyForPuzzle(m_Context.MicroGameID);
			ResetPuzzle();
		}

		/// <summary>
		/// The player may drag the pieces from now on.
		/// </summary>
		public void StartMicroGame()
		{
			m_IsPlaying = true;
			m_TouchController.Enable(m_TrayPieces);
		}

		/// <summary>
		/// The play is over: no more dragging.
		/// </summary>
		public virtual void MicroGameEnded()
		{
			m_IsPlaying = false;
			m_TouchController.Disable();
		}

		/// <summary>
		/// Lets go of the touches and, when asked, puts the pieces back where they were in the puzzle.
		/// </summary>
		public virtual void ReleaseMicroGame(bool movePieces = true)
		{
			m_IsPlaying = false;
			m_TouchController.Disable();
			m_TouchController.OnPieceTouch -= OnPieceTouch;
			m_TouchController.OnPieceMoved -= OnPieceMoved;
			m_TouchController.OnPieceDropped -= OnPieceDropped;

			if(movePieces)
			{
				foreach(TrayPuzzlePiece piece in m_TrayPieces)
				{
					piece.m_PieceObject.transform.position = piece.m_StartingPos;
					piece.m_PieceObject.transform.localScale = piece.m_StartingScale;
					piece.m_PieceObject.transform.eulerAngles = piece.m_StartingRot;
				}
			}
		}

		/// <summary>
		/// Where the hand hint takes a piece from: the first missing piece in the tray.
		/// </summary>
		public virtual Vector3 GetPieceHintStart()
		{
			return m_TrayPieces[0].m_PieceObject.transform.position;
		}

		/// <summary>
		/// Where the hand hint takes the piece to: its slot.
		/// </summary>
		public virtual Vector3 GetPieceHintEnd()
		{
			return m_TrayPieces[0].m_PositionsInPuzzle[0];
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Lays the puzzle out: the visuals reset, the missing pieces chosen, the extra ones added, all of them put in
		/// the tray; then the drags are listened to.
		/// </summary>
		protected virtual void ResetPuzzle()
		{
			m_PlacedCount = 0;
			m_Pieces = new List<GameObject>();
			m_NonTrayPieces = new List<GameObject>();
			ResetVisuals();
			GeneratePuzzle();

			m_TrayPieces = new List<TrayPuzzlePiece>();
			foreach(GameObject piece in m_Pieces)
			{
				m_TrayPieces.Add(CreateTrayPiece(piece, GetPossiblePositionsForPiece(piece)));
			}

			List<GameObject> extraPieces = PossibleExtraPieces();
			int extraCount = Mathf.Min(PuzzleDifficulty.NumberOfExtraPieces[m_Context.Difficulty], extraPieces.Count);
			for(int i = 0; i < extraCount; i++)
			{
				int index = m_Random.Range(0, extraPieces.Count);
				m_TrayPieces.Add(CreateTrayPiece(extraPieces[index], new List<Vector3>()));
				extraPieces.RemoveAt(index);
			}

			foreach(TrayPuzzlePiece piece in m_TrayPieces)
			{
				piece.m_PieceObject.transform.localScale = PieceResetScale;
				ChangePieceVisual(piece.m_PieceObject, false, false);
			}
			PlacePiecesInTray();
			foreach(TrayPuzzlePiece piece in m_TrayPieces)
			{
				piece.m_PositionInTray = piece.m_PieceObject.transform.position;
			}

			m_TouchController.OnPieceTouch -= OnPieceTouch;
			m_TouchController.OnPieceTouch += OnPieceTouch;
			m_TouchController.OnPieceMoved -= OnPieceMoved;
			m_TouchController.OnPieceMoved += OnPieceMoved;
			m_TouchController.OnPieceDropped -= OnPieceDropped;
			m_TouchController.OnPieceDropped += OnPieceDropped;
		}

		/// <summary>
		/// Sets the visuals up for a new play.
		/// </summary>
		protected virtual void ResetVisuals()
		{
		}

		/// <summary>
		/// Chooses the missing pieces at random, as many as the difficulty says; the others stay in the puzzle.
		/// </summary>
		protected virtual void GeneratePuzzle()
		{
			for(int i = 0; i < m_PieceCount; i++)
			{
				m_NonTrayPieces.Add(GetPiece(GetPieceName(i)));
			}

			int missingCount = PuzzleDifficulty.PartsMissing[m_Context.Difficulty];
			for(int i = 0; i < missingCount; i++)
			{
				int index = m_Random.Range(0, m_NonTrayPieces.Count);
				m_Pieces.Add(m_NonTrayPieces[index]);
				m_NonTrayPieces.RemoveAt(index);
			}

			foreach(GameObject piece in m_NonTrayPieces)
			{
				ChangePieceVisual(piece, true, false);
			}
		}

		/// <summary>
		/// The name of the piece of the index, counted from 0: "Piece1" for 0.
		/// </summary>
		protected virtual string GetPieceName(int pieceIndex)
		{
			return PIECE_NAME_PREFIX + (pieceIndex + 1);
		}

		/// <summary>
		/// The part of the visual of that name, or null.
		/// </summary>
		protected GameObject GetPiece(string name)
		{
			Transform piece = m_Context.MicroGameVisual.GetAsset<Transform>(name);
			return piece != null ? piece.gameObject : null;
		}

		/// <summary>
		/// The pieces the extra pieces of the tray are chosen from: none.
		/// </summary>
		protected virtual List<GameObject> PossibleExtraPieces()
		{
			return new List<GameObject>();
		}

		/// <summary>
		/// The slots of a missing piece: where it is in the puzzle.
		/// </summary>
		protected virtual List<Vector3> GetPossiblePositionsForPiece(GameObject piece)
		{
			return new List<Vector3> { piece.transform.position };
		}

		/// <summary>
		/// Where a placed piece is put instead of its slot; null to put it on its slot.
		/// </summary>
		protected virtual Vector3? GetForcedPositionOnDropForPiece(GameObject piece)
		{
			return null;
		}

		/// <summary>
		/// Puts the tray pieces on the tray's places, in order.
		/// </summary>
		protected virtual void PlacePiecesInTray()
		{
			for(int i = 0; i < m_TrayPieces.Count; i++)
			{
				GameObject piece = m_TrayPieces[i].m_PieceObject;
				piece.transform.position = m_TrayAnchor.GetChild(i).position;
				piece.SetActive(true);
			}
		}

		/// <summary>
		/// Shows a piece in the puzzle or out of it; a ghost visual shows the piece faded.
		/// </summary>
		protected virtual void ChangePieceVisual(GameObject piece, bool isInPuzzle, bool enableGhostVisual)
		{
			Transform visual = string.IsNullOrEmpty(PieceVisualName) ? null : piece.transform.Find(PieceVisualName);
			if(visual == null)
			{
				return;
			}

			foreach(LandanoSprite sprite in visual.GetComponentsInChildren<LandanoSprite>(true))
			{
				sprite.Alpha = enableGhostVisual ? GHOST_ALPHA : 1f;
			}
		}

		/// <summary>
		/// The finger took a piece.
		/// </summary>
		protected virtual void OnPieceTouch(TrayPuzzlePiece piece)
		{
		}

		/// <summary>
		/// The piece held followed the finger.
		/// </summary>
		protected virtual void OnPieceMoved(TrayPuzzlePiece piece)
		{
		}

		/// <summary>
		/// The finger let a piece go: placed on one of its slots, it counts towards the win.
		/// </summary>
		protected virtual void OnPieceDropped(TrayPuzzlePiece piece)
		{
			if(DroppedInProperSlot(piece.m_PieceObject.transform.position, piece))
			{
				OnDroppedInProperSlot();
			}
		}

		/// <summary>
		/// Places the piece when the position is within the drop distance of one of its slots. Otherwise the piece is
		/// dropped on another piece's slot (and put there) or outside of the slots, and goes back to the tray.
		/// </summary>
		/// <returns>True when the piece was placed</returns>
		protected virtual bool DroppedInProperSlot(Vector3 position, TrayPuzzlePiece piece)
		{
			foreach(Vector3 slot in piece.m_PositionsInPuzzle)
			{
				if(Vector2.Distance(slot, position) <= m_DropSuccessDistance)
				{
					piece.m_IsPlacedOnPuzzle = true;
					PutPieceInProperSlotFromDrop(piece, slot);
					return true;
				}
			}

			foreach(TrayPuzzlePiece other in m_TrayPieces)
			{
				foreach(Vector3 slot in other.m_PositionsInPuzzle)
				{
					if(other != piece && Vector2.Distance(slot, position) <= m_DropSuccessDistance)
					{
						piece.m_PieceObject.transform.position = slot;
						OnPieceDroppedInWrongSlot(piece);
						return false;
					}
				}
			}

			OnPieceDroppedOutsideOfSlots(piece);
			return false;
		}

		/// <summary>
		/// Puts a placed piece on its slot (or where the game forces it), at its size and rotation in the puzzle.
		/// </summary>
		protected virtual void PutPieceInProperSlotFromDrop(TrayPuzzlePiece piece, Vector3 puzzlePositionForPiece)
		{
			Transform pieceTransform = piece.m_PieceObject.transform;
			pieceTransform.position = GetForcedPositionOnDropForPiece(piece.m_PieceObject) ?? puzzlePositionForPiece;
			pieceTransform.localScale = piece.m_StartingScale;
			pieceTransform.eulerAngles = piece.m_StartingRot;
			ChangePieceVisual(piece.m_PieceObject, true, false);
		}

		/// <summary>
		/// A piece dropped on another piece's slot goes back to the tray.
		/// </summary>
		protected virtual void OnPieceDroppedInWrongSlot(TrayPuzzlePiece piece)
		{
			ReturnPieceToTray(piece);
		}

		/// <summary>
		/// A piece dropped outside of the slots goes back to the tray.
		/// </summary>
		protected virtual void OnPieceDroppedOutsideOfSlots(TrayPuzzlePiece piece)
		{
			ReturnPieceToTray(piece);
		}

		/// <summary>
		/// A missing piece is in place: the game is won once they all are, while it is played.
		/// </summary>
		protected void OnDroppedInProperSlot()
		{
			m_PlacedCount++;
			if(m_IsPlaying && m_PlacedCount >= m_Pieces.Count)
			{
				m_IsPlaying = false;
				OnSuccess();
			}
		}

		/// <summary>
		/// Every missing piece is in place: the play state succeeds.
		/// </summary>
		protected virtual void OnSuccess()
		{
			m_PlayState.TriggerSuccess();
		}
		#endregion

		#region Private Methods
		private static TrayPuzzlePiece CreateTrayPiece(GameObject piece, List<Vector3> positionsInPuzzle)
		{
			return new TrayPuzzlePiece
			{
				m_PieceObject = piece,
				m_PositionsInPuzzle = positionsInPuzzle,
				m_StartingPos = piece.transform.position,
				m_StartingScale = piece.transform.localScale,
				m_StartingRot = piece.transform.eulerAngles,
			};
		}

		/// <summary>
		/// Puts a piece back at its place in the tray, at its tray size.
		/// </summary>
		private void ReturnPieceToTray(TrayPuzzlePiece piece)
		{
			piece.m_PieceObject.transform.position = piece.m_PositionInTray;
			piece.m_PieceObject.transform.localScale = PieceResetScale;
			ChangePieceVisual(piece.m_PieceObject, false, false);
		}
		#endregion
	}
}
