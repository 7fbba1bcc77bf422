/*
 * Reorders the collection's character panels on Awake and on every enable: free characters first,
 * then unlocked ones, then by name. The panels and their original local positions are captured
 * once, so slot positions stay fixed and only the panel in each slot changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Landano.CYLAVEL.MainMenu
{
    public class CollectionScroller : SimpleScroller
    {
        private List<Vector3> m_InitialPanelPositions = new List<Vector3>();
        private List<CollectionCharacterPanel> m_CharacterPanels = new List<CollectionCharacterPanel>();
        

        protected override void Awake()
        {
            base.Awake();
            ReorderPanels();
        }

        /// <summary>
        /// Runs on every enable, so panel order follows the current free and unlocked states; on
        /// first activation it runs again right after Awake.
        /// </summary>
        protected void OnEnable()
        {
            ReorderPanels();
        }

        public void ReorderPanels()
        {
            InitializePanelPositions();

            List<CollectionCharacterPanel> orderedPanels = m_CharacterPanels.ToList();
            orderedPanels.Sort((x1, x2) =>
                {
                    int result = 0;
                    // Comparing x2 with x1 puts true before false; free A, unlocked C and locked B
                    // sort as A, C, B.
                    result = Singleton<CharacterPackManager>.Instance.IsCharacterFree(x2.AssignedCharacterName).CompareTo(Singleton<CharacterPackManager>.Instance.IsCharacterFree(x1.AssignedCharacterName));
                    if (result == 0)
                    {
						result = Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(x2.AssignedCharacterName).CompareTo(Singleton<CharacterPackManager>.Instance.IsCharacterUnlocked(x1.AssignedCharacterName));
                    }
                    if (result == 0)
                    {
                        result = x1.AssignedCharacterName.ToString().CompareTo(x2.AssignedCharacterName.ToString());
                    }
                    return result;
                });

            for (int i = 0; i < orderedPanels.Count; i++)
            {
                // The i-th sorted panel takes the i-th anchor slot and that slot's original
                // position.
                m_ScrollingAnchors[i] = orderedPanels[i].transform;
                m_ScrollingAnchors[i].localPosition = m_InitialPanelPositions[i];

                orderedPanels[i].PulseStoreButton(false);
                orderedPanels[i].Initialize();
            }
        }

        private void InitializePanelPositions()
        {
            // Captured only on the first call, while the anchors still hold their original order.
            if (m_CharacterPanels.Count == 0)
            {
                foreach (Transform anchor in m_ScrollingAnchors)
                {
                    m_CharacterPanels.Add(anchor.GetComponent<CollectionCharacterPanel>());
                    m_InitialPanelPositions.Add(anchor.localPosition);
                }
            }
        }
    }
}
