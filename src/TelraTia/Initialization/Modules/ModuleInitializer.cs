namespace TelraTia.Initialization.Modules
{
	/// <summary>
	/// A step of the start that starts a module, unless it is already started.
	/// </summary>
	/// <typeparam name="TSettings">The module's settings</typeparam>
	public abstract class ModuleInitializer<TSettings> : Initializer where TSettings : ModuleSettings
	{
		#region Public Methods
		/// <summary>
		/// Reports success at once when the module is already started, else starts it.
		/// </summary>
		public override void Run()
		{
			if(IsModuleInitialized())
			{
				OnSuccess();
			}
			else
			{
				InitializeModule();
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Starts the module; it reports with OnSuccess or OnFailure.
		/// </summary>
		protected abstract void InitializeModule();

		/// <summary>
		/// Whether the module is started.
		/// </summary>
		protected abstract bool IsModuleInitialized();
		#endregion
	}
}
