using System;

namespace TelraTia.SaveManagerModule.FileStorage
{
	/// <summary>
	/// Thrown when a signed save file holds no signature that can be read.
	/// </summary>
	public class InvalidSignatureException : Exception
	{
		#region Constructors
		/// <summary>
		/// The exception for a file.
		/// </summary>
		/// <param name="filePath">The file's path</param>
		public InvalidSignatureException(string filePath) : base("No valid signature in " + filePath)
		{
		}
		#endregion
	}
}
