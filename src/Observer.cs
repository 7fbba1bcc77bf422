using UnityEngine;

/// <summary>
/// A component that observes subjects: on Start it registers to the subjects it lists, then receives their
/// notifications.
/// </summary>
public class Observer : MonoBehaviour, IObserver
{
	#region Public Methods
	/// <summary>
	/// Called by a subject this observer is registered to.
	/// </summary>
	/// <param name="aSubject">The subject that notifies</param>
	/// <param name="aArgs">What the subject sends</param>
	public virtual void OnNotify(ISubject aSubject, object aArgs)
	{
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Registers to the subjects, once their references are set.
	/// </summary>
	protected virtual void Start()
	{
		RegisterSubjectsList();
	}

	/// <summary>
	/// Registers this observer to the subjects it watches. Subclasses add their own.
	/// </summary>
	protected virtual void RegisterSubjectsList()
	{
	}

	/// <summary>
	/// Called when the component is destroyed. Subclasses unregister from their subjects.
	/// </summary>
	protected virtual void OnDestroy()
	{
	}
	#endregion
}
