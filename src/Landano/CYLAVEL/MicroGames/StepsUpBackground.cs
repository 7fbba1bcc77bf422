/*
 * Moves parallax layers between anchor points. AssignVisual scans each child of the visual's
 * Parralax parent for grandchildren named Start, End and Visual. Every frame, Update places each
 * Visual at the point between its Start and End given by Ratio. Ratio is set from outside; Clear
 * resets it to 0 and drops the layers.
 */
using UnityEngine;
using System.Collections.Generic;
using Landano.CYLAVEL.Common;


namespace Landano.CYLAVEL.MicroGames
{
    public class StepsUpBackground : MicroGameControllerBase
    {
        private const string PARRALAX_PARENT_VISUAL_NAME = "Parralax";
        private const string PARRALAX_OBJECT_START_ANCHOR_VISUAL_NAME = "Start";
        private const string PARRALAX_OBJECT_END_ANCHOR_VISUAL_NAME = "End";
        private const string PARRALAX_OBJECT_VISUAL_NAME = "Visual";
        /// <summary>
        /// The three transforms of one layer; any of them stays null when no grandchild has the
        /// matching name.
        /// </summary>
        public class ParralaxObject
        {
            public Transform m_StartAnchor;
            public Transform m_EndAnchor;
            public Transform m_VisualAnchor;
        }

        private List<ParralaxObject> m_ParralaxObjects = new List<ParralaxObject>();

        /// <summary>
        /// Vector3.Lerp clamps this to 0..1: 0 puts a visual at Start, 1 at End, 0.5 halfway, and
        /// 1.4 acts as 1.
        /// </summary>
        public float Ratio { get; set; }

        void Update()
        {
            foreach (var parralaxObject in m_ParralaxObjects)
            {
                parralaxObject.m_VisualAnchor.position = Vector3.Lerp(parralaxObject.m_StartAnchor.position, parralaxObject.m_EndAnchor.position, Ratio);
            }
        }

        public override void AssignVisual(AssetVisual visual)
        {
            base.AssignVisual(visual);

            var parralaxParent = m_Visual.GetAsset<Transform>(PARRALAX_PARENT_VISUAL_NAME);
            // Emptied first so reassigning a visual does not stack new layers on top of the
            // previous ones.
            m_ParralaxObjects.Clear();
            foreach (Transform parralaxChild in parralaxParent)
            {
                var parralaxObject = new ParralaxObject();
                foreach (Transform parralaxChildChild in parralaxChild)
                {
                    // Children with other names are ignored, and when two children share a name
                    // the later one wins.
                    switch (parralaxChildChild.gameObject.name)
                    {
                        case PARRALAX_OBJECT_START_ANCHOR_VISUAL_NAME:
                            parralaxObject.m_StartAnchor = parralaxChildChild;
                            break;
                        case PARRALAX_OBJECT_END_ANCHOR_VISUAL_NAME:
                            parralaxObject.m_EndAnchor = parralaxChildChild;
                            break;
                        case PARRALAX_OBJECT_VISUAL_NAME:
                            parralaxObject.m_VisualAnchor = parralaxChildChild;
                            break;
                    }
                }

                m_ParralaxObjects.Add(parralaxObject);
            }
        }

        public override void Clear()
        {
            base.Clear();
            m_ParralaxObjects.Clear();
            Ratio = 0;
        }
    }
}
