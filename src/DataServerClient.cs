using System;
using System.Collections;
using TelraTia.DataServerClientModule;
using TelraTia.JsonUtilities;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// The client of the game's data server. Started for an app (<see cref="Initialize"/>), it asks the server at the host
/// given for the app's configurations in a language ("v1/configs/&lt;app&gt;"); the server's answer, a JSON object, tells
/// the device's country under "CountryCode". Until that answer, or without one, the country is unknown (null).
/// </summary>
public class DataServerClient : SingletonComponent<DataServerClient>
{
	#region Types
	/// <summary>
	/// How the server's answers are taken.
	/// </summary>
	public enum eDataServerCallbackMode
	{
		/// <summary>
		/// One answer for each start of the client.
		/// </summary>
		Single
	}
	#endregion

	#region Constants
	private const string CONFIGS_PATH = "v1/configs/";
	private const string LANGUAGE_PARAMETER = "?language=";
	private const string COUNTRY_CODE_KEY = "CountryCode";
	#endregion

	#region Vars
	private string m_ClientCountryCode;
	private Coroutine m_Request;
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

	#region Public Methods
	/// <summary>
	/// Starts the client for an app: its configurations are asked of the server, in place of any request under way.
	/// </summary>
	/// <param name="appId">The app's name on the data server</param>
	/// <param name="languageCode">The language of the configurations, such as "EN"</param>
	/// <param name="hostUrl">The server's address, ending with '/'</param>
	/// <param name="callbackMode">How the answers are taken (Single: one a start)</param>
	public void Initialize(string appId, string languageCode, string hostUrl, eDataServerCallbackMode callbackMode)
	{
		if(m_Request != null)
		{
			StopCoroutine(m_Request);
		}
		m_Request = StartCoroutine(RequestConfigurations(hostUrl + CONFIGS_PATH + Uri.EscapeDataString(appId) + LANGUAGE_PARAMETER + Uri.EscapeDataString(languageCode)));
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Asks for the app's configurations, and keeps the country the answer tells.
	/// </summary>
	private IEnumerator RequestConfigurations(string url)
	{
		UnityWebRequest request = UnityWebRequest.Get(url);
		yield return request.SendWebRequest();
		m_Request = null;

		Hashtable answer = request.isNetworkError ? null : request.downloadHandler.text.hashtableFromJson();
		if(answer == null)
		{
			Debug.LogWarning("DataServerClient: no configurations from " + url + ": " + request.error);
			yield break;
		}
		string countryCode = answer.GetValue<string>(COUNTRY_CODE_KEY, null);
		if(!DataServerClientLocale.IsUnknownCountryCode(countryCode))
		{
			m_ClientCountryCode = countryCode;
		}
	}
	#endregion
}
