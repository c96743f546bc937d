/*
 * Wraps Chartboost behind IAdNetwork and uses the home-screen location for every request. A
 * rewarded result arrives in two SDK events: completion sets a flag, and close reports that flag
 * to the stored callback once and then clears the callback.
 */
using UnityEngine;
using ChartboostSDK;

public class ChartboostAds : IAdNetwork {
	
	private System.Action<bool> m_adCompleteCallBack;
	private bool m_completedRewardVideo = false;

	public void Initialize(AdManager adManager)
	{
		Chartboost.didCompleteRewardedVideo += RewardVideoCompleted;
		Chartboost.didCloseRewardedVideo += RewardVideoClosed;
		// Auto-caching is on, and each Cache call below still requests a load only when nothing is
		// cached for the location.
		Chartboost.setAutoCacheAds(true);

		CacheRewardAd ();
		CacheInterstitialAd ();
	}

	public void CacheRewardAd()
	{
		if(!Chartboost.hasRewardedVideo(CBLocation.HomeScreen))
		{
			Chartboost.cacheRewardedVideo(CBLocation.HomeScreen);
		}
	}
	
	public void CacheInterstitialAd()
	{
		if(!Chartboost.hasInterstitial(CBLocation.HomeScreen))
		{
			Chartboost.cacheInterstitial(CBLocation.HomeScreen);
		}
	}

	public bool AdAvailable(AdType adType)
	{
		switch (adType) 
		{
		case AdType.Interstitial:
			CacheInterstitialAd();
			return Chartboost.hasInterstitial(CBLocation.HomeScreen);
		case AdType.RewardVideo:
			CacheRewardAd();
			return Chartboost.hasRewardedVideo(CBLocation.HomeScreen);
		default: return false;
		}
	}

	public void ShowInterstitial()
	{
		if (AdAvailable (AdType.Interstitial)) 
		{
			Chartboost.showInterstitial(CBLocation.HomeScreen);
		}
		else
		{
			CacheInterstitialAd();
		}
	}

	public void ShowRewardVideo(System.Action<bool> callback)
	{
		if(AdAvailable (AdType.RewardVideo))
		{
			m_completedRewardVideo = false;
			m_adCompleteCallBack = callback;
			Chartboost.showRewardedVideo(CBLocation.HomeScreen);
		}
		else
		{
			CacheRewardAd();
			// With no video ready, the caller gets false at once instead of waiting for a close
			// event.
			callback(false);
		}
	}
	
	public void ApplicationPause(bool pauseStatus)
	{

	}

	private void RewardVideoCompleted(CBLocation location, int reward)
	{
		m_completedRewardVideo = true;
	}
	
	private void RewardVideoClosed(CBLocation location)
	{
		// A video closed without completing reports false, so the caller always learns the outcome.
		if(m_completedRewardVideo)
		{
			//send reward
			if(m_adCompleteCallBack != null)
			{
				m_adCompleteCallBack(true);
				m_adCompleteCallBack = null;
			}

			m_completedRewardVideo = false;
		}
		else if(m_adCompleteCallBack != null)
		{
			m_adCompleteCallBack(false);
			m_adCompleteCallBack = null;
		}
	}
}
