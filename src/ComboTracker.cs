/*
 * Tracks one combo run as a base score, a multiplier and a timeout timer, driven by events from a
 * ComboEventMonitor. The first near-death, happy ending or destroyed pipe starts a combo at
 * multiplier 2. Each later one resets the timer and raises the multiplier by one. Collected money
 * adds to the score only while a combo runs. A combo ends on timeout, butt bank or death, pays out
 * through the game manager and notifies listeners such as ComboUI.
 */
using UnityEngine;

public class ComboTracker : MonoBehaviour
{
	public delegate void OnMultiplierChangedHandler(int multiplier);
	public event OnMultiplierChangedHandler onMultiplierChanged;

	public delegate void OnScoreChangedHandler(int baseScore, int projectedFinalScore);
	public event OnScoreChangedHandler onScoreChanged;

	public delegate void OnTimerChangedHandler(float timeRemaining, float progress);
	public event OnTimerChangedHandler onTimerChanged;

	public delegate void OnComboBeginHandler();
	public event OnComboBeginHandler onComboBegin;

	public delegate void OnComboEndHandler(ComboTracker.ComboEndReason reason, int finalScore);
	public event OnComboEndHandler onComboEnd;

	/// <summary>
	/// Score changes and EndCombo do nothing unless this is true, and it is true only between
	/// StartCombo and EndCombo.
	/// </summary>
	public bool comboInProgress;

	public int score;

	public int multiplier;

	public int maxMultiplier;

	/// <summary>
	/// Seconds since the multiplier last went up; the combo times out when this reaches
	/// timeOutDuration.
	/// </summary>
	public float timer;

	public ComboEventMonitor comboEventMonitor;

	public float timeOutDuration = 4f;

	/// <summary>
	/// On a butt bank this is added to the base score before the multiplier is applied.
	/// </summary>
	public int buttBankBonus = 10;

	public static ComboTracker instance;

	private void Awake()
	{
		ComboTracker.instance = this;
	}

	private void OnEnable()
	{
		if (this.comboEventMonitor == null)
		{
			DebugOnly.LogWarning("ComboTracker does not have matching ComboEventMonitor!");
		}
		if (this.comboEventMonitor != null)
		{
			this.comboEventMonitor.onScoreIncreased += new ComboEventMonitor.OnScoreIncreasedHandler(this.OnScoreIncreased);
			this.comboEventMonitor.onNearDeath += new ComboEventMonitor.OnNearDeathHandler(this.OnNearDeath);
			// This event is static, so this tracker hears happy endings raised by every monitor,
			// not only its own.
			ComboEventMonitor.onHappyEnding += new ComboEventMonitor.OnHappyEndingHandler(this.OnHappyEnding);
			this.comboEventMonitor.onButtBank += new ComboEventMonitor.OnButtBankHandler(this.OnButtBank);
			this.comboEventMonitor.onKilled += new ComboEventMonitor.OnKilledHandler(this.OnKilled);
			this.comboEventMonitor.onPipeDestroyed += new ComboEventMonitor.OnPipeDestroyedHandler(this.OnPipeDestroyed);
		}
	}

	private void OnDisable()
	{
		if (this.comboEventMonitor != null)
		{
			this.comboEventMonitor.onScoreIncreased -= new ComboEventMonitor.OnScoreIncreasedHandler(this.OnScoreIncreased);
			this.comboEventMonitor.onNearDeath -= new ComboEventMonitor.OnNearDeathHandler(this.OnNearDeath);
			ComboEventMonitor.onHappyEnding -= new ComboEventMonitor.OnHappyEndingHandler(this.OnHappyEnding);
			this.comboEventMonitor.onButtBank -= new ComboEventMonitor.OnButtBankHandler(this.OnButtBank);
			this.comboEventMonitor.onKilled -= new ComboEventMonitor.OnKilledHandler(this.OnKilled);
			this.comboEventMonitor.onPipeDestroyed -= new ComboEventMonitor.OnPipeDestroyedHandler(this.OnPipeDestroyed);
		}
	}

	private void Start()
	{
		this.Reset();
		if (GameManager.instance != null && GameManager.instance.comboUI != null)
		{
			GameManager.instance.comboUI.SetComboTracker(this);
		}
	}

	private void Update()
	{
		if (!this.comboInProgress)
		{
			return;
		}
		// While the boost runs, the timer is frozen rather than reset.
		if (SuperMegaHyperBoostManager.IsSMHBActive())
		{
			return;
		}
		if (GameManager.instance.gameState != GameState.inGame)
		{
			return;
		}
		// StartCombo leaves the multiplier at 2, so during a combo this check holds and the timer
		// advances every in-game frame.
		if (this.multiplier > 1)
		{
			this.timer += Time.deltaTime;
		}
		// With the default 4-second timeout and a timer of 1, listeners receive 3 seconds
		// remaining and progress 0.25.
		if (this.timer < this.timeOutDuration)
		{
			this.onTimerChanged(this.timeOutDuration - this.timer, this.timer / this.timeOutDuration);
		}
		else
		{
			this.EndCombo(ComboTracker.ComboEndReason.TimeOut);
		}
	}

	public void Reset()
	{
		this.score = 0;
		this.multiplier = 1;
		this.maxMultiplier = 1;
		this.timer = 0f;
		this.comboInProgress = false;
	}

	private void StartCombo()
	{
		this.multiplier = 1;
		this.score = 0;
		this.timer = 0f;
		this.comboInProgress = true;
		if (this.onComboBegin != null)
		{
			this.onComboBegin();
		}
		// comboInProgress is already true here, so the score goes from 0 to 1. The next line lifts
		// the multiplier from 1 to 2, so a new combo starts at score 1 and multiplier 2.
		this.OnScoreIncreased(1);
		this.onMultiplierChanged(++this.multiplier);
		this.maxMultiplier = Mathf.Max(this.maxMultiplier, this.multiplier);
	}

	private void EndCombo(ComboTracker.ComboEndReason reason)
	{
		if (!this.comboInProgress)
		{
			return;
		}
		// Example with score 7 and multiplier 3: a timeout pays 21, a butt bank with the default
		// bonus of 10 pays (7 + 10) × 3 = 51, and a death pays 0.
		int payout = 0;
		if (reason != ComboTracker.ComboEndReason.Killed)
		{
			if (reason != ComboTracker.ComboEndReason.ButtBank)
			{
				if (reason == ComboTracker.ComboEndReason.TimeOut)
				{
					payout = this.score;
				}
			}
			else
			{
				payout = this.score + this.buttBankBonus;
			}
		}
		else
		{
			payout = 0;
		}
		payout *= this.multiplier;
		this.onComboEnd(reason, payout);
		GameManager.instance.AddDollas(payout);
		// Score and multiplier keep their last values until the next StartCombo or Reset clears
		// them.
		this.comboInProgress = false;
	}

	public void OnScoreIncreased(int scoreDelta)
	{
		if (!this.comboInProgress)
		{
			return;
		}
		this.score += scoreDelta;
		if (this.onScoreChanged != null)
		{
			// The second argument is what a timeout would pay at this moment.
			this.onScoreChanged(this.score, this.score * this.multiplier);
		}
	}

	public void OnNearDeath()
	{
		// The first qualifying event starts a combo and does not raise the multiplier a second
		// time.
		if (!this.comboInProgress)
		{
			this.StartCombo();
		}
		else
		{
			this.timer = 0f;
			// The MaxCombo stat receives the new multiplier value.
			StatsManager.UpdateStat("MaxCombo", ++this.multiplier);
			this.onMultiplierChanged(this.multiplier);
			this.maxMultiplier = Mathf.Max(this.maxMultiplier, this.multiplier);
		}
	}

	public void OnHappyEnding()
	{
		this.OnNearDeath();
		// A happy ending counts as a near-death and also adds pain through the shared PainTracker.
		PainTracker.instance.IncrementPain(PainTracker.instance.painOnHappyEnding);
	}

	public void OnButtBank()
	{
		this.EndCombo(ComboTracker.ComboEndReason.ButtBank);
	}

	public void OnPipeDestroyed()
	{
		this.OnNearDeath();
	}

	public void OnKilled()
	{
		this.EndCombo(ComboTracker.ComboEndReason.Killed);
	}

	public enum ComboEndReason
	{
		TimeOut,
		ButtBank,
		Killed
	}
}
