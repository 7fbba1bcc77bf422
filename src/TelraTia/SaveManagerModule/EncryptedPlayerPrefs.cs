using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace TelraTia.SaveManagerModule
{
	/// <summary>
	/// String values kept in PlayerPrefs encrypted, under hashed keys, with a key made from the device's identifier: neither
	/// the names nor the values can be read or moved to another device.
	/// </summary>
	public static class EncryptedPlayerPrefs
	{
		#region Public Methods
		/// <summary>
		/// The value of a key, or null when there is none.
		/// </summary>
		/// <param name="key">The key</param>
		public static string GetValue(string key)
		{
			string stored = PlayerPrefs.GetString(HashKey(key), null);
			return stored == null ? null : Decrypt(stored);
		}

		/// <summary>
		/// Sets the value of a key.
		/// </summary>
		/// <param name="key">The key</param>
		/// <param name="value">The value</param>
		public static void SetValue(string key, string value)
		{
			PlayerPrefs.SetString(HashKey(key), Encrypt(value));
		}

		/// <summary>
		/// Removes a key.
		/// </summary>
		/// <param name="key">The key</param>
		public static void RemoveKey(string key)
		{
			PlayerPrefs.DeleteKey(HashKey(key));
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// The text encrypted with the device's key (AES), with its random IV first, as Base64.
		/// </summary>
		/// <param name="text">The text</param>
		internal static string Encrypt(string text)
		{
			using (Aes aes = CreateAes())
			{
				byte[] iv = RandomNumberGenerator.GetBytes(aes.BlockSize / 8);
				byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv);
				byte[] result = new byte[iv.Length + cipher.Length];
				iv.CopyTo(result, 0);
				cipher.CopyTo(result, iv.Length);
				return Convert.ToBase64String(result);
			}
		}

		/// <summary>
		/// The text of what Encrypt made.
		/// </summary>
		/// <param name="encrypted">The Base64 of the IV and the cipher text</param>
		internal static string Decrypt(string encrypted)
		{
			using (Aes aes = CreateAes())
			{
				byte[] data = Convert.FromBase64String(encrypted);
				int ivLength = aes.BlockSize / 8;
				return Encoding.UTF8.GetString(aes.DecryptCbc(data.AsSpan(ivLength), data.AsSpan(0, ivLength)));
			}
		}
		#endregion

		#region Private Methods
		private static Aes CreateAes()
		{
			Aes aes = Aes.Create();
			aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier));
			return aes;
		}

		private static string HashKey(string key)
		{
			return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(SystemInfo.deviceUniqueIdentifier + key)));
		}
		#endregion
	}
}
