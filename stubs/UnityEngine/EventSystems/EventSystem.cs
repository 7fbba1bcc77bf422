// Part of the stand-in for the Unity engine (EventSystems module): the UI event system and its touch input module.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	/// <summary>
	/// Keeps the selected UI object and hands the UI pointer input that the host feeds (UnityHost.UIPointerDown and
	/// UIPointerUp) to the controls, as Unity's input module does for a touch: in its Update, the pointer enters the
	/// pressed control and goes down on it; on release it goes up, clicks when released over the control it pressed,
	/// and leaves. A control is the first Selectable on the object named by the host or its parents.
	/// </summary>
	public class EventSystem : MonoBehaviour
	{
		#region Types

		/// <summary>One press or release fed by the host.</summary>
		private struct PointerInput
		{
			public GameObject Over;
			public Vector2 Position;
			public bool IsDown;
		}

		#endregion

		#region Fields

		private static readonly List<PointerInput> s_PendingInput = new List<PointerInput>();
		private static EventSystem s_Current;

		[SerializeField]
		private int m_DragThreshold = 10;

		private GameObject m_CurrentSelected;
		private bool m_SelectionGuard;
		private PointerEventData m_PointerData;
		private Selectable m_PointerEnter;
		private Selectable m_PointerPress;

		#endregion

		#region Properties

		/// <summary>The event system in use: the first one enabled.</summary>
		public static EventSystem current
		{
			get { return s_Current; }
		}

		/// <summary>Pixels a pointer moves before it counts as a drag.</summary>
		public int pixelDragThreshold
		{
			get { return m_DragThreshold; }
			set { m_DragThreshold = value; }
		}

		/// <summary>The selected object, or null.</summary>
		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		#endregion

		#region Methods

		/// <summary>Selects the object (null selects nothing): the old selection is deselected, the new one selected.</summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			if (m_SelectionGuard || selected == m_CurrentSelected)
			{
				return;
			}
			m_SelectionGuard = true;
			BaseEventData eventData = new BaseEventData(this);
			Selectable previous = m_CurrentSelected != null ? m_CurrentSelected.GetComponent<Selectable>() : null;
			if (previous != null)
			{
				previous.OnDeselect(eventData);
			}
			m_CurrentSelected = selected;
			Selectable next = selected != null ? selected.GetComponent<Selectable>() : null;
			if (next != null)
			{
				next.OnSelect(eventData);
			}
			m_SelectionGuard = false;
		}

		#endregion

		#region Unity Methods

		private void OnEnable()
		{
			if (s_Current == null)
			{
				s_Current = this;
			}
		}

		private void OnDisable()
		{
			if (s_Current == this)
			{
				s_Current = null;
			}
		}

		private void Update()
		{
			if (s_Current != this)
			{
				return;
			}
			PointerInput[] inputs = s_PendingInput.ToArray();
			s_PendingInput.Clear();
			foreach (PointerInput input in inputs)
			{
				if (input.IsDown)
				{
					Press(input.Over, input.Position);
				}
				else
				{
					Release(input.Over, input.Position);
				}
			}
		}

		#endregion

		#region Input

		/// <summary>Queues a press or release for the event system's next Update.</summary>
		internal static void QueuePointer(GameObject over, Vector2 position, bool isDown)
		{
			s_PendingInput.Add(new PointerInput { Over = over, Position = position, IsDown = isDown });
		}

		/// <summary>Forgets queued input and the current event system.</summary>
		internal static void ResetAll()
		{
			s_PendingInput.Clear();
			s_Current = null;
		}

		private void Press(GameObject over, Vector2 position)
		{
			m_PointerData = new PointerEventData(this);
			m_PointerData.position = position;
			Selectable control = ControlOf(over);
			// Pressing anything but the selected object clears the selection.
			if (control == null || control.gameObject != m_CurrentSelected)
			{
				SetSelectedGameObject(null);
			}
			MovePointer(control);
			m_PointerPress = control;
			if (control != null)
			{
				control.OnPointerDown(m_PointerData);
			}
		}

		private void Release(GameObject over, Vector2 position)
		{
			if (m_PointerData == null)
			{
				return;
			}
			m_PointerData.position = position;
			Selectable control = ControlOf(over);
			MovePointer(control);
			Selectable pressed = m_PointerPress;
			m_PointerPress = null;
			if (pressed != null)
			{
				pressed.OnPointerUp(m_PointerData);
				Button button = pressed as Button;
				if (button != null && control == pressed)
				{
					button.OnPointerClick(m_PointerData);
				}
			}
			// A lifted finger leaves whatever it was over.
			MovePointer(null);
			m_PointerData = null;
		}

		private void MovePointer(Selectable control)
		{
			if (control == m_PointerEnter)
			{
				return;
			}
			Selectable previous = m_PointerEnter;
			m_PointerEnter = control;
			if (previous != null)
			{
				previous.OnPointerExit(m_PointerData);
			}
			if (control != null)
			{
				control.OnPointerEnter(m_PointerData);
			}
		}

		private static Selectable ControlOf(GameObject over)
		{
			return over != null ? over.GetComponentInParent<Selectable>() : null;
		}

		#endregion
	}
}
