// Part of the stand-in for the Unity engine: device information (stable, made-up values).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	/// <summary>Device information. The unique identifier is stable for a machine and user.</summary>
	public class SystemInfo
	{
		#region Fields

		private static string s_DeviceUniqueIdentifier;

		#endregion

		#region Properties

		/// <summary>A stable device id: a hash of the machine and user names (40 hex digits).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_DeviceUniqueIdentifier == null)
				{
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes("unity-standin|" + Environment.MachineName + "|" + Environment.UserName));
					s_DeviceUniqueIdentifier = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return s_DeviceUniqueIdentifier;
			}
		}

		/// <summary>System memory in megabytes.</summary>
		public static int systemMemorySize
		{
			get { return 4096; }
		}

		#endregion
	}
}
