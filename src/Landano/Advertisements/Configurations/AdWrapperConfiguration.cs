using System.Collections;
using System.Collections.Generic;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;

namespace Landano.Advertisements.Configurations
{
	/// <summary>
	/// The remote configuration of an ad network: whether it is enabled, and its placements, each an entry of
	/// <see cref="AdConfig"/>. A key the file lacks keeps the value it had: disabled with no placements until a file
	/// sets them.
	/// </summary>
	public abstract class AdWrapperConfiguration : SwrveDynamicConfiguration
	{
		#region Constants
		private static class Keys
		{
			public const string ENABLED = "Enabled";
			public const string LOCATIONS = "Locations";
		}
		#endregion

		#region Vars
		private bool m_Enabled;
		private List<AdConfig.AdEntry> m_Locations = new List<AdConfig.AdEntry>();
		#endregion

		#region Public properties
		/// <summary>
		/// Whether the network shows ads.
		/// </summary>
		public bool Enabled
		{
			get
			{
				return m_Enabled;
			}
		}

		/// <summary>
		/// The placements of the network.
		/// </summary>
		public List<AdConfig.AdEntry> Locations
		{
			get
			{
				return m_Locations;
			}
		}
		#endregion

		#region Protected Methods
		protected override void LoadFromJsonFile(JSONFile jsonFile)
		{
			if(jsonFile == null)
			{
				return;
			}

			Hashtable values = jsonFile.Values;
			m_Enabled = values.GetValue(Keys.ENABLED, m_Enabled);
			ArrayList locations = values.GetValue<ArrayList>(Keys.LOCATIONS, null);
			if(locations != null)
			{
				m_Locations = new List<AdConfig.AdEntry>();
				foreach(object location in locations)
				{
					m_Locations.Add(AdConfig.AdEntry.FromHashtable(location as Hashtable));
				}
			}
		}
		#endregion
	}
}
