// Stand-in for the platform's cloud save service (the saved games kept in the player's cloud account). No network: a
// local folder is the cloud. A saved game is the file of its name in the folder named by the CLOUD_SAVE_PATH
// environment variable, else in a folder under the system temp folder, so it outlives the game's own data.
using System;
using System.IO;

namespace CloudSave
{
	/// <summary>
	/// The player's saved games in the cloud, by name.
	/// </summary>
	public static class CloudSaveStore
	{
		#region Public Methods
		/// <summary>
		/// The data of a saved game, or null when there is none.
		/// </summary>
		/// <param name="name">The saved game's name</param>
		public static string Read(string name)
		{
			string path = GetPath(name);
			return File.Exists(path) ? File.ReadAllText(path) : null;
		}

		/// <summary>
		/// Writes a saved game, replacing the one of that name.
		/// </summary>
		/// <param name="name">The saved game's name</param>
		/// <param name="data">Its data</param>
		public static void Write(string name, string data)
		{
			File.WriteAllText(GetPath(name), data);
		}

		/// <summary>
		/// Deletes a saved game.
		/// </summary>
		/// <param name="name">The saved game's name</param>
		public static void Delete(string name)
		{
			File.Delete(GetPath(name));
		}
		#endregion

		#region Private Methods
		private static string GetPath(string name)
		{
			string folder = Environment.GetEnvironmentVariable("CLOUD_SAVE_PATH");
			if (string.IsNullOrEmpty(folder))
			{
				folder = Path.Combine(Path.GetTempPath(), "cloud-save-standin");
			}
			Directory.CreateDirectory(folder);
			return Path.Combine(folder, name);
		}
		#endregion
	}
}
