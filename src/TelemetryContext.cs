/// <summary>
/// A stretch of play that telemetry events belong to, such as a screen. Contexts are stacked by
/// TelraTia.Telemetry.LandanoTelemetry; each kind of context says which events it logs when it ends.
/// </summary>
public abstract class TelemetryContext
{
	#region Public properties
	/// <summary>
	/// The name of the context, a part of the full context "Outer.Inner.".
	/// </summary>
	public abstract string ContextName
	{
		get;
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Logs the events of the context; called when the context ends.
	/// </summary>
	public abstract void LogEvents();
	#endregion
}
