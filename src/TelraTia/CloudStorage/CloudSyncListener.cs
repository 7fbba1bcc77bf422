using UnityEngine;

namespace TelraTia.CloudStorage
{
	/// <summary>
	/// Put on the SaveManager's object once a key is kept in the cloud: it pushes the cloud keys' values to the cloud
	/// when the app goes to the background or quits.
	/// </summary>
	public class CloudSyncListener : MonoBehaviour
	{
		#region Private Methods
		private void OnApplicationPause(bool pauseStatus)
		{
			if (pauseStatus)
			{
				GetComponent<SaveManager>().PushCloudValues();
			}
		}

		private void OnApplicationQuit()
		{
			GetComponent<SaveManager>().PushCloudValues();
		}
		#endregion
	}
}
