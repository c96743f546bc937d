/*
 * Mirrors the pain meter on a progress bar and shows the boost activation button when the meter is
 * full. Handlers stay attached to the assigned PainTracker while this component is enabled. The
 * bar and button are found by name once and kept in static fields that every instance shares.
 */
using UnityEngine;

public class PainUI : MonoBehaviour
{
	public PainTracker painTracker;

	public static UIProgressBar painProgressBar;

	public static Button activateButton;

	public AudioClip maxPainAudioClip;

	private void OnEnable()
	{
		if (this.painTracker != null)
		{
			this.painTracker.onPainChanged += new PainTracker.OnPainChangedHandler(this.OnPainChanged);
			this.painTracker.onPainMax += new PainTracker.OnPainMaxHandler(this.OnPainMax);
		}
	}

	private void OnDisable()
	{
		if (this.painTracker != null)
		{
			this.painTracker.onPainChanged -= new PainTracker.OnPainChangedHandler(this.OnPainChanged);
			this.painTracker.onPainMax -= new PainTracker.OnPainMaxHandler(this.OnPainMax);
		}
	}

	private void Start()
	{
		if (PainUI.painProgressBar == null)
		{
			PainUI.painProgressBar = GameObject.Find("SuperMegaHyperBoostBar").GetComponent<UIProgressBar>();
		}
		if (PainUI.activateButton == null)
		{
			PainUI.activateButton = GameObject.Find("ActivateSMHB").GetComponent<Button>();
		}
		this.Reset();
	}

	private void Update()
	{
	}

	private void Reset()
	{
		// Brings the bar and button in line with the tracker's current amount at start.
		this.OnPainChanged(this.painTracker.painAmount);
	}

	private void OnPainChanged(float painAmount)
	{
		if (PainUI.painProgressBar != null)
		{
			PainUI.painProgressBar.value = painAmount;
		}
		// The button appears from 0.99 upward, so a meter still easing toward full already counts
		// as full.
		if (painAmount < 0.99f && PainUI.activateButton != null)
		{
			PainUI.activateButton.gameObject.SetActive(false);
		}
		else if (PainUI.activateButton != null)
		{
			PainUI.activateButton.gameObject.SetActive(true);
		}
	}

	private void OnPainMax()
	{
		PainUI.activateButton.gameObject.SetActive(true);
	}
}
