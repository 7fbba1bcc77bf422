using Landano.Advertisements;
using Landano.Advertisements.Services;

namespace Landano.Chartboost
{
	/// <summary>
	/// One show or preload on the Chartboost network: each entry's Id is the network's location. The SDK's answers
	/// are sent as the status of the network's requests: shown, declined, closed (the show succeeded), loaded, and a
	/// rewarded video watched to its end or not.
	/// </summary>
	public class CBAdHandler : AdHandler
	{
		#region Vars
		/// <summary>
		/// Whether the rewarded video shown was watched to its end.
		/// </summary>
		private bool m_IsRewarded;
		#endregion

		#region Protected Methods
		protected override void Awake()
		{
			base.Awake();
			ChartboostSDK.Chartboost.DidCacheRewardedVideo += OnDidCache;
			ChartboostSDK.Chartboost.DidFailToLoad += OnDidFailToLoad;
			ChartboostSDK.Chartboost.DidDisplay += OnDidDisplay;
			ChartboostSDK.Chartboost.DidClose += OnDidClose;
			ChartboostSDK.Chartboost.DidCompleteRewardedVideo += OnDidCompleteRewardedVideo;
		}

		protected override void OnDestroy()
		{
			ChartboostSDK.Chartboost.DidCacheRewardedVideo -= OnDidCache;
			ChartboostSDK.Chartboost.DidFailToLoad -= OnDidFailToLoad;
			ChartboostSDK.Chartboost.DidDisplay -= OnDidDisplay;
			ChartboostSDK.Chartboost.DidClose -= OnDidClose;
			ChartboostSDK.Chartboost.DidCompleteRewardedVideo -= OnDidCompleteRewardedVideo;
			base.OnDestroy();
		}

		protected override void PreLoadAdService(string id)
		{
			base.PreLoadAdService(id);
			ChartboostSDK.Chartboost.CacheRewardedVideo(id);
		}

		protected override void CallService()
		{
			base.CallService();
			if(m_AdType == AdConfig.AdType.Reward)
			{
				ChartboostSDK.Chartboost.ShowRewardedVideo(m_AdBeingProcessed.Id);
			}
			else
			{
				ChartboostSDK.Chartboost.ShowInterstitial(m_AdBeingProcessed.Id);
			}
		}
		#endregion

		#region Private Methods
		private void OnDidCache(string location)
		{
			AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_SUCCESS);
		}

		private void OnDidFailToLoad(string location)
		{
			AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(m_IsPreloadAction ?
				AdvertisementService.eAdvertisementServiceStatus.AD_CACHE_FAILED : AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAY_FAILED);
		}

		private void OnDidDisplay(string location)
		{
			AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISPLAYED);
		}

		private void OnDidCompleteRewardedVideo(string location)
		{
			m_IsRewarded = true;
		}

		/// <summary>
		/// The ad was shown: a rewarded video reports whether it was watched to its end.
		/// </summary>
		private void OnDidClose(string location)
		{
			if(m_AdType == AdConfig.AdType.Reward)
			{
				HandleRewardResult(m_IsRewarded ? AdRewardInfo.eRewardResult.SUCCESS : AdRewardInfo.eRewardResult.FAILED);
			}
			AdvertisementStatusHandler.CurrentAdvertisementService.SendServiceStatus(AdvertisementService.eAdvertisementServiceStatus.AD_DISMISSED);
		}
		#endregion
	}
}
