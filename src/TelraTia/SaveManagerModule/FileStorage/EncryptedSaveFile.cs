using System.Collections;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;
using TelraTia.Extensions;
using TelraTia.SaveManagerModule.FileStorage.Android;

namespace TelraTia.SaveManagerModule.FileStorage
{
	/// <summary>
	/// The older save file format: the values as JSON, encrypted with the device's key as EncryptedPlayerPrefs does.
	/// It is only read, to move its values to a signed file, and then deleted.
	/// </summary>
	public class EncryptedSaveFile
	{
		#region Constants
		private const string FILE_EXTENSION = ".bsesf";
		#endregion

		#region Private Variables
		private readonly string m_FilePath;
		#endregion

		#region Constructors
		/// <summary>
		/// The file of the name in the folder of the name, on internal storage, else on external storage where it is.
		/// </summary>
		/// <param name="directoryName">The folder's name</param>
		/// <param name="fileName">The file's name, without extension</param>
		public EncryptedSaveFile(string directoryName, string fileName)
		{
			m_FilePath = PathHelper.Combine(AndroidFileStorage.InternalFilesPath, directoryName, fileName + FILE_EXTENSION);
			string externalFilePath = PathHelper.Combine(AndroidFileStorage.ExternalFilesPath, directoryName, fileName + FILE_EXTENSION);
			if (AndroidFileStorage.FileExists(m_FilePath) == false && AndroidFileStorage.FileExists(externalFilePath))
			{
				m_FilePath = externalFilePath;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// A copy of the file's values, or null when the file can't be read.
		/// </summary>
		public Hashtable CopyData()
		{
			try
			{
				return SignedSaveFile.ReadValues(EncryptedPlayerPrefs.Decrypt(File.ReadAllText(m_FilePath)));
			}
			catch (System.Exception e) when (e is IOException || e is CryptographicException || e is System.FormatException || e is JsonException)
			{
				return null;
			}
		}

		/// <summary>
		/// Deletes the file.
		/// </summary>
		public void Delete()
		{
			File.Delete(m_FilePath);
		}
		#endregion
	}
}
