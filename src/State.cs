using System;
using UnityEngine;

/// <summary>
/// A state of a Context's state machine. The context begins it, updates it every frame while it is the current state,
/// and moves on to the state named by GetNextStateId once it is done.
/// </summary>
public class State : MonoBehaviour
{
	#region Vars
	/// <summary>
	/// Called with this state when it begins.
	/// </summary>
	public Action<State> m_OnStateBegin;

	/// <summary>
	/// The context this state runs in.
	/// </summary>
	protected Context m_CurrentContext;

	/// <summary>
	/// Set when the state has finished; cleared when it begins.
	/// </summary>
	protected bool m_IsDone;
	#endregion

	#region Public properties
	/// <summary>
	/// The id the context finds this state by.
	/// </summary>
	public string StateId { get; set; }

	/// <summary>
	/// True once the state has finished; the context then moves on.
	/// </summary>
	public bool IsDone
	{
		get { return m_IsDone; }
		set { m_IsDone = value; }
	}

	/// <summary>
	/// Called by the context once this state is done, after it has moved on.
	/// </summary>
	public Action OnStateDone { get; set; }
	#endregion

	#region Public Methods
	/// <summary>
	/// Assigns the context this state runs in.
	/// </summary>
	/// <param name="context">The context</param>
	public virtual void AssignContext(Context context)
	{
		m_CurrentContext = context;
	}

	/// <summary>
	/// The state has begun: it is not done, and the begin callback is called.
	/// </summary>
	public virtual void OnBegin()
	{
		m_IsDone = false;

		if(m_OnStateBegin != null)
		{
			m_OnStateBegin(this);
		}
	}

	/// <summary>
	/// The state has ended.
	/// </summary>
	public virtual void OnEnd()
	{
	}

	/// <summary>
	/// Called by the context every frame while this is the current state.
	/// </summary>
	public virtual void UpdateState()
	{
	}

	/// <summary>
	/// The id of the state that follows this one once it is done; null for none.
	/// </summary>
	public virtual string GetNextStateId()
	{
		return null;
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Unity start.
	/// </summary>
	protected virtual void Start()
	{
	}

	/// <summary>
	/// Unity destroy.
	/// </summary>
	protected virtual void OnDestroy()
	{
	}
	#endregion
}
