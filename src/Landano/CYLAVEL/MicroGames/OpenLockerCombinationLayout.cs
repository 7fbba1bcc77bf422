/*
 * Shows a locker combination as paper sprites. It collects sprites named Paper_1, Paper_2 and so
 * on from the visual. It activates one sprite per combination value and gives it the matching
 * numbered sprite. It then lays the active sprites out, centred in rows, inside the Limits
 * collider.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	public class OpenLockerCombinationLayout : MonoBehaviour
	{
		private const string SPRITE_NAME_FORMAT = "Paper_{0}";
		private const string LIMITS_REF_KEY = "Limits";
		private const int MAX_ELEMENTS_PER_ROW = 4;

		private List<LandanoSprite> m_Elements;
		private BoxCollider2D m_Limits;
		private Vector2 m_LayoutSize;

		public void Set(List<int> combination, Common.AssetVisual visuals)
		{
			AssignVisualReferences(visuals);

			var numCombinationValues = combination.Count;
			for (var i = 0; i < m_Elements.Count; i++)
			{
				if (i < numCombinationValues)
				{
					m_Elements[i].gameObject.SetActive(true);
					m_Elements[i].SwitchSprite(string.Format(SPRITE_NAME_FORMAT, combination[i]));
				}
				else
				{
					m_Elements[i].gameObject.SetActive(false);
				}
			}

			SetLayout(numCombinationValues);
		}

		private void AssignVisualReferences(Common.AssetVisual visuals)
		{
			m_Elements = new List<LandanoSprite>();
			LandanoSprite sprite = null;
			int counter = 1;
			do
			{
				// Collection stops at the first missing number, so a gap hides every later sprite.
				sprite = visuals.GetAsset<LandanoSprite>(string.Format(SPRITE_NAME_FORMAT, counter));
				if (sprite != null)
				{
					m_Elements.Add(sprite);
				}
				counter++;
			}
			while (sprite != null);

			m_Limits = visuals.GetAsset<BoxCollider2D>(LIMITS_REF_KEY);
		}

		private void SetLayout(int displayedElements)
		{
			// Nothing is repositioned when the combination is longer than the sprite list. The
			// first sprite must exist because its width sets the spacing.
			if (m_Elements == null || displayedElements > m_Elements.Count)
				return;

			var displayAreaSize = m_Limits.size;

			// Width is capped so that four elements fit across the Limits width.
			var elementWidth = Mathf.Clamp(m_Elements[0].MeshRenderer.bounds.extents.x * 2, 0, displayAreaSize.x / MAX_ELEMENTS_PER_ROW);

			// With 6 values this gives 2 rows, 3 on the top row and 3 on the bottom; 5 values give
			// 3 on top and 2 below.
			var numRows = Mathf.CeilToInt(displayedElements / (float)MAX_ELEMENTS_PER_ROW);
			var numElementsPerRow = Mathf.CeilToInt(displayedElements / (float)numRows);
			var numBottomRowElements = displayedElements - numElementsPerRow;

			var halfHeight = displayAreaSize.y / 2f;

			var localPos = Vector3.zero;
			for (var i = 0; i < displayedElements; i++)
			{
				if (numRows > 1)
				{
					//first row
					if (i < numElementsPerRow)
					{
						// Centres the row on zero: 3 elements of width 1 land at x = -1, 0 and 1.
						localPos.x = -(numElementsPerRow * elementWidth / 2) + (elementWidth / 2) + i * elementWidth;
						localPos.y = halfHeight;
					}
					else
					{
						localPos.x = -(numBottomRowElements * elementWidth / 2) + (elementWidth / 2) + (i - numElementsPerRow) * elementWidth;
						localPos.y = -halfHeight;
					}
				}
				else
				{
					localPos.x = -(numElementsPerRow * elementWidth / 2) + (elementWidth / 2) + i * elementWidth;
				}


				m_Elements[i].transform.localPosition = localPos;
			}
		}
	}
}
