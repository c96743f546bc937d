/*
 * Shows combo progress with labels, a timer bar, animators and sounds. A ComboTracker passes
 * itself to SetComboTracker, which attaches handlers for score, multiplier, timer, begin and end
 * events; nothing here detaches them. Start looks up, by scene object name, any label, progress
 * bar or container left unassigned. Score and multiplier changes update labels and fire animator
 * triggers. Timer changes drive a countdown label and a bar whose colour blends through three
 * colours. Combo end shows a message and the final payout.
 */
using UnityEngine;

public class ComboUI : MonoBehaviour
{
	public float monsterComboScore = 50f;

	public UILabel scoreLabel;

	public UILabel completeScoreLabel;

	public UILabel multiplierLabel;

	public UILabel timerLabel;

	public UILabel messageLabel;

	public UILabel comboLabel;

	public UIProgressBar comboTimerBar;

	public GameObject comboCompleteWidgetsContainer;

	public Color timerStartColor;

	public Color timerMidColor;

	public Color timerEndColor;

	public Animator animator;

	public Animator comboCompleteAnimator;

	public AudioClip[] comboIncreaseSounds;

	public AudioClip[] comboCompleteSounds;

	public void SetComboTracker(ComboTracker comboTracker)
	{
		comboTracker.onScoreChanged += new ComboTracker.OnScoreChangedHandler(this.OnScoreChanged);
		comboTracker.onMultiplierChanged += new ComboTracker.OnMultiplierChangedHandler(this.OnMultiplierChanged);
		comboTracker.onTimerChanged += new ComboTracker.OnTimerChangedHandler(this.OnTimerChanged);
		comboTracker.onComboBegin += new ComboTracker.OnComboBeginHandler(this.OnComboBegin);
		comboTracker.onComboEnd += new ComboTracker.OnComboEndHandler(this.OnComboEnd);
	}

	/// <summary>
	/// Returns null when no active object has the name, and otherwise whatever GetComponent
	/// returns, which is null if the object has no T.
	/// </summary>
	public T FindWidget<T>(string name) where T : Component
	{
		GameObject widgetObject = GameObject.Find(name);
		if (widgetObject != null)
		{
			return widgetObject.GetComponent<T>();
		}
		return null;
	}

	private void Start()
	{
		if (this.comboCompleteWidgetsContainer == null)
		{
			this.comboCompleteWidgetsContainer = GameObject.Find("ComboCompleteWidgets");
		}
		if (this.scoreLabel == null)
		{
			this.scoreLabel = this.FindWidget<UILabel>("ComboScoreLabel");
		}
		if (this.completeScoreLabel == null)
		{
			this.completeScoreLabel = this.FindWidget<UILabel>("ComboCompleteScoreLabel");
		}
		if (this.timerLabel == null)
		{
			this.timerLabel = this.FindWidget<UILabel>("ComboTimerLabel");
		}
		if (this.messageLabel == null)
		{
			this.messageLabel = this.FindWidget<UILabel>("ComboMessageLabel");
		}
		if (this.comboLabel == null)
		{
			this.comboLabel = this.FindWidget<UILabel>("ComboLabel");
		}
		if (this.comboTimerBar == null)
		{
			this.comboTimerBar = this.FindWidget<UIProgressBar>("ComboTimerBar");
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Turning each animator's object off and back on makes its animator start again from its
	/// default state.
	/// </summary>
	public void Reset()
	{
		this.animator.gameObject.SetActive(false);
		this.animator.gameObject.SetActive(true);
		this.comboCompleteAnimator.gameObject.SetActive(false);
		this.comboCompleteAnimator.gameObject.SetActive(true);
	}

	private void showComboMessage(string message)
	{
		this.comboCompleteAnimator.SetTrigger("Show");
		if (this.messageLabel != null)
		{
			this.messageLabel.enabled = true;
			this.messageLabel.text = message;
		}
	}

	public void OnComboBegin()
	{
		// Shows 0 on the score label when a combo begins; the tracker's own first score update
		// follows immediately.
		this.OnScoreChanged(0, 0);
		this.animator.SetTrigger("ComboStarted");
	}

	public void OnComboEnd(ComboTracker.ComboEndReason reason, int finalScore)
	{
		string message = "COMBO COMPLETE!";
		if (reason == ComboTracker.ComboEndReason.ButtBank)
		{
			message = "BUTT BANKED!";
		}
		else if (reason == ComboTracker.ComboEndReason.Killed)
		{
			message = "COMBO FAILED :(";
		}
		this.showComboMessage(message);
		this.completeScoreLabel.text = finalScore.ToString();
		// Deaths never play the completion sound. Other endings play it only when the payout is at
		// least monsterComboScore, which is 50 by default and compared as a float.
		if (reason != ComboTracker.ComboEndReason.Killed && finalScore >= this.monsterComboScore)
		{
			SoundManager.PlayRandomSFX(this.comboCompleteSounds, SFX.InGame);
		}
		this.animator.SetTrigger("ComboEnded");
	}

	public void OnScoreChanged(int baseScore, int projectedFinalScore)
	{
		if (this.scoreLabel != null)
		{
			this.scoreLabel.text = baseScore.ToString();
		}
		this.animator.SetTrigger("CoinsIncreased");
	}

	public void OnMultiplierChanged(int multiplier)
	{
		if (this.multiplierLabel != null)
		{
			this.multiplierLabel.text = "x" + multiplier;
		}
		// A new combo arrives at multiplier 2, so the increase animation starts only from the
		// third step. The sound plays on every change.
		if (multiplier > 2)
		{
			this.animator.SetTrigger("ComboIncreased");
		}
		SoundManager.PlayRandomSFX(this.comboIncreaseSounds, SFX.InGame);
	}

	public void OnTimerChanged(float timeRemaining, float progress)
	{
		if (this.timerLabel != null)
		{
			this.timerLabel.text = timeRemaining.ToString("0.00");
		}
		if (this.comboTimerBar != null)
		{
			// The bar empties as the timer runs, so progress 0.25 fills it to 0.75.
			this.comboTimerBar.value = 1f - progress;
			UI2DSprite timerSprite = this.comboTimerBar.foregroundWidget.GetComponent<UI2DSprite>();
			if (timerSprite != null)
			{
				// Progress 0.25 gives the start-to-mid blend at 0.5, and progress 0.75 gives the
				// mid-to-end blend at 0.5.
				if (progress < 0.5f)
				{
					timerSprite.color = Color.Lerp(this.timerStartColor, this.timerMidColor, progress * 2f);
				}
				else
				{
					timerSprite.color = Color.Lerp(this.timerMidColor, this.timerEndColor, (progress - 0.5f) * 2f);
				}
			}
		}
	}
}
