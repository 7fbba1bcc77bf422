// Part of the stand-in for the Unity engine (UI module): the base of interactive UI controls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>
	/// An interactive control. The event system hands it pointer and selection events; it tracks whether the pointer
	/// is inside or down and whether it is selected, and tints its target graphic with the color of that state.
	/// </summary>
	public class Selectable : MonoBehaviour
	{
		#region Types

		/// <summary>How the control shows its state (set in the inspector).</summary>
		public enum Transition
		{
			None,
			ColorTint
		}

		/// <summary>The visual state of the control (selection shows as Highlighted).</summary>
		protected enum SelectionState
		{
			Normal,
			Highlighted,
			Pressed,
			Disabled
		}

		#endregion

		#region Fields

		[SerializeField]
		private bool m_Interactable = true;
		[SerializeField]
		private Transition m_Transition = Transition.ColorTint;
		[SerializeField]
		private Graphic m_TargetGraphic;
		[SerializeField]
		private ColorBlock m_Colors = ColorBlock.Default;

		private bool m_IsPointerInside;
		private bool m_IsPointerDown;
		private bool m_HasSelection;

		#endregion

		#region Properties

		/// <summary>Whether the control reacts; turning it off deselects it.</summary>
		public bool interactable
		{
			get { return m_Interactable; }
			set
			{
				if (m_Interactable == value)
				{
					return;
				}
				m_Interactable = value;
				if (!value && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
				{
					EventSystem.current.SetSelectedGameObject(null);
				}
				EvaluateAndTransitionToSelectionState();
			}
		}

		/// <summary>The graphic tinted with the state's color (the Graphic on the same object by default).</summary>
		public Graphic targetGraphic
		{
			get { return m_TargetGraphic; }
			set { m_TargetGraphic = value; }
		}

		/// <summary>The tints of the states.</summary>
		public ColorBlock colors
		{
			get { return m_Colors; }
			set
			{
				m_Colors = value;
				EvaluateAndTransitionToSelectionState();
			}
		}

		private SelectionState CurrentSelectionState
		{
			get
			{
				if (!IsInteractable())
				{
					return SelectionState.Disabled;
				}
				if (m_IsPointerDown)
				{
					return SelectionState.Pressed;
				}
				if (m_HasSelection || m_IsPointerInside)
				{
					return SelectionState.Highlighted;
				}
				return SelectionState.Normal;
			}
		}

		#endregion

		#region Methods

		/// <summary>Whether the control reacts.</summary>
		public bool IsInteractable()
		{
			return m_Interactable;
		}

		/// <summary>Takes the Graphic on the same object as target when none is set.</summary>
		protected virtual void Awake()
		{
			if (m_TargetGraphic == null)
			{
				m_TargetGraphic = GetComponent<Graphic>();
			}
		}

		/// <summary>The pointer went down on the control: it becomes selected (when interactable) and pressed.</summary>
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (IsInteractable() && EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject);
			}
			m_IsPointerDown = true;
			EvaluateAndTransitionToSelectionState();
		}

		/// <summary>The pointer that went down on the control was released.</summary>
		public virtual void OnPointerUp(PointerEventData eventData)
		{
			m_IsPointerDown = false;
			EvaluateAndTransitionToSelectionState();
		}

		/// <summary>The pointer entered the control.</summary>
		public virtual void OnPointerEnter(PointerEventData eventData)
		{
			m_IsPointerInside = true;
			EvaluateAndTransitionToSelectionState();
		}

		/// <summary>The pointer left the control.</summary>
		public virtual void OnPointerExit(PointerEventData eventData)
		{
			m_IsPointerInside = false;
			EvaluateAndTransitionToSelectionState();
		}

		/// <summary>The event system selected the control.</summary>
		public virtual void OnSelect(BaseEventData eventData)
		{
			m_HasSelection = true;
			EvaluateAndTransitionToSelectionState();
		}

		/// <summary>The event system selected something else.</summary>
		public virtual void OnDeselect(BaseEventData eventData)
		{
			m_HasSelection = false;
			EvaluateAndTransitionToSelectionState();
		}

		/// <summary>Tints the target graphic with the state's color, under the ColorTint transition.</summary>
		protected virtual void DoStateTransition(SelectionState state, bool instant)
		{
			if (m_Transition != Transition.ColorTint || m_TargetGraphic == null)
			{
				return;
			}
			Color tint;
			switch (state)
			{
				case SelectionState.Highlighted:
					tint = m_Colors.highlightedColor;
					break;
				case SelectionState.Pressed:
					tint = m_Colors.pressedColor;
					break;
				case SelectionState.Disabled:
					tint = m_Colors.disabledColor;
					break;
				default:
					tint = m_Colors.normalColor;
					break;
			}
			m_TargetGraphic.CrossFadeColor(tint, instant ? 0f : m_Colors.fadeDuration, true, true);
		}

		private void EvaluateAndTransitionToSelectionState()
		{
			if (gameObject.activeInHierarchy && enabled)
			{
				DoStateTransition(CurrentSelectionState, false);
			}
		}

		#endregion
	}
}
