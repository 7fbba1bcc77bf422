/// <summary>
/// Receives the notifications of the subjects it is registered to.
/// </summary>
public interface IObserver
{
	/// <summary>
	/// Called by a subject this observer is registered to.
	/// </summary>
	/// <param name="aSubject">The subject that notifies</param>
	/// <param name="aArgs">What the subject sends</param>
	void OnNotify(ISubject aSubject, object aArgs);
}
