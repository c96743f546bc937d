/*
 * Tracks a pain meter that eases toward a target value and reports each change and the moment it
 * reaches the maximum. Other code raises the target through IncrementPain, or zeroes it through
 * ClearPain or Reset. While the game is in play, Update moves the shown amount toward the target
 * with SmoothStep and reports each step through setPainAmount. onStartGame resets the meter and,
 * if a boost-start item is consumed, sets the target to full.
 */
using UnityEngine;

public class PainTracker : MonoBehaviour
{
	public delegate void OnPainChangedHandler(float painAmount);
	public event OnPainChangedHandler onPainChanged;

	public delegate void OnPainMaxHandler();
	public event OnPainMaxHandler onPainMax;

	public ComboTracker comboTracker;

	public ComboEventMonitor painMonitor;

	public float painOnHappyEnding = 0.2f;

	public float maxPain = 1f;

	public float painAmount;

	public float targetPainAmount;

	public AudioClip painIncreasedSound;

	[HideInInspector]
	[SerializeField]
	private GroundCollider groundCollider;

	public static PainTracker instance;

	private void OnEnable()
	{
		if (this.painMonitor == null)
		{
			DebugOnly.LogWarning("PainBarTracker does not have matching ComboEventMonitor!");
		}
	}

	private void OnDisable()
	{
	}

	private void Awake()
	{
		PainTracker.instance = this;
	}

	private void Start()
	{
		if (this.comboTracker == null)
		{
			this.comboTracker = base.GetComponent<ComboTracker>();
		}
	}

	private void Update()
	{
		if (GameManager.instance == null)
		{
			return;
		}
		if (GameManager.instance.gameState != GameState.inGame)
		{
			return;
		}
		float previousPainAmount = this.painAmount;
		if (this.painAmount != this.targetPainAmount)
		{
			// At 60 fps t is 0.1, which SmoothStep turns into about 2.8% of the remaining gap per
			// frame.
			float easedPainAmount = Mathf.SmoothStep(this.painAmount, this.targetPainAmount, Time.deltaTime * 6f);
			// Rounding stalls the ease just short of the target, so it snaps there once it stops moving.
			if (easedPainAmount == this.painAmount)
			{
				easedPainAmount = this.targetPainAmount;
			}
			this.setPainAmount(easedPainAmount);
		}
		// onPainMax fires only on the frame the amount first reaches maxPain from below.
		if (previousPainAmount < this.maxPain && this.painAmount >= this.maxPain && this.onPainMax != null)
		{
			this.onPainMax();
		}
	}

	public void Reset()
	{
		this.targetPainAmount = 0f;
		this.setPainAmount(0f);
	}

	public void onStartGame()
	{
		this.Reset();
		// The items are tried in order, and short-circuiting means at most one is consumed.
		if (UserManager.ConsumeItem(InventoryItem.Item.SMHBStartWOF, 1) || UserManager.ConsumeItem(InventoryItem.Item.SMHBStart, 1))
		{
			this.IncrementPain(this.maxPain);
		}
	}

	private void setPainAmount(float painAmount)
	{
		this.painAmount = painAmount;
		if (this.onPainChanged != null)
		{
			this.onPainChanged(painAmount);
		}
	}

	public void IncrementPain(float painDelta)
	{
		SoundManager.PlaySFX(this.painIncreasedSound, SFX.InGame, 1f);
		// The target is not clamped, so repeated increments can push it past maxPain.
		this.targetPainAmount += painDelta;
	}

	public void ClearPain()
	{
		this.targetPainAmount = 0f;
	}
}
