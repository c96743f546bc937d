/*
 * Wraps Vungle behind IAdNetwork for rewarded video only. Availability comes from the SDK's
 * playable event and is kept in a field. The finish event passes whether the view was completed to
 * the stored callback once and then clears it. Pause and resume are forwarded to the SDK.
 */
using UnityEngine;
using System.Collections.Generic;

public class VungleAds : IAdNetwork {

	private const string ANDROID_APP_ID = "YOUR_VUNGLE_ANDROID_APP_ID";
	private const string IOS_APP_ID = "YOUR_VUNGLE_IOS_APP_ID";
	private bool m_videoAvailable;
	private System.Action<bool> m_adCompleteCallBack;

	public void Initialize(AdManager adManager)
	{
		Vungle.init (ANDROID_APP_ID, IOS_APP_ID, string.Empty);

		Vungle.adPlayableEvent += (bool isAdAvailable) => {
			m_videoAvailable = isAdAvailable;
		};

		Vungle.onAdFinishedEvent += (AdFinishedEventArgs args) =>
		{
			if(m_adCompleteCallBack != null)
			{
				m_adCompleteCallBack(args.IsCompletedView);
			}
			m_adCompleteCallBack = null;
		};
	}

	public void CacheRewardAd()
	{

	}

	public void CacheInterstitialAd()
	{

	}

	public bool AdAvailable(AdType adType)
	{
		switch (adType) 
		{
		case AdType.Interstitial:
			// Interstitials are never reported available, so ShowInterstitial never plays and the
			// mediator never picks this network for them.
			return false;
		case AdType.RewardVideo:
			return m_videoAvailable;
		default: return false;
		}
	}
	
	public void ShowInterstitial()
	{
		if (AdAvailable (AdType.Interstitial)) {
			Dictionary<string, object> options = new Dictionary<string, object> ();
			Vungle.playAdWithOptions (options);
		}
	}
	
	public void ShowRewardVideo(System.Action<bool> callback)
	{
		if(AdAvailable (AdType.RewardVideo))
		{
			// The callback is stored only when a video is about to play, so the finish event
			// clears and reports only this request.
			m_adCompleteCallBack = callback;

			Dictionary<string, object> options = new Dictionary<string, object> ();
			options.Add("incentivized", true);
			options.Add("matchVideo", true);
			options.Add("autoRotate", false);
			
			Vungle.playAdWithOptions (options);
		}
	}

	public void ApplicationPause(bool pauseStatus)
	{
		if(pauseStatus)
		{
			Vungle.onPause ();
		}
		else
		{
			Vungle.onResume();
		}
	}
}
