using System;
using UnityEngine;

/// <summary>
/// Gives code that is not a component a call every frame: the first subscriber creates a runner object, kept across
/// scene loads, whose Update raises <see cref="UpdateCallback"/>. The subscribers are held by the runner object.
/// </summary>
public class UpdateRunner : MonoBehaviour
{
	#region Vars
	/// <summary>
	/// The runner object's component, null until the first subscription or once destroyed.
	/// </summary>
	private static UpdateRunner s_Runner;

	/// <summary>
	/// The subscribers.
	/// </summary>
	private Action m_UpdateCallback;
	#endregion

	#region Events
	/// <summary>
	/// Raised once a frame, from the runner's Update. Subscribing creates the runner when there is none.
	/// </summary>
	public static event Action UpdateCallback
	{
		add
		{
			if(s_Runner == null)
			{
				GameObject runnerObject = new GameObject(typeof(UpdateRunner).Name);
				DontDestroyOnLoad(runnerObject);
				s_Runner = runnerObject.AddComponent<UpdateRunner>();
			}
			s_Runner.m_UpdateCallback += value;
		}
		remove
		{
			if(s_Runner != null)
			{
				s_Runner.m_UpdateCallback -= value;
			}
		}
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Raises <see cref="UpdateCallback"/>. A subscriber may subscribe or unsubscribe while it is called; that takes
	/// effect from the next frame.
	/// </summary>
	private void Update()
	{
		if(m_UpdateCallback != null)
		{
			m_UpdateCallback();
		}
	}
	#endregion
}
