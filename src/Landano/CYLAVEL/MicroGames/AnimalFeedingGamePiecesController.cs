/*
 * Builds a feeding puzzle in which each chosen piece is paired with a "_Food" piece. The chosen
 * pairs are laid out in a centred row, and tray pieces are spread over a shuffled set of anchor
 * slots. Results drive animations and sounds on the visual named like the food piece without
 * "_Food". A tap sound plays on each piece touch, and unplaced tray pieces play a fail animation
 * when the game ends.
 */
using System.Collections.Generic;
using System.Linq;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;
using TelraTia.LandanoAnimations;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class AnimalFeedingGamePiecesController : PuzzleMicroGamePiecesController
    {
        [SerializeField] private int m_ExtraPiecesCount = 0;
        [SerializeField] private MultiAspectAssetLink m_MultiAspectAssetLink;

        /// <summary>
        /// Success sound per animator object name. PlayAnimationOnVisual indexes this map directly,
        /// so a non-fail animation on an animator whose name is missing here throws
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<string, string> VISUAL_TO_SUCCESS_SOUND = new Dictionary<string, string>
        {
            { "Dog01@2x", DOG_FOOD_DROPPED_AUDIO_KEY },
            { "Dog02@2x", DOG_FOOD_DROPPED_AUDIO_KEY },
            { "Cat@2x", CAT_FOOD_DROPPED_AUDIO_KEY },
            { "Bunny@2x", BUNNY_FOOD_DROPPED_AUDIO_KEY }
        };

        private const string FOOD_PIECE_NAME_FORMAT = "Piece{0}_Food";
        private const string FOOD_SUFFIX = "_Food";
        private const string PUZZLE_ANCHOR_VISUAL_NAME = "PuzzleAnchor";
        private const string FOOD_PIECE_ANCHOR_VISUAL_NAME = "FoodPiecesAnchor";
        private const string TRAY_ANCHOR_PARENT_NAME_FORMAT = "{0}_Items";
        private const float PIECE_WIDTH_IN_PUZZLE = 250f;
        private static readonly Vector3 OFFSCREEN_POSITION = new Vector3(5000, 5000, 0);

        private const string DOG_FOOD_DROPPED_AUDIO_KEY = "CYLAVEL_GlFa_Dog";
        private const string CAT_FOOD_DROPPED_AUDIO_KEY = "CYLAVEL_GlFa_Cat";
        private const string BUNNY_FOOD_DROPPED_AUDIO_KEY = "CYLAVEL_GlFa_Rabbit";
        private const string SAD_AUDIO_KEY = "CYLAVEL_GlFa_Sad";
        private const string PIECE_TAPPED_AUDIO_KEY = "CYLAVEL_GlFa_ItemSnap";

        private const string IDLE_ANIMATION = "Idle";
        private const string FAIL_ANIMATION = "Fail";
        private const string WIN_ANIMATION = "Win";

        private Transform m_PuzzlePieceAnchor;
        private Transform m_FoodPieceAnchor;

        protected override void ResetPuzzle()
        {
            base.ResetPuzzle();

            // Removing before adding keeps a single subscription of this handler however many
            // times the puzzle is reset.
            m_TouchController.OnPieceTouch -= OnPieceTouched;
            m_TouchController.OnPieceTouch += OnPieceTouched;
        }

        protected void OnPieceTouched(TrayPuzzlePiece piece)
        {
            GameEventDispatcher.DispatchEvent(new SFXAudioEvent { Key = PIECE_TAPPED_AUDIO_KEY });
        }

        public override void MicroGameEnded()
        {
            base.MicroGameEnded();
            foreach (var piece in m_TrayPieces)
            {
                // Only pieces never placed on the puzzle play the fail animation, which also sends
                // the sad sound.
                if (!piece.m_IsPlacedOnPuzzle)
                {
                    PlayAnimationOnVisual(piece.m_PieceObject, FAIL_ANIMATION, WrapMode.Once);
                }
            }
        }

        protected override string GetPieceName(int pieceIndex)
        {
            // One-based: index 0 gives "Piece1_Food".
            return string.Format(FOOD_PIECE_NAME_FORMAT, pieceIndex + 1);
        }

        protected override void ResetVisuals()
        {
            base.ResetVisuals();
            m_PuzzlePieceAnchor = GetPiece(PUZZLE_ANCHOR_VISUAL_NAME).transform;
            m_FoodPieceAnchor = GetPiece(FOOD_PIECE_ANCHOR_VISUAL_NAME).transform;

            m_MultiAspectAssetLink.Initialize(m_Context.MicroGameVisual);
            m_MultiAspectAssetLink.RefreshMultiAspect();
        }

        protected override List<GameObject> PossibleExtraPieces()
        {
            List<GameObject> pieces = new List<GameObject>();
            // Extra candidates follow the regular ones. With m_PieceCount 4 and m_ExtraPiecesCount
            // 2 it tries "Piece5_Food" and "Piece6_Food", skipping any the visual lacks.
            for (int i = m_PieceCount; i < m_PieceCount + m_ExtraPiecesCount; i++)
            {
                GameObject piece = GetPiece(GetPieceName(i));
                if (piece != null)
                {
                    pieces.Add(piece);
                }
            }

            return pieces;
        }

        protected override void GeneratePuzzle()
        {
            // Number of pairs shown, taken from the difficulty table. It must not exceed
            // m_PieceCount, because each pick below removes one index and indexing an empty list
            // throws.
            int puzzleCount = PuzzleDifficulty.PartsMissing[m_Context.Difficulty];
            List<int> possiblePieceIndexForPuzzle = new List<int>();
            
            // Randomize all the pieces; keeping a list of the possible tray pieces
            for (int i = 0; i < m_PieceCount; i++)
            {
                GameObject piece = GetPiece(PIECE_NAME_PREFIX + (i + 1));
                piece.SetActive(false);
                piece.transform.position = OFFSCREEN_POSITION;

                possiblePieceIndexForPuzzle.Add(i);

                // Each piece's visual holder needs at least one child; all children are hidden,
                // then one random child is shown.
                Transform visual = piece.transform.Find(PIECE_VISUAL_NAME);
                List<Transform> possibleVisuals = new List<Transform>();

                foreach (Transform possibleVisual in visual)
                {
                    possibleVisual.gameObject.SetActive(false);
                    possibleVisuals.Add(possibleVisual);
                }

                possibleVisuals[m_Random.Range(0, possibleVisuals.Count)].gameObject.SetActive(true);

                GameObject foodObject = GetPiece(GetPieceName(i));
                foodObject.transform.position = OFFSCREEN_POSITION;
                foodObject.SetActive(false);
            }

            m_Pieces = new List<GameObject>();
            for (int i = 0; i < puzzleCount; i++)
            {
                // Picking and then removing the index keeps the chosen pieces distinct.
                int pieceIndex = possiblePieceIndexForPuzzle[m_Random.Range(0, possiblePieceIndexForPuzzle.Count)];

                GameObject piece = GetPiece(PIECE_NAME_PREFIX + (pieceIndex + 1));
                GameObject foodPiece = GetPiece(GetPieceName(pieceIndex));

                // m_Pieces receives the food pieces, not the pieces they are paired with.
                m_Pieces.Add(foodPiece);
                possiblePieceIndexForPuzzle.Remove(pieceIndex);

                // Centres the row on world x = 0, with only y and z taken from the anchor. With 3
                // pieces of width 250, x is -250, 0 and 250.
                Vector3 destinationPosition = new Vector3(i * PIECE_WIDTH_IN_PUZZLE + PIECE_WIDTH_IN_PUZZLE / 2 - PIECE_WIDTH_IN_PUZZLE * puzzleCount / 2,
                    m_PuzzlePieceAnchor.position.y, m_PuzzlePieceAnchor.position.z);

                piece.SetActive(true);
                piece.transform.position = destinationPosition;
                piece.transform.localScale = Vector3.one;

                // The food piece shares its pair's x but sits at the food anchor's height and
                // depth.
                destinationPosition.y = m_FoodPieceAnchor.position.y;
                destinationPosition.z = m_FoodPieceAnchor.position.z;

                foodPiece.SetActive(true);
                foodPiece.transform.position = destinationPosition;
                foodPiece.transform.localScale = Vector3.one;

                // Goes through PlayAnimationOnVisual, so besides looping Idle on the paired visual
                // it also sends that visual's success sound.
                PlayAnimationOnVisual(foodPiece, IDLE_ANIMATION, WrapMode.Loop);
            }
        }

        protected override List<Vector3> GetPossiblePositionsForPiece(GameObject piece)
        {
            // Candidates are the piece's own spot and spots one, two and three
            // m_DropSuccessDistance steps straight above it; a distance of 100 adds +100, +200 and
            // +300 on y.
            List<Vector3> possiblePositions = new List<Vector3>
            {
                piece.transform.position,
                piece.transform.position + Vector3.up * m_DropSuccessDistance * 1,
                piece.transform.position + Vector3.up * m_DropSuccessDistance * 2,
                piece.transform.position + Vector3.up * m_DropSuccessDistance * 3
            };

            GameObject correctObject = GetPiece(piece.name);
            Vector3 correctPosition = correctObject.transform.position;
            // The object found under the piece's own name is added only when it is active and not
            // already listed, so no position appears twice.
            if (correctObject.activeSelf && !possiblePositions.Contains(correctPosition))
            {
                possiblePositions.Add(correctPosition);
            }

            return possiblePositions;
        }

        protected override Vector3? GetForcedPositionOnDropForPiece(GameObject piece)
        {
            // Reports the given piece's own current position as the forced drop position.
            return piece.transform.position;
        }
        
        protected override void PlacePiecesInTray()
        {
            // The tray layout is chosen by piece count: 3 tray pieces use the "3_Items" asset,
            // whose children must be named "0", "1" and "2".
            Transform anchor = m_Context.MicroGameVisual.GetAsset<Transform>(string.Format(TRAY_ANCHOR_PARENT_NAME_FORMAT, m_TrayPieces.Count));

            // Randomize the position of the food pieces in the tray
            List<int> randomTrayPositions = new List<int>();
            for (int i = 0; i < m_TrayPieces.Count; i++)
            {
                // Inserting each index at a random place builds a permutation. For example, 0
                // gives [0], then 1 at 0 gives [1,0], then 2 at 1 gives [1,2,0].
                randomTrayPositions.Insert(m_Random.Range(0, randomTrayPositions.Count), i);
            }

            for (int i = 0; i < m_TrayPieces.Count; i++)
            {
                Vector3 position = anchor.Find(randomTrayPositions[i].ToString()).position;
                position.z = m_TrayAnchor.position.z - 1; // Make sure that the food piece is above the tray
                m_TrayPieces[i].m_PieceObject.SetActive(true);
                m_TrayPieces[i].m_PieceObject.transform.position = position;
                // Tray pieces take m_PieceScaleInTray, while the puzzle row uses full scale.
                m_TrayPieces[i].m_PieceObject.transform.localScale = Vector3.one * m_PieceScaleInTray;
            }
        }

        protected override bool DroppedInProperSlot(Vector3 position, TrayPuzzlePiece piece)
        {
            // Only a drop that the base accepts plays the win animation and success sound on the
            // dropped piece's visual.
            if (base.DroppedInProperSlot(position, piece))
            {
                PlayAnimationOnVisual(piece.m_PieceObject, WIN_ANIMATION, WrapMode.Once);
                return true;
            }

            return false;
        }

        protected override void OnPieceDroppedInWrongSlot(TrayPuzzlePiece piece)
        {
            // Finds the tray piece whose puzzle positions include where the dropped piece now is,
            // and plays the fail animation on it before the base handles the miss.
            TrayPuzzlePiece wrongPiece = m_TrayPieces.FirstOrDefault(x => x.m_PositionsInPuzzle.Contains(piece.m_PieceObject.transform.position));
            if (wrongPiece != null)
            {
                PlayAnimationOnVisual(wrongPiece.m_PieceObject, FAIL_ANIMATION, WrapMode.Once);
            }
            base.OnPieceDroppedInWrongSlot(piece);
        }

        protected void PlayAnimationOnVisual(GameObject foodPiece, string animationName, WrapMode wrapMode)
        {
            // "Piece1_Food" becomes "Piece1"; a piece without a matching visual plays nothing and
            // sends no sound.
            string visualName = foodPiece.name.Replace(FOOD_SUFFIX, string.Empty);
            GameObject animationTarget = GetPiece(visualName);
            if (animationTarget != null)
            {
                // The visual must have a LandanoAnimator among its children for Play to be called.
                var animator = animationTarget.GetComponentInChildren<LandanoAnimator>();
                animator.Play(animationName,
                    new System.Collections.Hashtable { { LandanoAnimator.eAnimationParameters.WRAP_MODE, wrapMode } });
                if (animationName == FAIL_ANIMATION)
                {
                    GameEventDispatcher.DispatchEvent(new SFXAudioEvent {Key = SAD_AUDIO_KEY});
                }
                else
                {
                    GameEventDispatcher.DispatchEvent(new SFXAudioEvent {Key = VISUAL_TO_SUCCESS_SOUND[animator.gameObject.name]});
                }
            }
        }
    }
}
