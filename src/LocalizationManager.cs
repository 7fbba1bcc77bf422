using System.Collections;
using TelraTia.JsonUtilities;
using UnityEngine;

/// <summary>
/// Gives the text shown to the player for a key, from the strings file of the Resources folders (a JSON object of
/// key: text). A key it lacks is reported, and the key itself is shown.
/// </summary>
public class LocalizationManager : SingletonComponent<LocalizationManager>
{
	#region Constants
	/// <summary>
	/// The strings file, under Resources.
	/// </summary>
	private const string STRINGS_RESOURCE_PATH = "Localization/Strings";
	#endregion

	#region Vars
	/// <summary>
	/// The texts by key.
	/// </summary>
	private Hashtable m_Strings = new Hashtable();
	#endregion

	#region Public Methods
	/// <summary>
	/// The text of the key; for a key the strings lack, a warning and the key.
	/// </summary>
	public string GetLocalizedString(string key)
	{
		string text = key != null ? m_Strings[key] as string : null;
		if (text == null)
		{
			Debug.LogWarningFormat("No localized text for the key {0}.", key);
			return key;
		}
		return text;
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Reads the strings file.
	/// </summary>
	protected override void Initialize()
	{
		base.Initialize();
		TextAsset strings = Resources.Load<TextAsset>(STRINGS_RESOURCE_PATH);
		if (strings == null)
		{
			Debug.LogErrorFormat("The strings file {0} is missing.", STRINGS_RESOURCE_PATH);
			return;
		}
		m_Strings = strings.text.hashtableFromJson() ?? new Hashtable();
	}
	#endregion
}
