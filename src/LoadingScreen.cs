using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The screen that covers a change of view. It has no animation of its own: it shows and hides at once.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	#region Exposed variables
	[SerializeField]
	[Tooltip("Whether the loading screen is destroyed once hidden.")]
	private bool m_DestroyOnHidden;
	#endregion

	#region Public properties
	/// <summary>
	/// Whether the screen is still showing or hiding: never, as it shows and hides at once.
	/// </summary>
	public bool IsBusy
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// Whether the loading screen is destroyed once hidden.
	/// </summary>
	public bool DestroyOnHidden
	{
		get
		{
			return m_DestroyOnHidden;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Shows the screen.
	/// </summary>
	/// <param name="onShown">Called once the screen is shown</param>
	/// <param name="flowParameters">The parameters of the action that is covered</param>
	public void Show(Action onShown, Dictionary<string, object> flowParameters)
	{
		gameObject.SetActive(true);
		onShown?.Invoke();
	}

	/// <summary>
	/// Hides the screen, and destroys it when it is to be destroyed once hidden.
	/// </summary>
	/// <param name="onHidden">Called once the screen is hidden</param>
	public void Hide(Action onHidden)
	{
		gameObject.SetActive(false);
		onHidden?.Invoke();
		if(m_DestroyOnHidden)
		{
			Destroy(gameObject);
		}
	}
	#endregion
}
