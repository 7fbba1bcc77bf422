// Part of the stand-in for the Unity engine: RuntimeInitializeOnLoadMethod timings.

namespace UnityEngine
{
	/// <summary>
	/// When a method marked with RuntimeInitializeOnLoadMethod is invoked during startup.
	/// </summary>
	public enum RuntimeInitializeLoadType
	{
		/// <summary>After the first scene is loaded (after its objects' Awake).</summary>
		AfterSceneLoad = 0,

		/// <summary>Before the first scene is loaded (after its objects are loaded, before Awake).</summary>
		BeforeSceneLoad = 1,

		/// <summary>When all assemblies are loaded and preloaded assets are initialized.</summary>
		AfterAssembliesLoaded = 2,

		/// <summary>Before the splash screen is shown.</summary>
		BeforeSplashScreen = 3,

		/// <summary>Callback used for registration of subsystems, the earliest of all.</summary>
		SubsystemRegistration = 4,
	}
}
