using System;
using UnityEngine;

/// <summary>
/// Gives code that is not a component a call every frame: the first subscriber creates a runner object, kept across
/// scene loads, whose Update raises <see cref="UpdateCallback"/>.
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
	private static Action s_UpdateCallback;
	#endregion

	#region Events
	/// <summary>
	/// Raised once a frame, from the runner's Update. Subscribing creates the runner when there is none.
	/// </summary>
	public static event Action UpdateCallback
	{
		add
		{
			CreateRunner();
			s_UpdateCallback += value;
		}
		remove
		{
			s_UpdateCallback -= value;
		}
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Creates the runner object when there is none.
	/// </summary>
	private static void CreateRunner()
	{
		if(s_Runner == null)
		{
			GameObject runnerObject = new GameObject(typeof(UpdateRunner).Name);
			DontDestroyOnLoad(runnerObject);
			s_Runner = runnerObject.AddComponent<UpdateRunner>();
		}
	}

	/// <summary>
	/// Raises <see cref="UpdateCallback"/>. A subscriber may unsubscribe while it is called.
	/// </summary>
	private void Update()
	{
		if(s_UpdateCallback != null)
		{
			s_UpdateCallback();
		}
	}
	#endregion
}
