using System.Collections.Generic;

/// <summary>
/// A part of a view's scene that follows the view's life: the <see cref="View"/> it sits under relays its load, focus
/// and close to it. It is also an observer, so it can watch the subjects of its scene.
/// </summary>
public class ViewComponent : Observer
{
	#region Public Methods
	/// <summary>
	/// The view's scene is loaded, before the view opens.
	/// </summary>
	/// <param name="parameters">The view's parameters</param>
	public virtual void OnViewLoaded(Dictionary<string, object> parameters)
	{
	}

	/// <summary>
	/// The view starts gaining the focus back, once the views above it are gone.
	/// </summary>
	/// <param name="parameters">The view's parameters</param>
	public virtual void GainFocus(Dictionary<string, object> parameters)
	{
	}

	/// <summary>
	/// The view has the focus again.
	/// </summary>
	public virtual void OnFocusGain()
	{
	}

	/// <summary>
	/// The view is closed.
	/// </summary>
	public virtual void OnViewClosed()
	{
	}
	#endregion
}
