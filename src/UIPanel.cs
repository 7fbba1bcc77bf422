using System;
using UnityEngine;

/// <summary>
/// A UI panel that slides between its shown place (where it stands when first shown or hidden) and a hidden place
/// m_HiddenPositionDiff away from it, in local space, over m_AnimationDuration seconds.
/// </summary>
public class UIPanel : MonoBehaviour
{
	#region Public fields
	/// <summary>
	/// Offset from the shown local position to the hidden one.
	/// </summary>
	public Vector3 m_HiddenPositionDiff;

	/// <summary>
	/// Seconds a slide takes; 0 moves the panel at once.
	/// </summary>
	public float m_AnimationDuration = 0.25f;
	#endregion

	#region Vars
	private Vector3 m_ShownPosition;
	private bool m_IsShownPositionKnown;
	private bool m_IsHidden;
	private bool m_IsSliding;
	private bool m_NotifyOnComplete;
	private Vector3 m_SlideStart;
	private float m_SlideTime;
	private Action<bool> m_PanelAnimationComplete;
	#endregion

	#region Public properties
	/// <summary>
	/// Called with whether the panel is now hidden, when a show or hide that asked to notify ends.
	/// </summary>
	public Action<bool> PanelAnimationComplete
	{
		get
		{
			return m_PanelAnimationComplete;
		}
		set
		{
			m_PanelAnimationComplete = value;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Brings the panel to its shown place.
	/// </summary>
	/// <param name="animate">Slide over m_AnimationDuration rather than move at once</param>
	/// <param name="notify">Call PanelAnimationComplete when the panel is there</param>
	/// <param name="force">Start from the hidden place even when the panel is already shown or on its way</param>
	public void Show(bool animate, bool notify, bool force)
	{
		MoveTo(false, animate, notify, force);
	}

	/// <summary>
	/// Takes the panel to its hidden place.
	/// </summary>
	/// <param name="animate">Slide over m_AnimationDuration rather than move at once</param>
	/// <param name="notify">Call PanelAnimationComplete when the panel is there</param>
	/// <param name="force">Start from the shown place even when the panel is already hidden or on its way</param>
	public void Hide(bool animate, bool notify, bool force)
	{
		MoveTo(true, animate, notify, force);
	}

	/// <summary>
	/// Puts the panel in its hidden place at once.
	/// </summary>
	/// <param name="notify">Call PanelAnimationComplete</param>
	public void HideImmediate(bool notify)
	{
		MoveTo(true, false, notify, false);
	}
	#endregion

	#region Unity Methods
	private void Update()
	{
		if(!m_IsSliding)
		{
			return;
		}
		m_SlideTime += Time.deltaTime;
		float ratio = Mathf.Clamp01(m_SlideTime / m_AnimationDuration);
		transform.localPosition = Vector3.Lerp(m_SlideStart, PlaceOf(m_IsHidden), ratio);
		if(ratio >= 1f)
		{
			Complete();
		}
	}
	#endregion

	#region Private Methods
	private void MoveTo(bool hidden, bool animate, bool notify, bool force)
	{
		if(!m_IsShownPositionKnown)
		{
			m_ShownPosition = transform.localPosition;
			m_IsShownPositionKnown = true;
		}
		m_IsHidden = hidden;
		m_NotifyOnComplete = notify;
		m_SlideStart = force ? PlaceOf(!hidden) : transform.localPosition;
		m_SlideTime = 0f;
		if(animate && m_AnimationDuration > 0f)
		{
			transform.localPosition = m_SlideStart;
			m_IsSliding = true;
		}
		else
		{
			transform.localPosition = PlaceOf(hidden);
			Complete();
		}
	}

	private Vector3 PlaceOf(bool hidden)
	{
		return hidden ? m_ShownPosition + m_HiddenPositionDiff : m_ShownPosition;
	}

	private void Complete()
	{
		m_IsSliding = false;
		if(m_NotifyOnComplete && m_PanelAnimationComplete != null)
		{
			m_PanelAnimationComplete(m_IsHidden);
		}
	}
	#endregion
}
