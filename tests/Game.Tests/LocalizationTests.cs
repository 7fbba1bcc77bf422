/*
 * Looks up texts by key through the localization manager and through a LocalizedText on a
 * TextMesh. A known key gives its text, and an unknown key comes back unchanged and is named in
 * the log.
 */
using TelraTia.AgeGates;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Texts by key from the strings file.
	/// </summary>
	public class LocalizationTests : GameTest
	{
		[Fact]
		public void AKeyGivesItsTextAndAnUnknownKeyIsReported()
		{
			// The manager is created before any lookup, since the unknown key is then read through
			// LocalizationManager.Instance.
			new GameObject("LocalizationManager").AddComponent<LocalizationManager>();

			Assert.Equal("Thank you!", AgeGateUtilities.GetLocalizedString("AGEGATE_VALID"));
			// A missing key returns the key itself rather than null, and the next assertion looks
			// for the log line that names it.
			Assert.Equal("NO_SUCH_KEY", LocalizationManager.Instance.GetLocalizedString("NO_SUCH_KEY"));
			Assert.Contains(Log, line => line.Contains("NO_SUCH_KEY"));
		}

		[Fact]
		public void ALocalizedTextShowsTheTextOfItsKey()
		{
			TextMesh textMesh = new GameObject("Loading").AddComponent<TextMesh>();
			LocalizedText localizedText = textMesh.gameObject.AddComponent<LocalizedText>();

			// SetKey fills the TextMesh on the same object at once, so the text is checked without
			// stepping a frame.
			localizedText.SetKey("STORE_BUY_BTN");

			Assert.Equal("Buy", textMesh.text);
		}
	}
}
