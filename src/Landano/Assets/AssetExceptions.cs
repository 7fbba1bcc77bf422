using System;
using UnityEngine;

namespace Landano.Assets
{
	/// <summary>
	/// Where the asset stores report what went wrong.
	/// </summary>
	public static class AssetExceptions
	{
		#region Public Methods
		/// <summary>
		/// Reports the error to the log.
		/// </summary>
		public static void Handle(Exception exception)
		{
			Debug.LogException(exception);
		}
		#endregion
	}
}
