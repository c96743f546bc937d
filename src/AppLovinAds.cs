/*
 * Wraps the AppLovin SDK behind IAdNetwork. Initialize starts the SDK, attaches an
 * AppLovinEventReceiver to the AdManager's GameObject, registers that object's name as the SDK
 * listener and preloads both ad kinds. The receiver later calls the stored reward callback and
 * asks this class to reload.
 */
using UnityEngine;

public class AppLovinAds : IAdNetwork {

	private System.Action<bool> m_adCompleteCallBack;
	private AppLovinEventReceiver m_eventReceiver;

	public System.Action<bool> AdCompleteCallback
	{
		get { return m_adCompleteCallBack; }
		set { m_adCompleteCallBack = value;}
	}

	public void Initialize(AdManager adManager)
	{
		AppLovin.InitializeSdk();
		m_eventReceiver = adManager.gameObject.AddComponent<AppLovinEventReceiver>();
		m_eventReceiver.Setup (this);

		AppLovin.SetUnityAdListener(adManager.gameObject.name);
		CacheInterstitialAd();
		CacheRewardAd();
	}

	public void CacheRewardAd()
	{
		AppLovin.LoadRewardedInterstitial ();
	}

	public void CacheInterstitialAd()
	{
		AppLovin.PreloadInterstitial ();
	}

	public bool AdAvailable(AdType adType)
	{
		switch (adType) 
		{
		case AdType.Interstitial:
			return InterstitialAvailable ();
		case AdType.RewardVideo:
			return RewardVideoAvailable ();
		default: return false;
		}
	}

	/// <summary>
	/// Asking for availability also starts a preload when nothing is ready, so a false answer now
	/// can turn true on a later query.
	/// </summary>
	private bool InterstitialAvailable()
	{
		bool interstitialAvailable = AppLovin.HasPreloadedInterstitial();
		if(!interstitialAvailable)
		{
			CacheInterstitialAd ();
		}
		return interstitialAvailable;
	}

	private bool RewardVideoAvailable()
	{
		bool rewardVideoAvailable = AppLovin.IsIncentInterstitialReady();
		if(!rewardVideoAvailable)
		{
			CacheRewardAd();
		}
		return rewardVideoAvailable;
	}

	public void ShowInterstitial()
	{
		if (InterstitialAvailable()) 
		{
			AppLovin.ShowInterstitial();
		}
	}

	public void ShowRewardVideo(System.Action<bool> callback)
	{
		if(RewardVideoAvailable())
		{
			// The receiver's flags are cleared before showing, so flags from an earlier video do
			// not decide this video's result.
			m_eventReceiver.Reset();
			m_adCompleteCallBack = callback;
			AppLovin.ShowRewardedInterstitial();
		}
	}

	public void ApplicationPause(bool pauseStatus)
	{
		//nothing
	}
}
