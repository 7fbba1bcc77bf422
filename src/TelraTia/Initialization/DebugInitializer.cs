namespace TelraTia.Initialization
{
	/// <summary>
	/// A debug step of the start, such as a debugger that must be closed before the game goes on.
	/// </summary>
	public abstract class DebugInitializer : Initializer
	{
		/// <summary>
		/// Starts the step; it reports with OnSuccess or OnFailure.
		/// </summary>
		public abstract void AttemptInitialization();

		/// <summary>
		/// Starts the step.
		/// </summary>
		public override void Run()
		{
			AttemptInitialization();
		}
	}
}
