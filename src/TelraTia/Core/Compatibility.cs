namespace TelraTia.Core
{
	/// <summary>
	/// Engine values under one name, whatever the engine version calls them.
	/// </summary>
	public static class Compatibility
	{
		/// <summary>
		/// The application's values.
		/// </summary>
		public static class Application
		{
			/// <summary>
			/// The application's bundle identifier.
			/// </summary>
			public static string identifier
			{
				get
				{
					return UnityEngine.Application.identifier;
				}
			}
		}
	}
}
