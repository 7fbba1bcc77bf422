using TelraTia.Initialization.Modules;
using UnityEngine;

/// <summary>
/// The settings of the data server client, from <see cref="TelraTia.Initialization.FrameworkSettings"/>.
/// </summary>
public class DataServerClientSettings : ModuleSettings
{
	#region Exposed variables
	[SerializeField]
	[Tooltip("The name of the game's own app on the data server.")]
	private string m_ActiveAppName = string.Empty;
	#endregion

	#region Public properties
	/// <summary>
	/// The name of the game's own app on the data server.
	/// </summary>
	public string ActiveAppName
	{
		get
		{
			return m_ActiveAppName;
		}
	}
	#endregion
}
