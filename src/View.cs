using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen of the flow, held by the scene of the same name. The flow manager opens, closes, focuses and unfocuses
/// it; each of these runs a sequence that a subclass may lengthen, and its end is reported to the flow manager once.
/// Its load, focus and close are relayed to the <see cref="ViewComponent"/>s under it.
/// </summary>
public class View : MonoBehaviour
{
	#region Exposed variables
	[SerializeField]
	[Tooltip("Whether the actions queued while the flow was busy run once this view is displayed.")]
	private bool m_HandlesQueuedActions = true;
	#endregion

	#region Vars
	/// <summary>
	/// The parameters of the last request, handed back to the flow manager when a closing or focus loss ends.
	/// </summary>
	private Dictionary<string, object> m_Parameters;
	#endregion

	#region Public properties
	/// <summary>
	/// The key of the view in the flow.
	/// </summary>
	public string Key { get; set; }

	/// <summary>
	/// Whether the view is still preparing itself, which the flow manager waits for: a view is ready once loaded.
	/// </summary>
	public bool IsLoading
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Whether the actions queued while the flow was busy run once this view is displayed.
	/// </summary>
	public bool HandlesQueuedActions
	{
		get
		{
			return m_HandlesQueuedActions;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Asked before an action leaves this view; returning false cancels the action.
	/// </summary>
	/// <param name="actionKey">The action</param>
	/// <param name="parameters">The action's parameters</param>
	/// <returns>Whether the action may go on</returns>
	public virtual bool OnTriggerAction(string actionKey, Dictionary<string, object> parameters)
	{
		return true;
	}

	/// <summary>
	/// Called once the view's scene is loaded, before it opens.
	/// </summary>
	/// <param name="parameters">The view's parameters</param>
	public virtual void OnViewLoaded(Dictionary<string, object> parameters)
	{
		foreach(ViewComponent component in GetComponentsInChildren<ViewComponent>(true))
		{
			component.OnViewLoaded(parameters);
		}
	}

	/// <summary>
	/// Opens the view.
	/// </summary>
	/// <param name="parameters">The view's parameters</param>
	public virtual void OpenView(Dictionary<string, object> parameters)
	{
		m_Parameters = parameters;
		StartOpeningSequence();
	}

	/// <summary>
	/// Closes the view.
	/// </summary>
	/// <param name="parameters">The action's parameters</param>
	public void CloseView(Dictionary<string, object> parameters)
	{
		m_Parameters = parameters;
		StartClosingSequence();
	}

	/// <summary>
	/// Gives the focus back to the view, once the views above it are gone.
	/// </summary>
	/// <param name="parameters">The view's parameters</param>
	public void GainFocus(Dictionary<string, object> parameters)
	{
		m_Parameters = parameters;
		foreach(ViewComponent component in GetComponentsInChildren<ViewComponent>(true))
		{
			component.GainFocus(parameters);
		}
		StartFocusGainingSequence();
	}

	/// <summary>
	/// Takes the focus from the view, as another view opens over it.
	/// </summary>
	/// <param name="parameters">The action's parameters</param>
	public void LoseFocus(Dictionary<string, object> parameters)
	{
		m_Parameters = parameters;
		StartFocusLosingSequence();
	}

	/// <summary>
	/// Handles an action whose destination is this view, already on top.
	/// </summary>
	/// <param name="actionKey">The action</param>
	/// <param name="parameters">The action's parameters</param>
	public virtual void HandleAction(string actionKey, Dictionary<string, object> parameters)
	{
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Starts opening; the base ends it at once.
	/// </summary>
	protected virtual void StartOpeningSequence()
	{
		OnViewOpened();
	}

	/// <summary>
	/// Starts closing; the base ends it at once.
	/// </summary>
	protected virtual void StartClosingSequence()
	{
		OnViewClosed();
	}

	/// <summary>
	/// Starts gaining the focus; the base ends it at once.
	/// </summary>
	protected virtual void StartFocusGainingSequence()
	{
		OnFocusGain();
	}

	/// <summary>
	/// Starts losing the focus; the base ends it at once.
	/// </summary>
	protected virtual void StartFocusLosingSequence()
	{
		OnFocusLost();
	}

	/// <summary>
	/// The view is open: the flow manager is told.
	/// </summary>
	protected virtual void OnViewOpened()
	{
		SingletonComponent<FlowManager>.Instance.OnViewOpenedOrFocusGained();
	}

	/// <summary>
	/// The view is closed: the flow manager is told.
	/// </summary>
	protected virtual void OnViewClosed()
	{
		foreach(ViewComponent component in GetComponentsInChildren<ViewComponent>(true))
		{
			component.OnViewClosed();
		}
		SingletonComponent<FlowManager>.Instance.OnViewClosedOrFocusLost(m_Parameters);
	}

	/// <summary>
	/// The view has the focus again: the flow manager is told.
	/// </summary>
	protected virtual void OnFocusGain()
	{
		foreach(ViewComponent component in GetComponentsInChildren<ViewComponent>(true))
		{
			component.OnFocusGain();
		}
		SingletonComponent<FlowManager>.Instance.OnViewOpenedOrFocusGained();
	}

	/// <summary>
	/// The view has lost the focus: the flow manager is told.
	/// </summary>
	protected virtual void OnFocusLost()
	{
		SingletonComponent<FlowManager>.Instance.OnViewClosedOrFocusLost(m_Parameters);
	}
	#endregion
}
