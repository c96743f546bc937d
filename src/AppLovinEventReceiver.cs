/*
 * Receives AppLovin event strings on the listener GameObject and turns them into one reward
 * result. The approval and early-close flags are collected while the video plays. The hide event
 * then reports "approved and not closed early" to the pending callback, clears the callback and
 * requests a new rewarded ad.
 */
using System;
using UnityEngine;

public class AppLovinEventReceiver : MonoBehaviour
{
	private AppLovinAds m_appLovinAds;
	private bool m_rewardApproved = false;
	private bool m_userClosedEarlyer = false;

	public void Setup(AppLovinAds appLovinAds)
	{
		m_appLovinAds = appLovinAds;
	}

	public void Reset()
	{
		m_rewardApproved = false;
		m_userClosedEarlyer = false;
	}

	void onAppLovinEventReceived(string ev)
	{
		if(ev.Contains("REWARDAPPROVED"))
		{
			m_rewardApproved = true;
		}
		else if (ev.Contains("USERCLOSEDEARLY"))
		{
			m_userClosedEarlyer = true;
		}
		else if (ev.Contains("HIDDENREWARDED"))
		{
			if(m_appLovinAds.AdCompleteCallback != null)
			{
				m_appLovinAds.AdCompleteCallback(m_rewardApproved && ! m_userClosedEarlyer);
			}

			m_appLovinAds.AdCompleteCallback = null;
			m_appLovinAds.CacheRewardAd();
		}
	}
}
