/// <summary>
/// The client of the game's data server, which tells the device's country. Its connection is not written yet: the
/// country stays unknown (null).
/// </summary>
public class DataServerClient : SingletonComponent<DataServerClient>
{
	#region Vars
	private string m_ClientCountryCode;
	#endregion

	#region Public properties
	/// <summary>
	/// The device's country as the data server gave it (two letters), or null while unknown.
	/// </summary>
	public string ClientCountryCode
	{
		get
		{
			return m_ClientCountryCode;
		}
	}
	#endregion
}
