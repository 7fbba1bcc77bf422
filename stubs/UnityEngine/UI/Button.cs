// Part of the stand-in for the Unity engine (UI module): a clickable control.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>A control that is clicked or submitted. No click listeners are kept here: nothing calls onClick.</summary>
	public class Button : Selectable
	{
		#region Methods

		/// <summary>The pointer was pressed and released on the button.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
		}

		/// <summary>The selected button was submitted (keyboard or remote): it shows as pressed.</summary>
		public virtual void OnSubmit(BaseEventData eventData)
		{
			if (IsInteractable() && gameObject.activeInHierarchy && enabled)
			{
				DoStateTransition(SelectionState.Pressed, false);
			}
		}

		#endregion
	}
}
