using System;
using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using TelraTia.Extensions;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// Shows what a memory game's customer asks for: the visuals' request slots ("RequestItem_0", "RequestItem_1"...)
	/// show the requested items' sprites, each named after its item (its enumeration value's asset name), and the
	/// slots left over are hidden. Each slot has a success indicator ("RequestSuccess_0"...), shown once its item is
	/// given.
	/// </summary>
	public abstract class MemoryNoSequenceRequestLayout : MonoBehaviour
	{
		#region Constants
		private const string REQUEST_ITEM_FORMAT = "RequestItem_{0}";
		private const string SUCCESS_INDICATOR_FORMAT = "RequestSuccess_{0}";
		#endregion

		#region Vars
		private List<LandanoSprite> m_Slots = new List<LandanoSprite>();
		private List<Transform> m_SuccessIndicators = new List<Transform>();
		#endregion

		#region Public properties
		/// <summary>
		/// The enumeration the items are values of.
		/// </summary>
		public abstract Type SequenceType { get; }
		#endregion

		#region Public Methods
		/// <summary>
		/// Shows the requested items in the visuals' request slots.
		/// </summary>
		public void Set(List<int> items, AssetVisual visuals)
		{
			m_Slots = visuals.GetAssetList<LandanoSprite>(REQUEST_ITEM_FORMAT);
			m_SuccessIndicators = visuals.GetAssetList<Transform>(SUCCESS_INDICATOR_FORMAT);

			for (int i = 0; i < m_Slots.Count; i++)
			{
				m_Slots[i].gameObject.SetActive(i < items.Count);
				if (i < items.Count)
				{
					m_Slots[i].SwitchSprite(Enum.GetName(SequenceType, items[i]).EnumToAssetName());
				}
			}
		}

		/// <summary>
		/// Hides every success indicator.
		/// </summary>
		public void ResetSuccessIndicators()
		{
			foreach (Transform indicator in m_SuccessIndicators)
			{
				indicator.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Shows the success indicator of the request slot at the index.
		/// </summary>
		public void ShowSuccessIndicator(int index)
		{
			if (index < m_SuccessIndicators.Count)
			{
				m_SuccessIndicators[index].gameObject.SetActive(true);
			}
		}
		#endregion
	}
}
