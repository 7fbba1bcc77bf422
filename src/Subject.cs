using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A component that observers can register to.
/// </summary>
public class Subject : MonoBehaviour, ISubject
{
	#region Vars
	/// <summary>
	/// The registered observers, in the order they registered.
	/// </summary>
	private readonly List<IObserver> m_Observers = new List<IObserver>();
	#endregion

	#region Public Methods
	/// <summary>
	/// Adds an observer. An observer already registered is not added twice.
	/// </summary>
	/// <param name="observer">The observer</param>
	public void RegisterObserver(IObserver observer)
	{
		if(!m_Observers.Contains(observer))
		{
			m_Observers.Add(observer);
		}
	}

	/// <summary>
	/// Removes an observer.
	/// </summary>
	/// <param name="observer">The observer</param>
	public void UnregisterObserver(IObserver observer)
	{
		m_Observers.Remove(observer);
	}

	/// <summary>
	/// Calls OnNotify on every registered observer. An observer may unregister while it is notified.
	/// </summary>
	/// <param name="args">What is sent to the observers</param>
	public void NotifyObservers(object args)
	{
		foreach(IObserver observer in m_Observers.ToArray())
		{
			observer.OnNotify(this, args);
		}
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Forgets every observer.
	/// </summary>
	protected virtual void OnDestroy()
	{
		m_Observers.Clear();
	}
	#endregion
}
