/*
 * Builds one scrolling layer of a side-scrolling level and shows only the pieces the camera can
 * see. Initialize finds the scrolling container and a pool of template pieces in the visual, and
 * converts the screen bounds into container-local units. It then lays out pieces from near the
 * left screen edge to past the level end, with random gaps between them. UpdateLayer shifts the
 * container by a share of the level length and turns on or off each piece whose span starts or
 * stops overlapping the camera's view. When a template that is already shown is needed again, it
 * is cloned, and Release destroys those clones and empties every list.
 */
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.CYLAVELExtentions;
using Landano.CYLAVEL.MicroGames.TapToJump;
using System.Collections.Generic;
using UnityEngine;
using Random = TelraTia.SeededRandom.Random;

namespace Landano.CYLAVEL.MicroGames
{
    public class TapToJumpLevelLayer : MonoBehaviour
    {
        /// <summary>
        /// Computed once, so that sLevelPiece.Width reads the anchor's float value by this hash
        /// rather than hashing the string on every call.
        /// </summary>
        public static readonly int WIDTH_KEY_HASHCODE = "Width".GetHashCode();
        public const string WIDTH_KEY = "Width";

        public class VisualNames
        {
            public const string SCROLLING_CONTAINER_NAME_FORMAT = "{0}_ScrollingContainer";
            public const string LEVEL_PIECE_LEFT_ANCHOR_NAME_FORMAT = "{0}_LevelPiece_{1}_LeftAnchor";
        }

        /// <summary>
        /// A value type, so reading it from a list gives a copy: TurnPieceOn and TurnPieceOff
        /// change the copy and must write it back by index, or the change is lost.
        /// </summary>
        protected struct sLevelPiece
        {
            public AssetData LeftAnchor;
            public AssetData m_Prop;
            public Vector3 StartingPosition;
            public bool InUse;

            public sLevelPiece(AssetData leftAnchor)
            {
                LeftAnchor = leftAnchor;
                StartingPosition = Vector3.zero;
                InUse = false;
                m_Prop = null;
            }

            /// <summary>
            /// Right edge of the piece in container-local x, for example a start of 3 and a width
            /// of 5 give 8; UpdateLayer uses it in the visibility test.
            /// </summary>
            public float EndPosition
            {
                get { return StartingPosition.x + Width; }
            }

            public float Width
            {
                get { return LeftAnchor.GetFloatValue(WIDTH_KEY_HASHCODE); }
            }

            /// <summary>
            /// Clears only this copy of the struct, because it is a value type; entries stored in
            /// the lists keep their own fields.
            /// </summary>
            public void Release()
            {
                LeftAnchor = null;
                m_Prop = null;
                InUse = false;
            }
        }

        /// <summary>
        /// Passed as the second format argument, so the result keeps a "{0}" placeholder: a layer
        /// named "Sky" gives "Sky_LevelPiece_{0}_LeftAnchor", which is what GetAssetList receives.
        /// </summary>
        private const string FORMAT_ARG_0 = "{0}";

        #region SERIALIZABLE FIELDS

        [SerializeField]
        protected string              m_LayerName;
        [SerializeField]
        protected float               m_DepthScale     = 1f;

        [SerializeField]
        protected MinMaxFloat         m_GapWidth;
        /// <summary>
        /// A fraction of the screen width at which the first piece begins, where 0 is the left edge
        /// and 1 the right edge; a random value in this range is used.
        /// </summary>
        [SerializeField]
        protected MinMaxFloat         m_StartingViewport;
        [SerializeField]
        protected float               m_StartingOffset ;
        #endregion

        #region NON SERIALIZED FIELDS

        protected Transform                        m_ScrollingContainer;
        /// <summary>
        /// Half the screen width in container-local units, set in Initialize and used both for
        /// layout and for the camera window.
        /// </summary>
        protected float                            m_LocalScreenHalfWidth;
        protected float                            m_LevelLength;
        protected Random                           m_Random;

        /// <summary>
        /// One entry per template anchor, filled by GetVisuals.
        /// </summary>
        protected List<sLevelPiece>              m_PiecePool                = new List<sLevelPiece>();
        /// <summary>
        /// The laid-out sequence of pieces, in order of x; UpdateLayer indexes into this list.
        /// </summary>
        protected List<sLevelPiece>              m_LevelPieces              = new List<sLevelPiece>();
        /// <summary>
        /// Maps each template anchor to the clones made of it, so that Release can destroy them.
        /// </summary>
        protected Dictionary<AssetData, List<AssetData>> m_InstantiatedPieces = new Dictionary<AssetData, List<AssetData>>();

        private Transform m_MainCameraTransform;

        /// <summary>
        /// A scratch deck for PopulateLevel: it is refilled with the whole pool and shuffled each
        /// time it runs out.
        /// </summary>
        protected List<sLevelPiece> m_ReusablePieceList  = new List<sLevelPiece>();

        #endregion

        #region PROPERTIES

        public float LevelLength
        {
            get { return m_LevelLength; }
        }

        #endregion

        #region LIFETIME

        /// <summary>
        /// GetVisuals must run first because the container is used right after it, and
        /// PopulateLevel runs last because it needs m_LevelLength and the half width.
        /// </summary>
        public virtual void Initialize(AssetVisual microGameVisual, float baseLevelLength, Vector3 worldMin, Vector3 worldMax, Vector2 layerScale, Random random)
        {
            m_Random              = random;
            m_MainCameraTransform = CameraManager.Instance.MainCamera.transform;

            GetVisuals(microGameVisual);

            // The x position is reset to 0 before measuring, so the bounds are converted against
            // the unscrolled container.
            var localPosition  = m_ScrollingContainer.localPosition;
            localPosition.x    = 0f;
            m_ScrollingContainer.localPosition = localPosition;
            m_ScrollingContainer.localScale = new Vector3(layerScale.x, layerScale.y, 1);

            m_LevelLength     = baseLevelLength * m_DepthScale;

            Vector3 localMax    = m_ScrollingContainer.InverseTransformPoint(worldMax);
            Vector3 localMin    = m_ScrollingContainer.InverseTransformPoint(worldMin);
            // For example, local min x of -10 and max x of 10 give a half width of 10.
            m_LocalScreenHalfWidth  = (localMax.x - localMin.x) / 2f;

            PopulateLevel();
        }

        public virtual void UpdateLayer(float timeRatio)
        {
            // timeRatio runs over the level, for example 0.5 × length 100 × lossy scale 0.5 gives
            // 25, which moves the container to x = -25.
            float levelOffset = (timeRatio * m_LevelLength * m_ScrollingContainer.lossyScale.x);

            var localPosition = m_ScrollingContainer.localPosition;
            localPosition.x   = -levelOffset;
            m_ScrollingContainer.localPosition = localPosition;

            // The camera is converted into container-local space so that it can be compared
            // directly with the pieces' StartingPosition values.
            Vector3 localCameraPosition = m_ScrollingContainer.InverseTransformPoint(m_MainCameraTransform.position);
            float cameraMinX            = localCameraPosition.x - m_LocalScreenHalfWidth;
            float cameraMaxX            = localCameraPosition.x + m_LocalScreenHalfWidth;

            for (int i = 0; i < m_LevelPieces.Count; ++i)
            {
                sLevelPiece levelPiece     = m_LevelPieces[i];

                // An open-interval overlap test: a piece spanning 3 to 8 is visible for a window
                // of -2 to 12, but not when the window ends exactly at 3.
                bool        isVisible = levelPiece.StartingPosition.x < cameraMaxX && levelPiece.EndPosition > cameraMinX;

                // Only state changes are acted on, so pieces already in the right state are left
                // alone each frame.
                if (levelPiece.InUse && !isVisible)
                {
                    TurnPieceOff(i);
                }
                else if (!levelPiece.InUse && isVisible)
                {
                    TurnPieceOn(i);
                }
            }
        }

        /// <summary>
        /// Destroys only the clones; the template anchors stay, as hidden by GetVisuals. Initialize
        /// is needed again before UpdateLayer.
        /// </summary>
        public virtual void Release()
        {
            foreach (List<AssetData> propList in m_InstantiatedPieces.Values)
            {
                for (int i = 0; i < propList.Count; ++i )
                {
                    GameObject.Destroy(propList[i].gameObject);
                }
            }

            m_InstantiatedPieces.Clear();

            m_ScrollingContainer = null;
            m_Random = null;

            m_LevelPieces.Clear();
            m_ReusablePieceList.Clear();
            m_PiecePool.Clear();
        }

        #endregion

        #region VISUALS

        protected virtual void GetVisuals(AssetVisual microGameVisual)
        {
            // The type key passed to GetAsset is the hash of the type's name string.
            int transformTypeHashCode = typeof(Transform).ToString().GetHashCode();
            m_ScrollingContainer = microGameVisual.GetAsset(string.Format(VisualNames.SCROLLING_CONTAINER_NAME_FORMAT, m_LayerName).GetHashCode(), transformTypeHashCode) as Transform;

            m_PiecePool.Clear();
            string animalNameFormat = string.Format(VisualNames.LEVEL_PIECE_LEFT_ANCHOR_NAME_FORMAT, m_LayerName, FORMAT_ARG_0);
            List<AssetData> groundPieces = microGameVisual.GetAssetList<AssetData>(animalNameFormat);

            // Initialize Level Pieces
            for (int i = 0; i < groundPieces.Count; ++i)
            {
                m_PiecePool.Add(new sLevelPiece(groundPieces[i]));
                // Templates start hidden; only TurnPieceOn shows them.
                groundPieces[i].gameObject.SetActive(false);
            }
        }

        #endregion

        #region LEVEL MANAGEMENT

        protected virtual void PopulateLevel()
        {
            m_LevelPieces.Clear();

            // Layout continues one half screen past the level length, so the view stays covered at
            // the end of the scroll.
            float levelEndPosition    = m_LevelLength + m_LocalScreenHalfWidth;
            float xPos                = -m_LocalScreenHalfWidth;

            // With a half width of 10 and a random value of 0.25: -10 + 0.25 × 20 = -5, and then
            // the starting offset is added.
            xPos += m_Random.Range(m_StartingViewport.Min, m_StartingViewport.Max) * (2f * m_LocalScreenHalfWidth);
            xPos += m_StartingOffset;

            // The z value flips sign for each piece (0.1, -0.1, 0.1, …), so neighbouring pieces
            // sit at different depths.
            float zPos = 0.1f;

            m_ReusablePieceList.Clear();

            while (xPos < levelEndPosition)
            {
                // Deck draw: each template is used once per round before any is reused.
                if (m_ReusablePieceList.Count == 0)
                {
                    m_ReusablePieceList.AddRange(m_PiecePool);
                    m_ReusablePieceList.Shuffle(m_Random);

                    if (m_LevelPieces.Count > 0)
                    {
                        // If the new shuffle starts with the template just placed, that entry
                        // moves to the back, so the same template doesn't appear twice in a row;
                        // with a single template it still repeats.
                        if (m_LevelPieces[m_LevelPieces.Count - 1].LeftAnchor == m_ReusablePieceList[0].LeftAnchor)
                        {
                            sLevelPiece t = m_ReusablePieceList[0];
                            m_ReusablePieceList.RemoveAt(0);
                            m_ReusablePieceList.Add(t);
                        }
                    }
                }

                sLevelPiece levelPiece = m_ReusablePieceList[0];
                m_ReusablePieceList.RemoveAt(0);

                // levelPiece is a copy, so setting its position leaves the pool entry unchanged.
                levelPiece.StartingPosition.x = xPos;
                levelPiece.StartingPosition.z = zPos;
                m_LevelPieces.Add(levelPiece);

                zPos *= -1f;

                // The next piece starts after this one's width plus a random gap, for example 5 +
                // 1.5 moves x from -5 to 1.5.
                xPos += levelPiece.Width + m_Random.Range(m_GapWidth.Min, m_GapWidth.Max);
            }
        }

        #endregion

        #region PIECES

        protected virtual void TurnPieceOff(int pieceIndex)
        {
            sLevelPiece levelPiece = m_LevelPieces[pieceIndex];
            levelPiece.LeftAnchor.gameObject.SetActive(false);
            levelPiece.InUse = false;

            // Written back because sLevelPiece is a struct.
            m_LevelPieces[pieceIndex] = levelPiece;
        }

        protected virtual void TurnPieceOn(int pieceIndex)
        {
            sLevelPiece levelPiece = m_LevelPieces[pieceIndex];

            // An active anchor means another level piece is already showing this template, so a
            // clone is made under the same parent and registered for Release. This level piece
            // keeps the clone from then on, and reuses it when it turns on again later.
            if (levelPiece.LeftAnchor.gameObject.activeSelf)
            {
                if (!m_InstantiatedPieces.ContainsKey(levelPiece.LeftAnchor))
                {
                    m_InstantiatedPieces.Add(levelPiece.LeftAnchor, new List<AssetData>());
                }

                AssetData objInstance = GameObject.Instantiate(levelPiece.LeftAnchor.gameObject, levelPiece.LeftAnchor.transform.parent).GetComponent<AssetData>();
                objInstance.transform.localPosition = levelPiece.LeftAnchor.transform.localPosition;
                objInstance.transform.localScale = Vector3.one;
                m_InstantiatedPieces[levelPiece.LeftAnchor].Add(objInstance);
                levelPiece.LeftAnchor = objInstance;
            }

            levelPiece.LeftAnchor.gameObject.SetActive(true);

            Vector3 position = levelPiece.StartingPosition;
            // x and z come from the layout, while y keeps the anchor's own local height.
            position.y = levelPiece.LeftAnchor.transform.localPosition.y;
            levelPiece.LeftAnchor.transform.localPosition = position;
            levelPiece.InUse = true;

            m_LevelPieces[pieceIndex] = levelPiece;
        }
        #endregion
    }
}
