namespace TelraTia.DataServerClientModule
{
	/// <summary>
	/// The data server's country codes.
	/// </summary>
	public static class DataServerClientLocale
	{
		#region Public Methods
		/// <summary>
		/// Whether a code names no country: empty, or not two letters.
		/// </summary>
		public static bool IsUnknownCountryCode(string countryCode)
		{
			return string.IsNullOrEmpty(countryCode) || countryCode.Length != 2 ||
				!char.IsLetter(countryCode[0]) || !char.IsLetter(countryCode[1]);
		}
		#endregion
	}
}
