using System;
using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using TelraTia.Extensions;
using UnityEngine;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// The tray a memory game's items are picked from: the visuals' tray slots ("TrayItem_0", "TrayItem_1"...), each a
	/// sprite and a button, show the items offered (the slots left over are hidden). A slot's button gives its item
	/// once, and only while the tray is enabled.
	/// </summary>
	public abstract class MemoryNoSequenceTrayLayout : MonoBehaviour
	{
		#region Constants
		private const string TRAY_ITEM_FORMAT = "TrayItem_{0}";
		#endregion

		#region Vars
		private readonly List<UIButton> m_Buttons = new List<UIButton>();
		private readonly List<Action> m_ButtonHandlers = new List<Action>();
		private List<int> m_Items = new List<int>();
		#endregion

		#region Events
		/// <summary>
		/// An item was picked: the item, and the number of its tray slot.
		/// </summary>
		public event Action<int, int> OnItemSelected;
		#endregion

		#region Public properties
		/// <summary>
		/// The enumeration the items are values of.
		/// </summary>
		public abstract Type SequenceType { get; }
		#endregion

		#region Public Methods
		/// <summary>
		/// Offers the items in the visuals' tray slots, the tray disabled.
		/// </summary>
		public void Set(List<int> items, AssetVisual visuals)
		{
			InitializeTray(visuals, items);
			SetEnabled(false);
		}

		/// <summary>
		/// Lets the slots' buttons give their items, or stops them.
		/// </summary>
		public void SetEnabled(bool isEnabled)
		{
			foreach (UIButton button in m_Buttons)
			{
				button.SetEnabled(isEnabled);
			}
		}

		/// <summary>
		/// Where the item lies in the tray; the tray's own position when it doesn't offer the item.
		/// </summary>
		public Vector3 GetItemPosition(int item)
		{
			int slot = m_Items.IndexOf(item);
			return slot >= 0 && slot < m_Buttons.Count ? m_Buttons[slot].transform.position : transform.position;
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Finds the tray slots in the visuals and shows each item offered in its slot.
		/// </summary>
		protected virtual void InitializeTray(AssetVisual visuals, List<int> ItemsToShow)
		{
			for (int i = 0; i < m_Buttons.Count; i++)
			{
				m_Buttons[i].ButtonFiredResponse -= m_ButtonHandlers[i];
			}
			m_Buttons.Clear();
			m_ButtonHandlers.Clear();
			m_Items = new List<int>(ItemsToShow);

			List<LandanoSprite> slots = visuals.GetAssetList<LandanoSprite>(TRAY_ITEM_FORMAT);
			for (int i = 0; i < slots.Count; i++)
			{
				slots[i].gameObject.SetActive(i < ItemsToShow.Count);
				if (i < ItemsToShow.Count)
				{
					slots[i].SwitchSprite(Enum.GetName(SequenceType, ItemsToShow[i]).EnumToAssetName());
					UIButton button = slots[i].GetComponent<UIButton>();
					int slot = i;
					Action handler = () => OnSlotFired(slot);
					button.ButtonFiredResponse += handler;
					m_Buttons.Add(button);
					m_ButtonHandlers.Add(handler);
				}
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// A slot's button fired: its item is given, and the slot gives nothing more.
		/// </summary>
		private void OnSlotFired(int slot)
		{
			m_Buttons[slot].SetEnabled(false);
			if (OnItemSelected != null)
			{
				OnItemSelected(m_Items[slot], slot);
			}
		}
		#endregion
	}
}
