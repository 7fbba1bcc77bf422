// Stand-in for the Swrve SDK's remote resources: the remote configuration files that the game's dynamic configurations
// read by key. No network: a resource is the local file Resources/Swrve/<key>.json beside the program, or nothing, so
// the game's built-in values apply.
using System;
using System.IO;

namespace SwrveUnity
{
	/// <summary>
	/// Answers requests for remote resources from local files.
	/// </summary>
	public static class SwrveResources
	{
		#region Public Methods
		/// <summary>
		/// Requests the resource of a key. The answer comes at once: the file's text, or null when there is none.
		/// </summary>
		/// <param name="key">The key of the resource</param>
		/// <param name="onResponse">Receives the resource's text, or null</param>
		public static void RequestResource(string key, Action<string> onResponse)
		{
			string path = Path.Combine(AppContext.BaseDirectory, "Resources", "Swrve", key + ".json");
			onResponse(File.Exists(path) ? File.ReadAllText(path) : null);
		}
		#endregion
	}
}
