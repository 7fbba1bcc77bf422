using System.IO;
using UnityEngine;

namespace TelraTia.SaveManagerModule.FileStorage.Android
{
	/// <summary>
	/// The app's file folders on the device: internal storage, private to the app, and external storage. Both lie
	/// under Application.persistentDataPath here.
	/// </summary>
	public static class AndroidFileStorage
	{
		#region Constants
		private const string INTERNAL_FOLDER_NAME = "files";
		private const string EXTERNAL_FOLDER_NAME = "external";
		#endregion

		#region Properties
		/// <summary>
		/// The app's folder on internal storage.
		/// </summary>
		public static string InternalFilesPath
		{
			get { return Path.Combine(Application.persistentDataPath, INTERNAL_FOLDER_NAME); }
		}

		/// <summary>
		/// The app's folder on external storage.
		/// </summary>
		public static string ExternalFilesPath
		{
			get { return Path.Combine(Application.persistentDataPath, EXTERNAL_FOLDER_NAME); }
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Whether a file exists at the path.
		/// </summary>
		/// <param name="path">The file's path</param>
		public static bool FileExists(string path)
		{
			return File.Exists(path);
		}
		#endregion
	}
}
