using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.Common
{
	/// <summary>
	/// The player's stars, earned in game runs and spent on crates, kept in the save data. Each change is told through
	/// a StarEvents event.
	/// </summary>
	public class ProgressionSaver : Singleton<ProgressionSaver>
	{
		#region Constants
		private const string STARS_COUNT_KEY = "STARS_COUNT";
		#endregion

		#region Public properties
		public int StarsCount
		{
			get { return SaveManager.Instance.Load(STARS_COUNT_KEY, 0); }
		}
		#endregion

		#region Public Methods
		public void AddStars(int stars)
		{
			SaveManager.Instance.Save(STARS_COUNT_KEY, StarsCount + stars);
			GameEventDispatcher.DispatchEvent(new StarEvents { Key = StarEvents.STARS_CHANGED });
		}
		#endregion
	}
}
