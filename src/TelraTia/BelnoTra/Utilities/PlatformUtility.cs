namespace TelraTia.BelnoTra.Utilities
{
	/// <summary>
	/// Tells which platform the build targets.
	/// </summary>
	public static class PlatformUtility
	{
		#region Public Methods

		/// <summary>
		/// The platform of this build.
		/// </summary>
		public static eTargetPlatform GetTargetPlatform()
		{
#if UNITY_ANDROID
			return eTargetPlatform.Android;
#elif UNITY_TVOS
			return eTargetPlatform.AppleTV;
#elif UNITY_IOS
			return eTargetPlatform.iOS;
#else
			return eTargetPlatform.Other;
#endif
		}

		#endregion
	}
}
