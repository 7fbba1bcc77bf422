/*
 * Builds and tracks the scrolling foreground: a starting piece, a run of randomly chosen pool
 * pieces and an ending piece, separated by gaps of equal width. PopulateLevel lays the pieces out
 * left to right, and m_CurrentIndex marks the piece the character is on. OnTapped advances that
 * index when a tap lands in the jump zone at the piece's end, and the gap, fall-off and CanJump
 * queries all read it. As pieces are turned on, each piece except the last gets a shuffled prop
 * near its middle, and a prop is cloned when the chosen one is already shown.
 */
using TelraTia.LandanoAnimations;
using TelraTia.SeededRandom;
using Landano.CYLAVEL.Common;
using static Landano.CYLAVEL.CYLAVELExtentions.ListExtensions;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Random = TelraTia.SeededRandom.Random;

namespace Landano.CYLAVEL.MicroGames
{
	public class TapToJumpForeground : TapToJumpLevelLayer
	{
		protected const string INDEX_OUT_OF_RANGE_WARNING_MESSAGE = "Tapped when foreground layer index is out of range!";

		public class ForegroundVisualNames : TapToJumpLevelLayer.VisualNames
		{
			public const string STARTING_PIECE_LEFT_ANCHOR_NAME = "StartingPieceLeftAnchor";
			public const string ENDING_PIECE_LEFT_ANCHOR_NAME = "EndingPieceLeftAnchor";
			public const string PROP_NAME_FORMAT = "Prop_{0}";
		}

		[SerializeField]
		protected float m_PropMinMargin;

		protected sLevelPiece m_StartingPiece;
		protected sLevelPiece m_EndingPiece;

		protected List<AssetData> m_Props = new List<AssetData>();
		protected Hashtable m_AnimationParameters = new Hashtable();
		protected int m_NumJumps;
		protected float m_JumpZoneWidth;
		protected float m_FailBufferDistance;
		protected int m_CurrentIndex;

		protected Dictionary<AssetData, List<AssetData>> m_InstantiatedProps = new Dictionary<AssetData, List<AssetData>>();
		protected List<AssetData> m_ReusablePropList = new List<AssetData>();

		public float GapWidth { get { return m_GapWidth.Max; } }
		/// <summary>
		/// True while a next piece exists; with N pieces, at most N-1 taps can succeed.
		/// </summary>
		public bool CanJump { get { return m_CurrentIndex < m_LevelPieces.Count - 1; } }
		public MinMaxFloat GapLocalMinMax
		{
			get
			{
				// Out of range, including on the last piece, this logs a warning and returns a
				// default MinMaxFloat.
				if ( m_CurrentIndex < 0 || m_CurrentIndex >= m_LevelPieces.Count - 1 )
				{
					DCDebudge.LogWarning( "CYLAVEL.MicroGames", INDEX_OUT_OF_RANGE_WARNING_MESSAGE );
					return new MinMaxFloat();
				}

				// The gap runs from the current piece's end to the next piece's start.
				float localMin = m_LevelPieces[m_CurrentIndex].EndPosition;
				sLevelPiece nextPiece = m_LevelPieces[m_CurrentIndex + 1];
				float localMax = nextPiece.StartingPosition.x;

				return new MinMaxFloat( localMin, localMax );
			}
		}
		/// <summary>
		/// Turns the container's scroll into the layer-local x of the character's right edge:
		/// container x -300, offset 100 and lossy scale 2 give (300 + 100) / 2 = 200.
		/// </summary>
		public float CharacterRightPosition { get { return ( -m_ScrollingContainer.localPosition.x + m_StartingOffset ) / m_ScrollingContainer.lossyScale.x; } }
		public float StartingPosition
		{
			get
			{
				if ( m_LevelPieces == null || m_LevelPieces.Count == 0 )
				{
					return 0f;
				}

				var firstPiece = m_LevelPieces[0];
				return firstPiece.StartingPosition.x;
			}
		}

		protected virtual void Awake()
		{
			m_AnimationParameters.Add( LandanoAnimator.eAnimationParameters.WRAP_MODE, WrapMode.Loop );
		}

		protected virtual void OnDrawGizmos()
		{
			for ( int iter = 0; iter < m_LevelPieces.Count - 1; iter++ )
			{
				if ( iter < m_CurrentIndex )
				{
					Gizmos.color = Color.green;
				}
				else
				{
					Gizmos.color = Color.blue;
				}
				Vector3 localPosition = m_LevelPieces[iter].LeftAnchor.transform.localPosition;
				// Each cube is centred half a zone width before its piece's end, so it covers the
				// jump zone; passed pieces draw green and the rest blue.
				localPosition.x = m_LevelPieces[iter].EndPosition - m_JumpZoneWidth / 2f;
				Vector3 worldPosition = m_ScrollingContainer.TransformPoint( localPosition );
				Gizmos.DrawCube( worldPosition, new Vector3( m_JumpZoneWidth * m_ScrollingContainer.lossyScale.x, 5f, 1f ) );
			}
		}

		public void Initialize( AssetVisual microGameVisual, float baseLevelLength, Vector3 worldMin, Vector3 worldMax, Vector2 layerScale, Random random, int numJumps, float jumpZoneWidth, float failBufferDistance )
		{
			// GetVisuals and PopulateLevel read these fields, so they are set before the base
			// Initialize call.
			m_NumJumps = numJumps;
			m_JumpZoneWidth = jumpZoneWidth;
			m_FailBufferDistance = failBufferDistance;
			m_CurrentIndex = 0;
			Initialize( microGameVisual, baseLevelLength, worldMin, worldMax, layerScale, random );
		}

		public override void Release()
		{
			base.Release();

			// Only clones made in TurnPieceOn are destroyed; props from the visual are just
			// dropped from the list.
			foreach ( var list in m_InstantiatedProps.Values )
			{
				for ( int iter = 0; iter < list.Count; iter++ )
				{
					GameObject.Destroy( list[iter].gameObject );
				}
			}
			m_InstantiatedProps.Clear();

			m_StartingPiece.Release();
			m_EndingPiece.Release();
			m_Props.Clear();
			m_ReusablePropList.Clear();
		}

		public bool OnTapped( float characterLength )
		{
			// Guards the indexer below; the controller only calls this while CanJump holds.
			if ( m_CurrentIndex < 0 || m_CurrentIndex >= m_LevelPieces.Count )
			{
				DCDebudge.LogWarning( "CYLAVEL.MicroGames", INDEX_OUT_OF_RANGE_WARNING_MESSAGE );
				return false;
			}

			float characterLeft = CharacterRightPosition - characterLength;
			// The right edge must have reached the zone while the left edge is still on the piece.
			// With a piece end of 1000, a zone of 200 and a length of 80, a right edge of 850 is
			// too early and 950 succeeds. At 1090 the tap fails, because the left edge is already
			// at 1010.
			bool success = ( CharacterRightPosition >= m_LevelPieces[m_CurrentIndex].EndPosition - m_JumpZoneWidth && characterLeft <= m_LevelPieces[m_CurrentIndex].EndPosition );

			if ( success )
			{
				// From here on, the gap and fall-off checks refer to the next piece.
				m_CurrentIndex++;
			}

			return success;
		}

		public bool HasFallenOffBuilding( float characterLength )
		{
			float characterLeft = CharacterRightPosition - characterLength;
			// Reads the current piece without a range check, so m_CurrentIndex must be valid.
			return characterLeft > m_LevelPieces[m_CurrentIndex].EndPosition;
		}

		public float GetLocalX( Vector3 worldPosition )
		{
			return m_ScrollingContainer.InverseTransformPoint( worldPosition ).x;
		}

		protected override void GetVisuals( AssetVisual microGameVisual )
		{
			base.GetVisuals( microGameVisual );

			// Assets are looked up by the hash of the name and the hash of the type's name string.
			int dataTypeHashCode = typeof( AssetData ).ToString().GetHashCode();
			m_StartingPiece.LeftAnchor = microGameVisual.GetAsset( ForegroundVisualNames.STARTING_PIECE_LEFT_ANCHOR_NAME.GetHashCode(), dataTypeHashCode ) as AssetData;
			m_EndingPiece.LeftAnchor = microGameVisual.GetAsset( ForegroundVisualNames.ENDING_PIECE_LEFT_ANCHOR_NAME.GetHashCode(), dataTypeHashCode ) as AssetData;

			m_StartingPiece.LeftAnchor.gameObject.SetActive( false );
			m_EndingPiece.LeftAnchor.gameObject.SetActive( false );

			float gapWidth = m_StartingPiece.Width;
			for ( int iter = 0; iter < m_PiecePool.Count; ++iter )
			{
				gapWidth = Mathf.Max( gapWidth, m_PiecePool[iter].Width );
			}
			// Every gap is the widest piece minus the jump zone plus the fail buffer: widest 600,
			// zone 200 and buffer 50 give 450, making the controller's jump distance 650.
			m_GapWidth.Max = gapWidth - m_JumpZoneWidth + m_FailBufferDistance;

			m_Props.Clear();
			m_Props = microGameVisual.GetAssetList<AssetData>( ForegroundVisualNames.PROP_NAME_FORMAT );
			// Props start hidden; TurnPieceOn shows one per piece.
			m_Props.ForEach( x => { x.gameObject.SetActive( false ); } );
		}

		protected override void PopulateLevel()
		{
			Vector3 startingPosition = Vector3.zero;
			startingPosition.x = m_StartingOffset;
			m_StartingPiece.StartingPosition = startingPosition;

			m_LevelPieces.Clear();

			m_LevelPieces.Add( m_StartingPiece );
			startingPosition.x += m_StartingPiece.Width + m_GapWidth.Max;
			// Adds m_NumJumps - 1 pool pieces, so with the start and end pieces there are
			// m_NumJumps + 1 pieces and m_NumJumps gaps. For 3 jumps that is the start piece, two
			// pool pieces and the end piece. With 1 or fewer jumps, only the start and end pieces
			// are placed.
			for ( int iter = m_NumJumps - 1; iter > 0; --iter )
			{
				// Pool pieces are drawn with the seeded random and may repeat.
				sLevelPiece currentPiece = m_PiecePool[m_Random.Range( 0, m_PiecePool.Count )];
				currentPiece.StartingPosition = startingPosition;
				m_LevelPieces.Add( currentPiece );
				startingPosition.x += currentPiece.Width + m_GapWidth.Max;
			}
			m_EndingPiece.StartingPosition = startingPosition;
			m_LevelPieces.Add( m_EndingPiece );

			// Measured from the start piece's left edge to the end piece's right edge, gaps
			// included.
			m_LevelLength = m_EndingPiece.EndPosition - m_StartingPiece.StartingPosition.x;
		}

		protected override void TurnPieceOn( int pieceIndex )
		{
			base.TurnPieceOn( pieceIndex );

			// The ending piece gets no prop.
			if ( pieceIndex == m_LevelPieces.Count - 1 )
			{
				return;
			}

			sLevelPiece currentPiece = m_LevelPieces[pieceIndex];

			// An empty queue is refilled with every prop and shuffled, so each prop comes up once
			// per refill.
			if ( m_ReusablePropList.Count == 0 )
			{
				m_ReusablePropList.AddRange( m_Props );
				m_ReusablePropList.Shuffle( m_Random );
			}

			// An active prop is already shown on another piece. It is therefore cloned under the
			// same parent at the same position, the clone is recorded for Release to destroy, and
			// the clone is used in its place.
			if ( m_ReusablePropList[0].gameObject.activeSelf )
			{
				if ( !m_InstantiatedProps.ContainsKey( m_ReusablePropList[0] ) )
				{
					m_InstantiatedProps.Add( m_ReusablePropList[0], new List<AssetData>() );
				}

				AssetData createdItem = GameObject.Instantiate( m_ReusablePropList[0].gameObject, m_ReusablePropList[0].transform.parent ).GetComponent<AssetData>();
				createdItem.transform.localPosition = m_ReusablePropList[0].transform.localPosition;
				createdItem.transform.localScale = Vector3.one;
				m_InstantiatedProps[m_ReusablePropList[0]].Add( createdItem );

				m_ReusablePropList[0] = createdItem;
			}

			AssetData newProp = m_ReusablePropList[0];
			m_ReusablePropList.RemoveAt( 0 );
			// The prop may sit off the piece's centre by up to half the spare width less
			// m_PropMinMargin. For a piece from 1000 to 1500, a prop width of 100 and a margin of
			// 50, x lands between 1100 and 1400.
			float possiblePropMargin = ( currentPiece.Width - newProp.GetFloatValue( WIDTH_KEY_HASHCODE ) ) / 2f;
			possiblePropMargin -= m_PropMinMargin;
			Vector3 localPosition = newProp.transform.localPosition;
			localPosition.x = ( currentPiece.StartingPosition.x + currentPiece.EndPosition ) / 2f;
			localPosition.x += m_Random.Range( -possiblePropMargin, possiblePropMargin );
			newProp.transform.localPosition = localPosition;
			newProp.gameObject.SetActive( true );

			// The local copy is stored back at the same index so the list entry keeps the prop for
			// TurnPieceOff.
			currentPiece.m_Prop = newProp;
			m_LevelPieces[pieceIndex] = currentPiece;
		}

		protected override void TurnPieceOff( int pieceIndex )
		{
			base.TurnPieceOff( pieceIndex );

			sLevelPiece currentPiece = m_LevelPieces[pieceIndex];
			// Hides the piece's prop and drops the reference; clones stay in m_InstantiatedProps
			// until Release.
			if ( currentPiece.m_Prop != null )
			{
				currentPiece.m_Prop.gameObject.SetActive( false );
				currentPiece.m_Prop = null;
				m_LevelPieces[pieceIndex] = currentPiece;
			}
		}
	}
}
