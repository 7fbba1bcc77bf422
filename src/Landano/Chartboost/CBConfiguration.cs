using Landano.Advertisements.Configurations;

namespace Landano.Chartboost
{
	/// <summary>
	/// The remote configuration of the Chartboost network, from the "Chartboost" remote configuration.
	/// </summary>
	public class CBConfiguration : AdWrapperConfiguration
	{
		#region Constants
		private const string CONFIG_FILENAME = "Chartboost";
		#endregion

		#region Protected properties
		protected override string Key
		{
			get
			{
				return CONFIG_FILENAME;
			}
		}
		#endregion
	}
}
