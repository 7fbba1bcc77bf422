namespace Landano.Advertisements.Services
{
	/// <summary>
	/// The reward of an ad: the ad (its placement and what the game gives for it), told with the result.
	/// </summary>
	public class AdRewardInfo : Advertisement
	{
		#region Types
		/// <summary>
		/// Whether the player earned the reward: the video was watched to its end, or not.
		/// </summary>
		public enum eRewardResult
		{
			SUCCESS,
			FAILED,
		}
		#endregion

		#region Constructors
		public AdRewardInfo(string location, float reward, string locationPrefix) : base(location, reward, locationPrefix)
		{
		}
		#endregion
	}
}
