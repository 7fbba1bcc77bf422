namespace TelraTia.BelnoTra.Utilities
{
	/// <summary>
	/// What kind of build this is.
	/// </summary>
	public static class BuildInfo
	{
		#region Properties

		/// <summary>
		/// Whether this build carries the "Landano Games" branding: builds made with the LANDANO_GAMES symbol.
		/// </summary>
		public static bool IsLandanoGames
		{
			get
			{
#if LANDANO_GAMES
				return true;
#else
				return false;
#endif
			}
		}

		#endregion
	}
}
