/// <summary>
/// A subject that is also an observer of other subjects.
/// </summary>
public class SubjectObserver : Subject, IObserver
{
	/// <summary>
	/// Called by a subject this observer is registered to.
	/// </summary>
	/// <param name="aSubject">The subject that notifies</param>
	/// <param name="aArgs">What the subject sends</param>
	public virtual void OnNotify(ISubject aSubject, object aArgs)
	{
	}
}
