// Part of the stand-in for the Unity engine (UI module): a clickable control.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>A control that is clicked or submitted; a click raises <see cref="onClick"/>.</summary>
	public class Button : Selectable
	{
		#region Types

		/// <summary>The event of a click.</summary>
		public class ButtonClickedEvent : UnityEvent
		{
		}

		#endregion

		#region Fields

		[SerializeField]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		#endregion

		#region Properties

		/// <summary>Raised when the button is clicked.</summary>
		public ButtonClickedEvent onClick
		{
			get { return m_OnClick; }
		}

		#endregion

		#region Methods

		/// <summary>The pointer was pressed and released on the button: an active, interactable button is clicked.</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (IsInteractable() && gameObject.activeInHierarchy && enabled)
			{
				m_OnClick.Invoke();
			}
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
