using System;
using System.Collections.Generic;
using System.Linq;
using Landano.Advertisements.Configurations;
using Landano.Advertisements.Services;
using Landano.Advertisements.Utilities;
using UnityEngine;

namespace Landano.Advertisements
{
	/// <summary>
	/// An ad network as <see cref="AdvertisementHelper"/> sees it, once registered under its service name. Its
	/// configuration lists the placements (<see cref="AdConfig.AdEntry"/>) it serves; a show or preload is handed to an
	/// <see cref="AdHandler"/> of the network, which tries the placement's entries in order of priority.
	/// </summary>
	public abstract class AdWrapper
	{
		#region Types
		/// <summary>
		/// Whether a placement can show an ad now, or the rule that holds it back.
		/// </summary>
		public enum eShowInterstitialResult
		{
			SUCCESS,
			NOT_INITIALIZED,
			DISABLED,
			NO_LOCATION,
			FREQUENCY,
			TOO_SOON,
			REQUIRED_KEYS,
		}
		#endregion

		#region Vars
		/// <summary>
		/// Whether the network's SDK has started.
		/// </summary>
		protected bool m_Initialized;

		/// <summary>
		/// The handler of the show or preload under way, or null.
		/// </summary>
		private AdHandler m_Handler;

		/// <summary>
		/// The reward of the last show.
		/// </summary>
		private AdRewardInfo m_AdRewardInfo;
		#endregion

		#region Public properties
		/// <summary>
		/// Whether the network's SDK has started.
		/// </summary>
		public bool Initialized
		{
			get
			{
				return m_Initialized;
			}
		}

		/// <summary>
		/// The network's configuration: whether it is enabled, and its placements.
		/// </summary>
		public abstract AdWrapperConfiguration Configuration
		{
			get;
		}

		/// <summary>
		/// The placement and the reward of the last show.
		/// </summary>
		public AdRewardInfo AdRewardInfo
		{
			get
			{
				return m_AdRewardInfo;
			}
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Whether the network is an ads SDK (rather than the game's own promotions).
		/// </summary>
		public abstract bool IsAdsSDK();

		/// <summary>
		/// Starts the network's SDK; once it has started, the wrapper is <see cref="Initialized"/> and tells
		/// <see cref="AdvertisementHelper.UpdateReadyStatus"/>.
		/// </summary>
		public abstract void Initialize();

		/// <summary>
		/// Whether the placement can show an ad at this attempt: the first entry of the placement that passes its rules
		/// decides; otherwise the rule that held back the last entry is given.
		/// </summary>
		/// <param name="location">The placement</param>
		/// <param name="locationPrefix">The prefix the placement was asked under</param>
		/// <param name="attemptCount">The attempts counted at the placement, this one included</param>
		/// <returns>SUCCESS, or the rule that holds the ad back</returns>
		public eShowInterstitialResult CanShowInterstitial(string location, string locationPrefix, int attemptCount)
		{
			if(!m_Initialized)
			{
				return eShowInterstitialResult.NOT_INITIALIZED;
			}
			if(!Configuration.Enabled)
			{
				return eShowInterstitialResult.DISABLED;
			}

			eShowInterstitialResult result = eShowInterstitialResult.NO_LOCATION;
			foreach(AdConfig.AdEntry entry in GetEntries(location, locationPrefix))
			{
				result = CheckEntry(entry, attemptCount);
				if(result == eShowInterstitialResult.SUCCESS)
				{
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Shows an ad at the placement: its entries that pass their rules are tried in order of priority. The callback
		/// gets whether one was shown.
		/// </summary>
		/// <param name="location">The placement</param>
		/// <param name="locationPrefix">The prefix the placement was asked under</param>
		/// <param name="reward">The reward the game gives for the ad</param>
		/// <param name="attemptCount">The attempts counted at the placement, this one included</param>
		/// <param name="callback">Gets whether an ad was shown, or null</param>
		public void ShowInterstitial(string location, string locationPrefix, float reward, int attemptCount, Action<bool> callback)
		{
			m_AdRewardInfo = new AdRewardInfo(location, reward, locationPrefix);
			List<AdConfig.AdEntry> entries = new List<AdConfig.AdEntry>();
			if(m_Initialized && Configuration.Enabled)
			{
				entries = GetEntries(location, locationPrefix).Where(entry => CheckEntry(entry, attemptCount) == eShowInterstitialResult.SUCCESS).ToList();
			}

			if(entries.Count == 0)
			{
				if(callback != null)
				{
					callback(false);
				}
				return;
			}
			CreateHandlerInstance().ManageAd(entries.OrderBy(entry => entry.Priority), callback, false);
		}

		/// <summary>
		/// Loads a reward video of the placement ahead of its show: its reward entries are tried in order of priority.
		/// The callback gets whether one was loaded.
		/// </summary>
		/// <param name="location">The placement</param>
		/// <param name="locationPrefix">The prefix the placement was asked under</param>
		/// <param name="attemptCount">The attempts counted at the placement</param>
		/// <param name="callback">Gets whether a video was loaded, or null</param>
		public void PreLoadRewardVideo(string location, string locationPrefix, int attemptCount, Action<bool> callback)
		{
			List<AdConfig.AdEntry> entries = new List<AdConfig.AdEntry>();
			if(m_Initialized && Configuration.Enabled)
			{
				entries = GetEntries(location, locationPrefix).Where(entry => entry.AdType() == AdConfig.AdType.Reward).ToList();
			}

			if(entries.Count == 0)
			{
				if(callback != null)
				{
					callback(false);
				}
				return;
			}
			CreateHandlerInstance().ManagePreloadRewardVideo(entries.OrderBy(entry => entry.Priority), callback);
		}

		/// <summary>
		/// Destroys the handler of the last show or preload, if it has not destroyed itself.
		/// </summary>
		public void CleanHandlerInstance()
		{
			if(m_Handler != null)
			{
				UnityEngine.Object.Destroy(m_Handler.gameObject);
			}
			m_Handler = null;
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Creates the network's handler for one show or preload, on an object of its own.
		/// </summary>
		protected abstract AdHandler CreateHandler();
		#endregion

		#region Private Methods
		private AdHandler CreateHandlerInstance()
		{
			CleanHandlerInstance();
			m_Handler = CreateHandler();
			return m_Handler;
		}

		/// <summary>
		/// The enabled entries of the placement asked under the prefix.
		/// </summary>
		private IEnumerable<AdConfig.AdEntry> GetEntries(string location, string locationPrefix)
		{
			return Configuration.Locations.Where(entry => entry.Enabled && entry.Location == location &&
				(entry.LocationPrefix ?? string.Empty) == (locationPrefix ?? string.Empty));
		}

		/// <summary>
		/// The rules of an entry: a paying player sees an ad every PaidFrequency attempts and the others every
		/// UnpaidFrequency attempts (never at zero); SecondsBetweenInterstitials must have passed since the last ad
		/// shown; and the saved values of RequiredKeys must match.
		/// </summary>
		private static eShowInterstitialResult CheckEntry(AdConfig.AdEntry entry, int attemptCount)
		{
			int frequency = AdvertisementHelper.IsPaidUser() ? entry.PaidFrequency : entry.UnpaidFrequency;
			if(frequency <= 0 || attemptCount % frequency != 0)
			{
				return eShowInterstitialResult.FREQUENCY;
			}
			if(AdUtils.GetUnixTimestamp() - AdvertisementHelper.LastShownTime < entry.SecondsBetweenInterstitials)
			{
				return eShowInterstitialResult.TOO_SOON;
			}
			if(!entry.CheckRequiredKeys())
			{
				return eShowInterstitialResult.REQUIRED_KEYS;
			}
			return eShowInterstitialResult.SUCCESS;
		}
		#endregion
	}
}
