using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Fades the blur effect in or out over duration seconds.
/// </summary>
public class BlurManager : MonoBehaviour
{
	public static BlurManager instance;

	public Blur blurEffect;

	public float maxSpread = 0.5f;
	public int maxIterations = 5;

	public float duration = 1f;
	float time;
	public bool isBlurring;

	public Color tint = Color.white;
	public Color overlay = Color.black;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start()
	{
		Reset();
	}

	void Reset()
	{
		EnableBlur(false);
		// Starts at the end of the fade, so no blur shows on load.
		time = duration;
	}

	// Update is called once per frame
	void Update()
	{
		if (time < duration)
		{
			time += Time.deltaTime;
		}

		float alpha = Mathf.Clamp01(time / duration);
		if (!isBlurring)
		{
			alpha = 1f - alpha;
		}

		// Iterations truncate, so low alpha gives zero iterations while the effect stays enabled.
		if (alpha > 0f)
		{
			alpha = Mathf.SmoothStep(0f, 1f, alpha);

			blurEffect.enabled = true;
			blurEffect.blurSpread = alpha * maxSpread;
			blurEffect.iterations = (int)(alpha * maxIterations);
		}
		else
		{
			blurEffect.iterations = 1;
			blurEffect.blurSpread = 0f;
			blurEffect.enabled = false;
		}
	}

	public void EnableBlur(bool enable)
	{
		// Restarting time on a change means a reversal mid-fade jumps rather than continuing from
		// the current blur.
		if (isBlurring != enable)
		{
			isBlurring = enable;
			time = 0f;
		}
	}
}
