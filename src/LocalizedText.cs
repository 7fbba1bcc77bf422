using UnityEngine;

/// <summary>
/// Shows the localized text of its key on the TextMesh of its object.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class LocalizedText : MonoBehaviour
{
	#region Vars
	[SerializeField]
	private string m_Key = string.Empty;
	#endregion

	#region Public Methods
	/// <summary>
	/// Shows the text of another key.
	/// </summary>
	public void SetKey(string key)
	{
		m_Key = key;
		RefreshText();
	}

	/// <summary>
	/// Shows the text of the key again (after a language change, or once the strings are there).
	/// </summary>
	public void RefreshText()
	{
		GetComponent<TextMesh>().text = LocalizationManager.Instance.GetLocalizedString(m_Key);
	}
	#endregion
}
