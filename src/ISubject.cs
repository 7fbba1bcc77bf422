/// <summary>
/// Something observers can register to, and that notifies them.
/// </summary>
public interface ISubject
{
	/// <summary>
	/// Adds an observer that is notified by <see cref="NotifyObservers"/>.
	/// </summary>
	/// <param name="observer">The observer</param>
	void RegisterObserver(IObserver observer);

	/// <summary>
	/// Removes an observer.
	/// </summary>
	/// <param name="observer">The observer</param>
	void UnregisterObserver(IObserver observer);

	/// <summary>
	/// Calls OnNotify on every registered observer.
	/// </summary>
	/// <param name="args">What is sent to the observers</param>
	void NotifyObservers(object args);
}
