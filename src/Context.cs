using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs a state machine over its states: one current state, updated every frame, ended for the next one it names
/// once it is done.
/// </summary>
public class Context : MonoBehaviour
{
	#region Vars
	/// <summary>
	/// The states of this context.
	/// </summary>
	[SerializeField]
	protected List<State> m_States = new List<State>();

	/// <summary>
	/// The state running now, null for none.
	/// </summary>
	protected State m_CurrentState;
	#endregion

	#region Public properties
	/// <summary>
	/// The state running now, null for none.
	/// </summary>
	public State CurrentState
	{
		get { return m_CurrentState; }
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// The state of the given id, or null when there is none.
	/// </summary>
	/// <param name="stateId">The state id</param>
	public State GetState(string stateId)
	{
		for(int i = 0; i < m_States.Count; ++i)
		{
			if(m_States[i].StateId == stateId)
			{
				return m_States[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Ends the current state and begins the one of the given id; with no state of that id, none runs.
	/// </summary>
	/// <param name="stateId">The state id</param>
	public virtual void SetCurrentState(string stateId)
	{
		if(m_CurrentState != null)
		{
			m_CurrentState.OnEnd();
		}

		m_CurrentState = GetState(stateId);

		if(m_CurrentState != null)
		{
			m_CurrentState.OnBegin();
		}
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Unity awake: assigns this context to its states.
	/// </summary>
	protected virtual void Awake()
	{
		for(int i = 0; i < m_States.Count; ++i)
		{
			m_States[i].AssignContext(this);
		}
	}

	/// <summary>
	/// Unity update: updates the current state, and once it is done moves on to the state it names, then tells those
	/// waiting for it to be done.
	/// </summary>
	protected virtual void Update()
	{
		if(m_CurrentState == null)
		{
			return;
		}

		m_CurrentState.UpdateState();

		if(m_CurrentState != null && m_CurrentState.IsDone)
		{
			State doneState = m_CurrentState;
			SetCurrentState(doneState.GetNextStateId());

			if(doneState.OnStateDone != null)
			{
				doneState.OnStateDone();
			}
		}
	}
	#endregion
}
