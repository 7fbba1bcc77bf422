/*
 * Adds poles and connecting wires to a scrolling tap-to-jump foreground. PopulateLevel works out
 * one pole x-position at the start of the first piece and one more per piece, so piece k spans
 * positions k to k+1. TurnPieceOn shows the pole at a piece's end and strings wires to the poles
 * beside it. UpdateLayer hides poles, with their incoming wire, once they scroll half a screen
 * past the left edge. Poles and wires come from pools whose index 0 is the template taken in
 * GetVisuals. GetVisuals must run before TurnPieceOn, because TurnPieceOn clones from index 0.
 */
using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
    public class LassoSwingForeground : TapToJumpForeground
    {
        public static class LassoSwingForegroundVisualNames
        {
            public const string POLE_NAME = "Pole";
            public const string WIRE_NAME = "Wire";
        }

        /// <summary>
        /// This key is read from both the pole asset (pole offset) and the wire asset (wire
        /// overlap).
        /// </summary>
        private static readonly int OFFSET_HASH_CODE = "Offset".GetHashCode();
        private const string OFFSET_NAME = "Offset";

        private struct sPole
        {
            public AssetData Pole;
            public AssetData PreviousWire;
            public AssetData NextWire;
            /// <summary>
            /// This is the x-position at which the pole and its incoming wire may be culled, not
            /// where the pole stands.
            /// </summary>
            public float EndPosition;

            public sPole(AssetData pole, AssetData previousWire, AssetData nextWire, float endPosition)
            {
                Pole = pole;
                PreviousWire = previousWire;
                NextWire = nextWire;
                EndPosition = endPosition;
            }
        }

        private List<AssetData> m_PolePool = new List<AssetData>();
        private List<AssetData> m_WirePool = new List<AssetData>();
        private float m_PoleOffset;
        private float m_WireWidth;
        private float m_WireOverlap;

        private List<sPole> m_ActivePoles = new List<sPole>();
        private List<float> m_PolePositions = new List<float>();

        /// <summary>
        /// This is the wire leading into the oldest active pole; it throws when no pole is active.
        /// </summary>
        public AssetData CurrentWire { get { return m_ActivePoles[0].PreviousWire; } }
        public List<float> PolePositions { get { return m_PolePositions; } }

        public override void UpdateLayer(float timeRatio)
        {
            base.UpdateLayer(timeRatio);
            // The kill line is half a screen left of where the world origin lies in container
            // space. For example, an origin at 1200 and a half width of 540 give 660, so a pole
            // with EndPosition 650 is hidden.
            float screenStart = m_ScrollingContainer.InverseTransformPoint(Vector3.zero).x;
            float killLine = screenStart - m_LocalScreenHalfWidth;
            bool madeChange = false;
            for (int i = 0; i < m_ActivePoles.Count; i++)
            {
                if (m_ActivePoles[i].EndPosition <= killLine)
                {
                    m_ActivePoles[i].Pole.gameObject.SetActive(false);
                    // Only the incoming wire is hidden here, because each pole's NextWire becomes
                    // the next pole's PreviousWire and is hidden when that pole goes.
                    m_ActivePoles[i].PreviousWire.gameObject.SetActive(false);
                    madeChange = true;
                }
            }

            if (madeChange)
                m_ActivePoles.RemoveAll(x => { return !x.Pole.gameObject.activeSelf; });
        }
        public override void Release()
        {
            base.Release();

            // The loops start at 1 so that only clones are destroyed and the template survives.
            // The pools are still cleared, so GetVisuals must re-add the templates before any pole
            // or wire is issued again.
            for (int i = 1; i < m_PolePool.Count; i++)
            {
                Destroy(m_PolePool[i].gameObject);
            }
            m_PolePool.Clear();
            m_ActivePoles.Clear();

            for (int i = 1; i < m_WirePool.Count; i++)
            {
                Destroy(m_WirePool[i].gameObject);
            }
            m_WirePool.Clear();
        }

        protected override void GetVisuals(AssetVisual microGameVisual)
        {
            base.GetVisuals(microGameVisual);

            //Do pole here.
            var pole = microGameVisual.GetAsset<AssetData>(LassoSwingForegroundVisualNames.POLE_NAME);
            pole.gameObject.SetActive(false);
            m_PolePool.Clear();
            m_PolePool.Add(pole);

            // The pole offset pushes every pole except the last one further right in
            // GetPolePosition.
            m_PoleOffset = pole.GetFloatValue(OFFSET_HASH_CODE);

            //Do wire here.
            var wire = microGameVisual.GetAsset<AssetData>(LassoSwingForegroundVisualNames.WIRE_NAME);
            wire.gameObject.SetActive(false);
            m_WirePool.Clear();
            m_WirePool.Add(wire);

            // This is the wire sprite's unscaled width, which PlaceWire divides into to get the x
            // scale.
            m_WireWidth = wire.GetFloatValue(TapToJumpLevelLayer.WIDTH_KEY_HASHCODE);

            m_WireOverlap = wire.GetFloatValue(OFFSET_HASH_CODE);
        }

        protected override void PopulateLevel()
        {
            // The maximum gap is also the cull margin added to each pole's EndPosition in
            // TurnPieceOn.
            m_GapWidth.Max = 700f + m_FailBufferDistance;

            base.PopulateLevel();

            m_PolePositions.Clear();
            // Position 0 sits at the start of the first piece and only anchors the first wire; no
            // pole object is placed there.
            m_PolePositions.Add(m_LevelPieces[0].StartingPosition.x);

            for (int i = 0; i < m_LevelPieces.Count; i++)
            {
                m_PolePositions.Add(GetPolePosition(i));
            }
        }

        protected override void TurnPieceOn(int pieceIndex)
        {
            base.TurnPieceOn(pieceIndex);

            //Issue a pole.
            AssetData pole = m_PolePool.Find(x => { return !x.gameObject.activeSelf; });
            if(pole == null)
            {
                pole = Instantiate(m_PolePool[0].gameObject, m_PolePool[0].transform.parent).
                    GetComponent<AssetData>();

                m_PolePool.Add(pole);
            }

            // Piece i ends at pole i+1, and that is the pole shown for it.
            int endPoleIndex = pieceIndex + 1;
            float polePosition = m_PolePositions[endPoleIndex];
            Vector3 polePos = pole.transform.localPosition;
            polePos.x = polePosition;
            pole.transform.localPosition = polePos;
            pole.gameObject.SetActive(true);

            //Attach wire
            AssetData previousWire = null;
            // The first piece makes its own wire from position 0 to 1. Later pieces take the
            // NextWire of the last active pole, so pieces must be turned on in order while the
            // previous pole is still active, or the index -1 throws.
            if (pieceIndex == 0)
            {
                previousWire = GetWire();
                PlaceWire(previousWire, 0, 1);
            }
            else
                previousWire = m_ActivePoles[m_ActivePoles.Count - 1].NextWire;

            AssetData nextWire = null;
            // The last pole has no following position, so it gets no outgoing wire.
            if (endPoleIndex < m_PolePositions.Count - 1)
            {
                nextWire = GetWire();
                PlaceWire(nextWire, endPoleIndex , endPoleIndex + 1);
            }

            // The pole stays alive until the point gap-max past the piece end is half a screen off
            // the left edge.
            m_ActivePoles.Add(new sPole(pole,                                       //Actual object.
                                        previousWire,                               //Previous wire object.
                                        nextWire,                                   //Next wire object.
                                        m_LevelPieces[pieceIndex].EndPosition +     //End position for level passed.
                                        m_GapWidth.Max));
        }

        private AssetData GetWire()
        {
            AssetData wire = m_WirePool.Find(x => { return !x.gameObject.activeSelf; });

            if (wire == null)
            {
                wire = Instantiate(m_WirePool[0].gameObject, m_WirePool[0].transform.parent).
                    GetComponent<AssetData>();

                // The template's local position is copied so a clone keeps the template's y and z;
                // PlaceWire then sets x.
                wire.transform.localPosition = m_WirePool[0].transform.localPosition;

                m_WirePool.Add(wire);
            }

            return wire;
        }

        private float GetPolePosition(int pieceIndex)
        {
            // The last pole sits exactly at its piece's end. Other poles are pushed right; for
            // example, end 1000, buffer 100 and offset 20 give 1000+100+350+20 = 1470.
            if (pieceIndex == m_LevelPieces.Count - 1)
                return m_LevelPieces[pieceIndex].EndPosition;

            return m_LevelPieces[pieceIndex].EndPosition +      //End of the level plus...
                m_FailBufferDistance +                          //buffer to prevent insta-fail... 
                350f +                                          //More buffer.
                m_PoleOffset;                                   //and pole offsetting if any.
        }


        private void PlaceWire(AssetData wire, int previousPoleIndex, int nextPoleIndex)
        {
            // The wire covers the span plus the overlap at both ends. For example, poles at 0 and
            // 1470 with overlap 10 and base width 100 give a width of 1490, a scale of 14.9 and a
            // centre x of 735.
            float desiredWidth = m_PolePositions[nextPoleIndex] - m_PolePositions[previousPoleIndex] + (2 * m_WireOverlap);
            float newScale = desiredWidth / m_WireWidth;

            wire.transform.localScale = new Vector3(newScale, 1, 1);
            Vector3 pos = wire.transform.localPosition;
            pos.x = (m_PolePositions[nextPoleIndex] + m_PolePositions[previousPoleIndex]) / 2f;
            wire.transform.localPosition = pos;
            wire.gameObject.SetActive(true);
        }
    }
}
