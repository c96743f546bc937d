/*
 * Runs the boost as a state machine that goes Idle, Intro, Main, Outro and back to Idle.
 * DoSuperMegaHyperBoost enters Intro only while in game, idle and alive; Intro pauses the player,
 * freezes game time and shows the intro animation. Main clears pain, rebuilds the level sections
 * and speeds time up. A SuperMegaHyperFinish trigger moves the machine to Outro, and Outro's ramp
 * ends in Finish, which restores the saved speed and returns to Idle. Update fades the background
 * layers each frame according to the state.
 */
using UnityEngine;

public class SuperMegaHyperBoostManager : MonoBehaviour
{
	public SuperMegaHyperBackground background;

	public SuperMegaHyperBoostManager.State state;

	/// <summary>
	/// Seconds since the last successful SetState; each state's ramp reads this value.
	/// </summary>
	public float stateTime;

	public float stateDuration;

	/// <summary>
	/// Game time factor reached during Main, which is 4× by default.
	/// </summary>
	public float timeFactor = 4f;

	[HideInInspector]
	[SerializeField]
	private Animator superMegaHyperBoostIntroAnimator;

	[HideInInspector]
	[SerializeField]
	private float effectAmount;

	[HideInInspector]
	[SerializeField]
	private float lastSpeed;

	[HideInInspector]
	public static SuperMegaHyperBoostManager instance;

	private void Start()
	{
		this.superMegaHyperBoostIntroAnimator = GameManager.instance.superMegaHyperBoostIntroAnimator;
		SuperMegaHyperBoostManager.instance = this;
		this.Reset();
	}

	private void Update()
	{
		if (!GameManager.instance || GameManager.instance.gameState != GameState.inGame)
		{
			return;
		}
		this.stateTime += Time.deltaTime;
		if (this.state == SuperMegaHyperBoostManager.State.Intro)
		{
			// At 0.25 seconds into the intro, the black layer's alpha is 0.5.
			float introDuration = 0.5f;
			if (!UltraxModeManager.IsUltraxModeEnabled())
			{
				Color color = Color.black;
				color.a = Mathf.Clamp01(this.stateTime / introDuration);
				BackgroundColorManager.SetLevelColour(BackgroundColorManager.Level.SuperMegaHyperBoost_Intro, color);
			}
		}
		else if (this.state == SuperMegaHyperBoostManager.State.Main)
		{
			float rampDuration = 0.25f;
			// Over the first 0.25 seconds, time speeds up from 1 to timeFactor; at 0.125 seconds
			// with the default of 4, it is 2.5.
			float rampProgress = Mathf.Clamp01(this.stateTime / rampDuration);
			Color mainColour = this.background.colour;
			mainColour.a = Mathf.Clamp01(this.stateTime / rampDuration);
			BackgroundColorManager.SetLevelColour(BackgroundColorManager.Level.SuperMegaHyperBoost_Main, mainColour);
			GameManager.instance.timeFactor = Mathf.Lerp(1f, this.timeFactor, rampProgress);
			CameraFollow.instance.smhbProgress = rampProgress;
		}
		else if (this.state == SuperMegaHyperBoostManager.State.Outro)
		{
			float outroDuration = 0.5f;
			float outroProgress = Mathf.Clamp01(this.stateTime / outroDuration);
			Color outroColour = this.background.colour;
			outroColour.a = 1f - outroProgress;
			BackgroundColorManager.SetLevelColour(BackgroundColorManager.Level.SuperMegaHyperBoost_Intro, new Color(0f, 0f, 0f, 0f));
			BackgroundColorManager.SetLevelColour(BackgroundColorManager.Level.SuperMegaHyperBoost_Main, outroColour);
			// Reverses the ramp over 0.5 seconds; at 0.25 seconds with the default of 4, time runs
			// at 2.5.
			GameManager.instance.timeFactor = Mathf.Lerp(this.timeFactor, 1f, outroProgress);
			CameraFollow.instance.smhbProgress = 1f - outroProgress;
			// Finish switches to Idle, so this branch runs no more after the outro ends.
			if (this.stateTime >= outroDuration)
			{
				this.Finish();
			}
		}
	}

	public void Reset()
	{
		this.SetState(SuperMegaHyperBoostManager.State.Idle);
	}

	public void SetEffectAmount(float effectAmount)
	{
		this.effectAmount = effectAmount;
	}

	public float GetEffectAmount()
	{
		// The effect amount is reported only during Main; every other state reports 0.
		if (this.state == SuperMegaHyperBoostManager.State.Main)
		{
			return this.effectAmount;
		}
		return 0f;
	}

	public void SetState(SuperMegaHyperBoostManager.State state)
	{
		// A request for the current state does nothing. If there is no player, the request is
		// dropped and both state and stateTime stay as they were.
		if (this.state == state)
		{
			return;
		}
		TiplerController tipler = TiplerController.instance;
		if (tipler == null)
		{
			return;
		}
		this.stateTime = 0f;
		this.state = state;
		if (state == SuperMegaHyperBoostManager.State.Idle)
		{
			SoundManager.PlayMusic(MusicType.Game, SoundManager.PlaybackPoint.FromLast);
			if (this.background != null)
			{
				this.background.flashColours = false;
				this.background.enabled = false;
			}
			this.superMegaHyperBoostIntroAnimator.SetBool("Show", false);
			Color color = new Color(0f, 0f, 0f, 0f);
			BackgroundColorManager.SetLevelColour(BackgroundColorManager.Level.SuperMegaHyperBoost_Intro, color);
			BackgroundColorManager.SetLevelColour(BackgroundColorManager.Level.SuperMegaHyperBoost_Main, color);
		}
		else if (state == SuperMegaHyperBoostManager.State.Intro)
		{
			if (this.background != null)
			{
				this.background.enabled = true;
			}
			tipler.Reset(false);
			// Saves the speed before the boost so that Finish can restore it.
			this.lastSpeed = GameManager.instance._currentSpeed;
			tipler.Pause();
			if (GameManager.instance)
			{
				GameManager.instance.timeFactor = 0f;
			}
			if (CameraFollow.instance)
			{
				CameraFollow.instance.EnableCloseUp(true);
			}
			if (TiplerUI.instance)
			{
				TiplerUI.instance.HyperBoostIntro();
			}
			this.superMegaHyperBoostIntroAnimator.SetBool("Show", true);
		}
		else if (state == SuperMegaHyperBoostManager.State.Main)
		{
			if (PainTracker.instance)
			{
				PainTracker.instance.ClearPain();
			}
			if (LevelGenerator.instance != null)
			{
				// Returns all sections first, so the boost section starts from an empty level.
				LevelGenerator.instance.ReturnAllSections();
				LevelGenerator.instance.StartSuperMegaHyperBoostSection();
				LevelGenerator.instance.SwapNextPieces();
			}
			if (this.background != null)
			{
				this.background.flashColours = true;
			}
			if (CameraFollow.instance)
			{
				CameraFollow.instance.EnableCloseUp(false);
			}
			if (GameManager.instance)
			{
				GameManager.instance.timeFactor = this.timeFactor;
			}
			tipler.Resume();
			tipler.transform.rotation = Quaternion.identity;
			if (TiplerUI.instance)
			{
				TiplerUI.instance.HyperBoostActivate();
			}
		}
		else if (state == SuperMegaHyperBoostManager.State.Outro)
		{
			if (TiplerUI.instance)
			{
				TiplerUI.instance.HyperBoostDeactivate();
			}
			// Resets the pain tracker on the player's object, which drops the meter straight to
			// zero instead of easing down.
			tipler.GetComponent<PainTracker>().Reset();
		}
	}

	public void DoSuperMegaHyperBoost()
	{
		if (GameManager.instance.gameState != GameState.inGame)
		{
			return;
		}
		if (this.state != SuperMegaHyperBoostManager.State.Idle)
		{
			return;
		}
		if (!TiplerController.instance.IsAlive())
		{
			return;
		}
		this.SetState(SuperMegaHyperBoostManager.State.Intro);
		StatsManager.UpdateStat("SMHB", 1f);
	}

	public void Finish()
	{
		GameManager.instance._currentSpeed = this.lastSpeed;
		this.SetState(SuperMegaHyperBoostManager.State.Idle);
	}

	public static bool IsSMHBActive()
	{
		// Every state other than Idle counts as active, Jump included; ComboTracker freezes its
		// timer while this is true.
		return SuperMegaHyperBoostManager.instance && SuperMegaHyperBoostManager.instance.state != SuperMegaHyperBoostManager.State.Idle;
	}

	public enum State
	{
		Idle,
		Intro,
		Main,
		Jump,
		Outro
	}
}
