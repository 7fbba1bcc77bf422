// Part of the stand-in for the Unity engine: kinds of network reachability.
namespace UnityEngine
{
	/// <summary>Describes network reachability options.</summary>
	public enum NetworkReachability
	{
		/// <summary>Network is not reachable.</summary>
		NotReachable = 0,

		/// <summary>Network is reachable via carrier data network.</summary>
		ReachableViaCarrierDataNetwork = 1,

		/// <summary>Network is reachable via WiFi or cable.</summary>
		ReachableViaLocalAreaNetwork = 2
	}
}
