/*
 * Asset-menu initializer that spawns the debugger prefab from Resources and reports failure at
 * once if the prefab is missing. Otherwise it reports success only when the debugger closes.
 */
using UnityEngine;
using TelraTia.Initialization;


[CreateAssetMenu(fileName = "AdsDebuggerInitializer", menuName = "ScriptableObjects/AdvertisementHelper/Debug Initializer")]
public class AdsDebuggerInitializer : DebugInitializer
{
	public override void AttemptInitialization()
    {
		GameObject   adsDebugUiPrefab = Resources.Load<GameObject>("Prefabs/AdsDebugUI");

		if (adsDebugUiPrefab != null)
        {
            Instantiate (adsDebugUiPrefab);
			// Instance is found by scene search right after instantiation, so the prefab must
			// contain the manager.
			AdsDebugManager.Instance.OnClosed += CloseDebugger;
			return;
		}
        OnFailure();
    }

	private void CloseDebugger()
	{
		// Unsubscribes first so one close reports success once.
		AdsDebugManager.Instance.OnClosed -= CloseDebugger;
		OnSuccess();
	}
}
