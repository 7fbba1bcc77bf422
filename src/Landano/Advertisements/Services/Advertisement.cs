namespace Landano.Advertisements.Services
{
	/// <summary>
	/// An ad the game asks for: its placement, the prefix it was asked under and the reward the game gives for it.
	/// </summary>
	public class Advertisement
	{
		#region Vars
		private string m_Location;
		private float m_RewardValue;
		private string m_LocationPrefix;
		#endregion

		#region Public properties
		public string Location
		{
			get
			{
				return m_Location;
			}
		}

		public float RewardValue
		{
			get
			{
				return m_RewardValue;
			}
		}

		public string LocationPrefix
		{
			get
			{
				return m_LocationPrefix;
			}
		}
		#endregion

		#region Constructors
		public Advertisement(string location, float reward, string locationPrefix)
		{
			m_Location = location;
			m_RewardValue = reward;
			m_LocationPrefix = locationPrefix;
		}
		#endregion
	}
}
