using System.Collections;
using TelraTia.Configurations;
using TelraTia.JsonUtilities;

namespace TelraTia.AgeGates.Configurations
{
	/// <summary>
	/// The remote configuration of the age gates, from the "AgeGate" remote configuration: the challenge they ask
	/// ("ChallengeType", a name <see cref="AgeGate.GetChallengeType"/> knows), another one for some locations
	/// ("LocationOverrides": {"location": "type"}), the ages a player can give, and whether a touch beside the gate
	/// closes it. A key the file lacks keeps the value it had.
	/// </summary>
	public class AgeGateConfiguration : SwrveDynamicConfiguration
	{
		#region Constants
		private const string CONFIG_FILENAME = "AgeGate";

		private static class Keys
		{
			public const string CHALLENGE_TYPE = "ChallengeType";
			public const string LOCATION_OVERRIDES = "LocationOverrides";
			public const string MINIMUM_AGE = "MinimumAge";
			public const string MAXIMUM_AGE = "MaximumAge";
			public const string FULL_SCREEN_CLOSE_BUTTON_ENABLED = "FullScreenCloseButtonEnabled";
		}
		#endregion

		#region Vars
		private AgeGate.eChallengeType m_AgeGateChallengeType = AgeGate.eChallengeType.DEFAULT;
		private Hashtable m_LocationOverrides = new Hashtable();
		private int m_MinimumAge = 1;
		private int m_MaximumAge = 120;
		private bool m_FullScreenCloseButtonEnabled = true;
		#endregion

		#region Public properties
		/// <summary>
		/// The challenge the gates ask. DEFAULT (the sequence challenge) by default.
		/// </summary>
		public AgeGate.eChallengeType AgeGateChallengeType
		{
			get
			{
				return m_AgeGateChallengeType;
			}
		}

		/// <summary>
		/// The youngest age a player can give. 1 by default.
		/// </summary>
		public int MinimumAge
		{
			get
			{
				return m_MinimumAge;
			}
		}

		/// <summary>
		/// The oldest age a player can give. 120 by default.
		/// </summary>
		public int MaximumAge
		{
			get
			{
				return m_MaximumAge;
			}
		}

		/// <summary>
		/// Whether a touch beside the gate closes it. On by default.
		/// </summary>
		public bool FullScreenCloseButtonEnabled
		{
			get
			{
				return m_FullScreenCloseButtonEnabled;
			}
		}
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

		#region Public Methods
		/// <summary>
		/// The challenge a gate asks at the location.
		/// </summary>
		public AgeGate.eChallengeType GetLocationOverride(string location)
		{
			AgeGate.eChallengeType type = m_AgeGateChallengeType;
			if(location != null && m_LocationOverrides.ContainsKey(location))
			{
				type = AgeGate.GetChallengeType(m_LocationOverrides[location] as string);
			}
			return type;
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
			string challengeType = values.GetValue<string>(Keys.CHALLENGE_TYPE, null);
			if(challengeType != null)
			{
				m_AgeGateChallengeType = AgeGate.GetChallengeType(challengeType);
			}
			m_LocationOverrides = values.GetValue(Keys.LOCATION_OVERRIDES, m_LocationOverrides);
			m_MinimumAge = values.GetValue(Keys.MINIMUM_AGE, m_MinimumAge);
			m_MaximumAge = values.GetValue(Keys.MAXIMUM_AGE, m_MaximumAge);
			m_FullScreenCloseButtonEnabled = values.GetValue(Keys.FULL_SCREEN_CLOSE_BUTTON_ENABLED, m_FullScreenCloseButtonEnabled);
		}
		#endregion
	}
}
