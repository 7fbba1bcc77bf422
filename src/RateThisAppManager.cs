using TelraTia.BelnoTra.Views.Dialogs;
using UnityEngine;

/// <summary>
/// Asks the player to rate the game in the store: once, on the third return from a run. Rating opens the game's page
/// in the store app.
/// </summary>
public class RateThisAppManager : SingletonComponent<RateThisAppManager>
{
	#region Constants
	private const int RUNS_BEFORE_POPUP = 3;
	private const string RUNS_SAVE_KEY = "RateThisAppRuns";
	private const string ASKED_SAVE_KEY = "RateThisAppAsked";
	private const string MESSAGE_LOCALIZED_KEY = "RATE_THIS_APP_MSG";
	private const string STORE_PAGE_URL_FORMAT = "market://details?id={0}";
	#endregion

	#region Public Methods
	/// <summary>
	/// A run is over: counts it, and asks for a rating when its turn has come.
	/// </summary>
	/// <returns>Whether the rating popup is shown</returns>
	public bool TriggerPopup()
	{
		if (SaveManager.Instance.Load(ASKED_SAVE_KEY, false))
		{
			return false;
		}

		int runs = SaveManager.Instance.Load(RUNS_SAVE_KEY, 0) + 1;
		SaveManager.Instance.Save(RUNS_SAVE_KEY, runs);
		if (runs < RUNS_BEFORE_POPUP)
		{
			return false;
		}

		SaveManager.Instance.Save(ASKED_SAVE_KEY, true);
		DialogBuilder dialog = new DialogBuilder();
		dialog.IsLocalized = true;
		dialog.MessageText = MESSAGE_LOCALIZED_KEY;
		dialog.Confirmed += OnRateConfirmed;
		dialog.ShowDialog();
		return true;
	}
	#endregion

	#region Private Methods
	private void OnRateConfirmed()
	{
		Application.OpenURL(string.Format(STORE_PAGE_URL_FORMAT, Application.identifier));
	}
	#endregion
}
