/*
 * Looks up the localized text for a key, returning an empty string when the key is empty or no
 * LocalizationManager instance exists.
 */
namespace TelraTia.AgeGates
{
	public static class AgeGateUtilities
	{
		public static string GetLocalizedString(string key)
		{
			string result = string.Empty;
			if (!LocalizationManager.IsInstanceNull && !string.IsNullOrEmpty(key))
			{
				result = LocalizationManager.Instance.GetLocalizedString(key);
			}
			return result;
		}
	}
}
