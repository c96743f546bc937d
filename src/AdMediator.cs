/*
 * Spreads ad requests across three ad networks behind one interface. Initialize creates the
 * networks and hands each the same AdManager. After that, availability queries, show requests and
 * pause notices go to every network in creation order. A show request gathers the networks that
 * have an ad of the requested type ready and picks one at random, so each call plays on a single
 * network.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdMediator
{
	private VungleAds m_vungleAds;
	private AppLovinAds m_appLovinAds;
	private ChartboostAds m_chartboostAds;

	private List<IAdNetwork> m_adNetworks = new List<IAdNetwork>();
	/// <summary>
	/// Scratch list reused by each show call. It is cleared first because GetAvailableNetworks only
	/// appends to it.
	/// </summary>
	private List<IAdNetwork> m_availableNetworks = new List<IAdNetwork>();

	public AdMediator()
	{

	}

	public void Initialize(AdManager adManager)
	{
		m_vungleAds = new VungleAds();
		m_adNetworks.Add (m_vungleAds);

		m_appLovinAds = new AppLovinAds();
		m_adNetworks.Add (m_appLovinAds);

		m_chartboostAds = new ChartboostAds();
		m_adNetworks.Add (m_chartboostAds);

		for(int i = 0; i < m_adNetworks.Count; ++i)
		{
			m_adNetworks[i].Initialize(adManager);
		}
	}

	public bool AdAvailable(AdType adType)
	{
		bool available = false;
		// There is no early exit, so every network is asked. Some networks start loading an ad as
		// a side effect of being asked.
		for (int i = 0; i < m_adNetworks.Count; ++i) 
		{
			if(m_adNetworks[i].AdAvailable(adType))
			{
				available = true;
			}
		}
		return available;
	}

	public void ShowInterstital()
	{
		m_availableNetworks.Clear();
		GetAvailableNetworks(AdType.Interstitial, ref m_availableNetworks);

		if (m_adNetworks.Count > 0)
		{
			// Random.Range with int bounds excludes the upper bound, so each ready network is
			// equally likely. With none ready, Range(0, 0) returns 0 and the bounds check below
			// skips the show.
			int index = Random.Range(0, m_availableNetworks.Count);
			if(index < m_availableNetworks.Count)
			{
				m_availableNetworks [index].ShowInterstitial ();
			}
		}
	}

	public void ShowRewardVideo(System.Action<bool> callback)
	{
		m_availableNetworks.Clear();
		GetAvailableNetworks(AdType.RewardVideo, ref m_availableNetworks);
		
		if (m_adNetworks.Count > 0)
		{
			int index = Random.Range(0, m_availableNetworks.Count);
			if(index < m_availableNetworks.Count)
			{
				m_availableNetworks [index].ShowRewardVideo (callback);
			}
		}
	}

	private List<IAdNetwork> GetAvailableNetworks(AdType adType, ref List<IAdNetwork> networks)
	{
		for (int i = 0; i < m_adNetworks.Count; ++i) 
		{
			IAdNetwork network = m_adNetworks[i];
			if(network.AdAvailable(adType))
			{
				networks.Add (network);
			}
		}
		return networks;
	}

	public void ApplicationPause(bool pauseStatus)
	{
		for (int i = 0; i < m_adNetworks.Count; ++i) 
		{
			m_adNetworks[i].ApplicationPause (pauseStatus);
		}
	}
}
