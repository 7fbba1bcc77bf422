/*
 * Extends Button so that pointer and navigation callbacks raise its own Selected, Deselected,
 * Pressed and Released events. Each event fires only while IsInteractable() holds. The button also
 * crossfades its target graphic and its BUIText label through per-state color sets. Released comes
 * from OnPointerUp when the pointer is inside and moved less than the drag threshold, or else from
 * OnPointerClick, and m_DidPointerUpHandleReleasedAction keeps a single click from firing it
 * twice. Background tinting is gated by a style mask chosen once per target platform.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TelraTia.BelnoTra.Styles;
using TelraTia.BelnoTra.Utilities;
using TelraTia.Utilities.Attributes;
using UnityEngine.Serialization;
using UnityEngine.EventSystems;

namespace TelraTia.BelnoTra
{
    [RequireComponent(typeof(SoundButtonEffect))]
	public class BUIButton : Button, IBUIButton, IBUIElement
	{
        #region Inspector Variables

        /// <summary>
        /// Assets serialized with a field named m_StyleMask load into this field.
        /// </summary>
        [SerializeField, Bitmask(typeof(BUIStyleResource.eStyleMask))]
		[FormerlySerializedAs("m_StyleMask")]
		protected BUIStyleResource.eStyleMask m_DefaultStyleMask;

		/// <summary>
		/// Keyed by PlatformUtility.GetTargetPlatform(). A matching entry replaces
		/// m_DefaultStyleMask.
		/// </summary>
		[SerializeField]
		protected PlatformStyleMaskDictionary m_PlatformSpecificStyleMasks = new PlatformStyleMaskDictionary();
		/// <summary>
		/// Awake copies this color into all four label states; ForegroundColors can replace them
		/// later.
		/// </summary>
		[SerializeField]
		protected Color m_TextColor;

		[SerializeField]
		private BUIStyleResource m_Style;
		/// <summary>
		/// When this is false, the label is never recolored.
		/// </summary>
		[SerializeField]
		private bool m_IsTextStyled = true;
		[SerializeField]
		private BUIText m_Text;

        #endregion

		
		#region Private Variables

		/// <summary>
		/// Filled lazily by SetActiveStyleMask the first time ActiveStyleMask is read.
		/// </summary>
		private BUIStyleResource.eStyleMask m_ActiveStyleMask;
        /// <summary>
        /// Set when OnPointerUp has fired Released; OnPointerClick clears it and skips its own
        /// release.
        /// </summary>
        private bool m_DidPointerUpHandleReleasedAction;
        /// <summary>
        /// Set true by enter, select and submit, and false by exit and deselect. OnPointerDown and
        /// OnPointerUp use it to gate Pressed and Released.
        /// </summary>
        private bool m_IsPointerInside;
		private bool m_IsStyleMaskInitialized;
        private ColorBlock m_TextColors;
        private Vector2 m_PointerDownPosition;
        private Vector2 m_PointerUpPosition;

        #endregion


        #region Events

        /// <summary>
        /// Private backing events; the public accessors below forward add and remove to them.
        /// </summary>
        private event Action<IBUIButton> m_Deselected;
		private event Action<IBUIButton> m_Pressed;
		private event Action<IBUIButton> m_Released;
		private event Action<IBUIButton> m_Selected;

		public event Action<IBUIButton> Deselected
		{
			add
			{
				m_Deselected += value;
			}
			remove
			{
				m_Deselected -= value;
			}
		}

		public event Action<IBUIButton> Pressed
		{
			add
			{
				m_Pressed += value;
			}
			remove
			{
				m_Pressed -= value;
			}
		}

		public event Action<IBUIButton> Released
		{
			add
			{
				m_Released += value;
			}
			remove
			{
				m_Released -= value;
			}
		}

		public event Action<IBUIButton> Selected
		{
			add
			{
				m_Selected += value;
			}
			remove
			{
				m_Selected -= value;
			}
		}

		#endregion


		#region Properties

		/// <summary>
		/// The platform is resolved on the first read only; later reads return the cached mask.
		/// </summary>
		public BUIStyleResource.eStyleMask ActiveStyleMask
        {
			get
            {
				SetActiveStyleMask();
				return m_ActiveStyleMask;
			}
		}

		public BUIText Text
        {
			get
            {
				return m_Text;
			}
		}

		/// <summary>
		/// The setter acts only when the value changes, and it also applies normal or disabled
		/// colors.
		/// </summary>
		public bool Interactable
        {
			get
            {
				return interactable;
			}
			set
            {
				SetInteractable(value);
			}
		}

		public ColorBlock BackgroundColors
        {
			get
            {
				return colors;
			}
			set
            {
				colors = value;
			}
		}

		/// <summary>
		/// Setting this replaces all four label colors and immediately applies the normal pair.
		/// </summary>
		public ColorBlock ForegroundColors
        {
			get
            {
				return m_TextColors;
			}
			set
            {
				SetForegroundColors(value);
			}
		}

		#endregion


		#region Public Methods

		public override void OnDeselect(BaseEventData eventData)
		{
			base.OnDeselect(eventData);
			m_IsPointerInside = false;
			InvokeIfInteractable(m_Deselected);
			SetNormalColors();
		}

		/// <summary>
		/// A submit counts as a release without any pointer involved, and it leaves the pressed
		/// colors showing.
		/// </summary>
		public override void OnSubmit(BaseEventData eventData)
		{
			base.OnSubmit(eventData);
			m_IsPointerInside = true;

			if (!IsWebViewOpen())
			{
                InvokeIfInteractable(m_Released);
				SetPressedColors();
			}
		}

		/// <summary>
		/// If OnPointerUp already fired Released, this call only resets the flag for the next
		/// click.
		/// </summary>
		public override void OnPointerClick(PointerEventData eventData)
		{
			base.OnPointerClick(eventData);

            // *NOTE* OnPointerClick is not called for Android TV. We keep this method here for non-Android TV platforms.
            if (m_DidPointerUpHandleReleasedAction)
            {
                // If the pointer up event handled the released action, we don't need to do it on pointer click. Reset for the next click.
                m_DidPointerUpHandleReleasedAction = false;
            }
            else if (!IsWebViewOpen())
            {
                InvokeIfInteractable(m_Released);
                BUIEventSystem.SetSelectedGameObject(null);
            }
		}

		/// <summary>
		/// Entering marks the pointer as inside, so a press that follows will raise Pressed.
		/// </summary>
		public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
		{
			base.OnPointerEnter(eventData);
			m_IsPointerInside = true;
			SetHighlightedColors();
			InvokeIfInteractable(m_Selected);
		}

		public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
		{
			base.OnPointerExit(eventData);
			m_IsPointerInside = false;
			SetNormalColors();
			InvokeIfInteractable(m_Deselected);
			BUIEventSystem.SetSelectedGameObject(null);
		}

		public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
		{
			base.OnPointerDown(eventData);
            m_PointerDownPosition = eventData.position;

            // Pressed fires only if an enter or select came first, but the pressed colors are
            // shown either way.
            if (m_IsPointerInside)
            {
                InvokeIfInteractable(m_Pressed);
            }

            SetPressedColors();
		}

		public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
		{
			base.OnPointerUp(eventData);
            m_PointerUpPosition = eventData.position;

			// Example: with a 10 px threshold, a press at (100,100) released at (106,108) moved
			// exactly 10 px, which is not below it. In that case Released is left to
			// OnPointerClick.
			if (m_IsPointerInside && IsBelowDragThreshold(m_PointerDownPosition, m_PointerUpPosition) && !IsWebViewOpen())
            {
                // The flag is set before the event is raised, so OnPointerClick sees it even if a
                // handler changes the selection.
                m_DidPointerUpHandleReleasedAction = true;
				InvokeIfInteractable(m_Released);
				BUIEventSystem.SetSelectedGameObject(null);
			}

            // Reset pointer down and pointer up positions.
            m_PointerDownPosition = Vector2.zero;
            m_PointerUpPosition = Vector2.zero;

			// Colors return to normal after every release, whether or not Released fired.
			SetNormalColors();
		}

		public override void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
		{
			base.OnSelect(eventData);
			m_IsPointerInside = true;
			InvokeIfInteractable(m_Selected);
			SetHighlightedColors();
		}

		#endregion

		
		#region Protected Methods

		protected override void Awake()
		{
			base.Awake();
			// The label keeps the inspector's text color in every state until ForegroundColors sets state colors.
			m_TextColors = new ColorBlock { normalColor = m_TextColor, highlightedColor = m_TextColor, pressedColor = m_TextColor, disabledColor = m_TextColor };
		}

		/// <summary>
		/// Each Set*Colors helper pairs the button's own ColorBlock entry for a state with the
		/// label's entry for the same state.
		/// </summary>
		protected void SetDisabledColors()
		{
			SetBackgroundColor(colors.disabledColor);
			CrossfadeForegroundColor(m_TextColors.disabledColor);
		}

		protected void SetHighlightedColors()
		{
			SetBackgroundColor(colors.highlightedColor);
			CrossfadeForegroundColor(m_TextColors.highlightedColor);
		}

		protected void SetNormalColors()
		{
			SetBackgroundColor(colors.normalColor);
			CrossfadeForegroundColor(m_TextColors.normalColor);
		}

		protected void SetPressedColors()
		{
			SetBackgroundColor(colors.pressedColor);
			CrossfadeForegroundColor(m_TextColors.pressedColor);
		}

		#endregion


		#region Styling

		/// <summary>
		/// Like SetBackgroundColor, this does nothing while the button is not interactable.
		/// </summary>
		protected void CrossfadeForegroundColor(Color color)
		{
			if (m_Text != null && m_IsTextStyled && interactable)
			{
				m_Text.color = Color.white; // This will ensure the color shows as is. Otherwise the color is multiplied.
				// The fade ignores time scale and includes alpha.
				m_Text.CrossFadeColor(color, colors.fadeDuration, true, true);
			}
		}

		/// <summary>
		/// The base transition runs first, then the matching background and label colors are
		/// applied; any state not listed gets normal colors.
		/// </summary>
		protected override void DoStateTransition(SelectionState state, bool instant)
		{
			base.DoStateTransition(state, instant);
			switch (state)
			{
				case SelectionState.Disabled:
					SetDisabledColors();
					break;
				case SelectionState.Highlighted:
					SetHighlightedColors();
					break;
				case SelectionState.Normal:
					SetNormalColors();
					break;
				case SelectionState.Pressed:
					SetPressedColors();
					break;
				default:
					SetNormalColors();
					break;
			}
		}

		#endregion


		#region Private Methods

		/// <summary>
		/// A null delegate, meaning no subscribers, is skipped.
		/// </summary>
		private static void SafeInvoke(Action<IBUIButton> action, BUIButton button)
		{
			if (action != null)
			{
				action.Invoke(button);
			}
		}

		/// <summary>
		/// IsInteractable() also reflects parent CanvasGroups, not just the interactable flag.
		/// </summary>
		private void InvokeIfInteractable(Action<IBUIButton> action)
		{
			if (IsInteractable())
			{
				SafeInvoke(action, this);
			}
		}

        private bool IsBelowDragThreshold(Vector2 pointerDownPosition, Vector2 pointerUpPosition)
        {
            bool isBelowDragThreshold = false;
            // If the current EventSystem is not a BUIEventSystem, this returns false, so
            // OnPointerUp never fires Released.
            var eventSystem = UnityEngine.EventSystems.EventSystem.current as BUIEventSystem;
            if (eventSystem != null) 
            {
                var delta = Vector2.Distance(pointerDownPosition, pointerUpPosition);
                var dragThreshold = eventSystem.pixelDragThreshold;
                isBelowDragThreshold = delta < dragThreshold;
            }

            return isBelowDragThreshold;
        }

		private void SetBackgroundColor(Color color)
		{
			// The background is tinted only when the platform's style mask allows it; reading
			// ActiveStyleMask resolves that mask on first use.
			if (targetGraphic != null && BUIStyleResource.ShouldStyleBackground(ActiveStyleMask) && interactable)
			{
				var animDuration = colors.fadeDuration;
				targetGraphic.CrossFadeColor(color, animDuration, true, true);
			}
		}

		/// <summary>
		/// Setting the same value does nothing, so colors are not reapplied.
		/// </summary>
		private void SetInteractable(bool isInteractable)
		{
			if (interactable != isInteractable)
			{
				interactable = isInteractable;
				if (isInteractable)
				{
					SetNormalColors();
				}
				else
				{
					SetDisabledColors();
				}
			}
		}

		private void SetActiveStyleMask()
		{
			if (!m_IsStyleMaskInitialized)
			{
				// The lookup runs once per button; later calls keep the first result.
				var platform = PlatformUtility.GetTargetPlatform();
				if (m_PlatformSpecificStyleMasks.ContainsKey(platform))
				{
					m_ActiveStyleMask = m_PlatformSpecificStyleMasks[platform];
				}
				else
				{
					m_ActiveStyleMask = m_DefaultStyleMask;
				}

				m_IsStyleMaskInitialized = true;
			}
		}

        /// <summary>
        /// Within this method, the parameter colors hides Selectable.colors, so colors means the
        /// label's new block.
        /// </summary>
        private void SetForegroundColors(ColorBlock colors)
        {
            m_TextColors = colors;
            SetNormalColors();
        }

        private bool IsWebViewOpen()
        {
            bool isWebViewOpen = false;
            return isWebViewOpen;
        }
    
        #endregion
	}
}
