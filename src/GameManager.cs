/*
 * Runs one session of an endless side-scrolling run: it starts and restarts runs, ramps speed and
 * time scale over time, tracks distance and coins, and routes a death through the kill cam, the
 * wheel of misfortune, revive or game over. StartGame resets every collaborating singleton, spawns
 * or reuses the player, and applies bought items before raising OnGameStart. Update drives the
 * intro camera, speed ramp, distance stats, token spawns and the kill-cam countdown each frame.
 * FixedUpdate shifts the whole world back toward zero once the player passes resetPhysicsDistance,
 * and _totalDistanceOverflow keeps the reported distance continuous across those shifts. Pause and
 * resume save and restore time factor, animator speeds and HUD state, and must be called as a
 * pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour
{
	public const int LATEST_SAVE_VERSION = 1;

	private int maxSaveVersion = 1;
	private int minSaveVersion = 1;

	/// <summary>
	/// Set in Awake, so other scripts can reach it only after this component has awoken.
	/// </summary>
	public static GameManager instance;

	public GameObject normalTipler;
	private GameObject tiplerObj;
	public TiplerController tiplerController;

	public Transform startingPoint;

	/// <summary>
	/// Scales the reported speed. Update only applies the time scale while it is above zero, and
	/// FixedUpdate skips world shifting when it is zero.
	/// </summary>
	public float timeFactor = 1f;
	public int coinMultiplier = 1;

	public int dollasCollected;
	/// <summary>
	/// Part of dollasCollected already added to the user's wallet. Each death adds only the
	/// difference, so revives never pay the same coins twice.
	/// </summary>
	private int dollasBanked;
	private float previousTimeFactor;
	public float highscore;

	public static bool isFreemium = true;

	public float startSpeed = 20f;
	public float maxSpeed = 150f;
	public bool leanBackModifierEnabled = false;
	/// <summary>
	/// Current lean-back multiplier. Update eases it between 1 and leanBackModifierMax while the
	/// boost is owned.
	/// </summary>
	public float leanBackModifier = 1.0f;
	public float leanBackModifierMax = 2.0f;
	public float leanBackModifierAcceleration = 2.0f;
	public float leanBackModifierDecceleration = 1.0f;
	public float startTimeScale = 1f;
	public float maxTimeScale = 1.2f;
	public float currentTimeScale = 1f;
	public float _currentSpeed;
	/// <summary>
	/// Sum of every world shift made in FixedUpdate. Added back to the player's local x to give the
	/// true distance.
	/// </summary>
	private float _totalDistanceOverflow;
	private float _totalDistance;

	public float multiplier = 1f;

	public float happyEndingSlowdown = 0.1f;

	public bool haveDucked;
	public bool haveUsedPowerup;

	public event OnDollaCollectedHandler onDollaCollected;

	public static event OnGameStartHandler OnGameStart;

	public static event OnGameOverHandler OnGameOver;

	public static event OnSpeedChangeHandler OnSpeedChange;

	public static event OnAchievementHandler OnAchieve;

	/// <summary>
	/// Run progress from 0 to 1. Speed and time scale are both lerped from it, so changing it
	/// changes both.
	/// </summary>
	public float gameSpeedProgress = 0f;

	private GameState _gameState;

	public PowerUpType currentPowerUp;

	public DateTime gameStartTime;
	private float speedIncrementTimer = 0f;
	public float durationBetweenSpeedIncrements = 3f;
	public float durationTillMaxSpeed = 60f;

	private float beforePauseTimeScale = 1f;

	public float introTime = 0f;
	public float introFadeInDuration = 0.5f;
	public float introZoomOutDuration = 0.5f;
	public float killCamDuration = 0.3f;
	public GameObject mainMenuScene;
	public Camera mainCamera;
	/// <summary>
	/// Culling mask captured in Start. EnableMainCamera restores it, so Start must have run first.
	/// </summary>
	private int mainCameraCullingMask = 0;
	public Camera hudCamera;

	/// <summary>
	/// Cost of each revive in order. Its length is the revive limit for one run.
	/// </summary>
	public int[] reviveCosts;
	public int numRevives;

	/// <summary>
	/// Counts down in Update after a death that uses the kill cam. Reaching zero calls
	/// KillCamComplete.
	/// </summary>
	public float killCamTimer = 0f;

	public float coinSoundVol = 0.25f;

	public Animator pinballMachine;
	public Animator superMegaHyperBoostIntroAnimator;
	public ComboUI comboUI;
	public AudioClip coinSound;
	public AudioClip introCutsceneSound;

	public CameraShake cameraShake;

	private Stat smhbStat;
	private Stat questionMarksStat;

	public float resetPhysicsDistance = 5000f;

	public int misfortuneTokenDistance = 500;
	public Transform misfortuneTokenPrefab;
	/// <summary>
	/// Divisors for the random token roll: a value of 3 gives a one-in-three chance when a distance
	/// boundary is crossed.
	/// </summary>
	public int misfortuneTokenChance = 3;
	public int misfortuneTokenChanceFreemium = 5;
	public MisfortuneToken misfortuneToken;

	private ViewWheelOfMisfortune wheelOfMisfortune;
	private UserManager userManager;

	public delegate void OnGameStartHandler(bool isRestart);

	public delegate void OnGameOverHandler();

	public delegate void OnSpeedChangeHandler();

	public delegate void OnAchievementHandler();

	public delegate void OnDollaCollectedHandler(int amount);

	public static Action<GameState> sigGameStateChanged;

	public float currentSpeed
	{
		get
		{
			// Effective speed, for example 20 raw × 1 time factor × 1.5 lean-back = 30.
			return _currentSpeed * this.timeFactor * leanBackModifier;
		}
	}

	public float totalDistance
	{
		get
		{
			return _totalDistance;
		}
	}


	public GameState gameState
	{
		get
		{
			return this._gameState;
		}
	}

	/// <summary>
	/// Cleared once the scene is known to have a main menu or the first auto-start has run.
	/// </summary>
	private bool firstRun = true;

	private void Awake ()
	{
		GameManager.instance = this;

		int screenWidthRes = Screen.width;
		int screenHeightRes = Screen.height;

		// Halves both sides until half the width is no longer above 1280. For 3840×2160 this gives
		// 1920×1080, keeping the aspect ratio.
		while (screenWidthRes / 2 > 1280)
		{
			screenWidthRes /= 2;
			screenHeightRes /= 2;
		}

		Screen.SetResolution(screenWidthRes, screenHeightRes, true);
	}

	private void OnEnable ()
	{
		// Each subscription here has a matching removal in OnDisable, so a disabled manager gets
		// no kickback or happy-ending callbacks.
		TiplerController.OnKickback += new TiplerController.OnKickedBackHandler(OnKickback);
		ComboEventMonitor.onHappyEnding += new ComboEventMonitor.OnHappyEndingHandler(OnHappyEnding);
	}

	private void OnDisable ()
	{
		TiplerController.OnKickback -= new TiplerController.OnKickedBackHandler(OnKickback);
		ComboEventMonitor.onHappyEnding -= new ComboEventMonitor.OnHappyEndingHandler(OnHappyEnding);
	}

	private void Start ()
	{
		Application.targetFrameRate = 60;

		mainCameraCullingMask = mainCamera.cullingMask;

		// The stored minimum is written back unchanged, or the latest version if none was stored,
		// while the maximum is always overwritten with the latest version.
		maxSaveVersion = PlayerPrefs.GetInt("maxSaveVersion", LATEST_SAVE_VERSION);
		minSaveVersion = PlayerPrefs.GetInt("minSaveVersion", LATEST_SAVE_VERSION);

		PlayerPrefs.SetInt("minSaveVersion", minSaveVersion);
		PlayerPrefs.SetInt("maxSaveVersion", LATEST_SAVE_VERSION);

		hudCamera.enabled = false;

		// A single token instance is created once and reused. It is hidden until
		// SpawnMisfortuneToken places it.
		misfortuneToken = GameObject.Instantiate(misfortuneTokenPrefab).GetComponent<MisfortuneToken>();
		misfortuneToken.transform.parent = transform;
		misfortuneToken.gameObject.SetActive(false);

		if (StatsManager.instance != null)
		{
			smhbStat = StatsManager.instance.GetStatById("Session.SMHB");
			questionMarksStat = StatsManager.instance.GetStatById("Session.QuestionMarks");
		}

		// old PlayerPrefs check
		int oldHighscore = PlayerPrefs.GetInt(Const.highscore, 0);
		// Moves a highscore stored in PlayerPrefs into the stats system, but only while the
		// lifetime stat is still zero, so it cannot be applied twice.
		if (oldHighscore > 0 && StatsManager.ValueForStat("Lifetime.Distance") == 0)
		{
			StatsManager.UpdateStat("Distance", oldHighscore);
		}

		int oldHighscoreUltra = PlayerPrefs.GetInt(Const.ultrahighscore, 0);
		if (oldHighscoreUltra > 0 && StatsManager.ValueForStat("Lifetime.Distance.Bloodmode") == 0)
		{
			StatsManager.UpdateStat("Distance.Bloodmode", oldHighscoreUltra);
		}

		wheelOfMisfortune = ViewWheelOfMisfortune.instance;
		userManager = UserManager.instance;
	}

	void OnApplicationPause (bool pauseStatus)
	{
		if (gameState == GameState.inGame && ViewGameScreen.instance)
		{
			ViewGameScreen.instance.DoPause();
		}
	}

	public void ShowPinballMachine ()
	{
		pinballMachine.SetBool("Show", true);

		if (SocialManager.instance != null)
		{
			SocialManager.instance.Authenticate();
		}
	}

	private void InitTipler ()
	{
		if (tiplerObj == null)
		{
			// The player is instantiated on first use only. Later calls reset and move the
			// existing object.
			tiplerObj = Instantiate(normalTipler, startingPoint.position, Quaternion.identity) as GameObject;
			tiplerObj.transform.parent = this.transform.parent;
			tiplerController = tiplerObj.GetComponent<TiplerController>();

			CameraFollow.instance.target = tiplerObj.transform;
		}

		TiplerController tipler = tiplerController;
		tipler.Reset();

		Vector3 tiplerPos = GameManager.instance.startingPoint.position;
		// Placed half a unit above the starting point.
		tiplerPos.y += 0.5f;
		tipler.transform.position = tiplerPos;

		TiplerUI.instance.Reset();
	}

	private void OnHappyEnding ()
	{
		// With a slowdown of 0.1, progress 0.6 drops to 0.54, so speed and time scale fall on the
		// next Update.
		this.gameSpeedProgress *= 1f - happyEndingSlowdown;
	}

	public void StartGame (bool isRestart)
	{
		// Stops coroutines again after InitTipler, so none started during the reset carries into
		// the new run.
		base.StopAllCoroutines();
		if (UserManager.instance)
		{
			leanBackModifierEnabled = UserManager.GetInventoryItemAmount(InventoryItem.Item.LeanBackBoost) > 0;
			useGoldPipes = UserManager.GetInventoryItemAmount(InventoryItem.Item.GoldenPipes) > 0;
		}
		bool tutorialEnabled = TutorialManager.instance.IsTutorialEnabled();
		LevelGenerator.instance.ReturnAllSections();
		LevelGenerator.instance.GenerateInitialPieces(tutorialEnabled);

		if (UISuperTiplerTap.instance != null)
		{
			UISuperTiplerTap.instance.Hide();
		}
		CameraShake.instance.Reset();
		BackgroundColorManager.instance.Reset();

		DebugOnly.Log("Start Game");
		multiplier = 1f;
		haveUsedPowerup = false;
		haveDucked = false;
		introTime = 0f;

		if (SoundManager.instance != null && !isRestart)
		{
			SoundManager.instance.StopAllInPool(SoundManager.PoolType.Game);
		}

		// Must come before CheckPurchases, which writes magnet and jump settings into
		// tiplerController.
		InitTipler();

		base.StopAllCoroutines();
		CheckPurchases();

		currentPowerUp = PowerUpType.none;
		Time.timeScale = 1f;
		foreach (Animator itemAnimator in FindObjectsOfType<Animator>())
		{
			itemAnimator.StopPlayback();
			itemAnimator.speed = 1f;
		}

		SoundManager.PlayMusic(MusicType.Game, SoundManager.PlaybackPoint.FromStart);

		_totalDistance = 0f;
		_totalDistanceOverflow = 0f;
		_currentSpeed = startSpeed;
		currentTimeScale = startTimeScale;
		gameSpeedProgress = 0f;

		// Starts at the halfway point: with the defaults, speed 85 and time scale 1.1, and the
		// ramp continues from progress 0.5.
		if (UltraxModeManager.IsUltraxModeEnabled())
		{
			// mid speed due to game challenge
			_currentSpeed = Mathf.Lerp(startSpeed, maxSpeed, 0.5f);
			currentTimeScale = Mathf.Lerp(startTimeScale, maxTimeScale, 0.5f);
			gameSpeedProgress = 0.5f;
		}

		BackgroundGenerator.instance.Reset();
		timeFactor = 1;
		CameraFollow.instance.Reset();
		SetGameState(GameState.inGame);
		dollasCollected = 0;
		dollasBanked = 0;
		gameStartTime = DateTime.UtcNow;
		speedIncrementTimer = 0f;

		if (ViewController.instance != null)
		{
			ViewController.instance.viewGameScreen.Reset();
			ViewController.instance.viewGameScreen.HidePause();
		}

		if (SuperMegaHyperBoostManager.instance != null)
		{
			SuperMegaHyperBoostManager.instance.Reset();
		}

		ScreenFade.instance.FadeIn(0.5f);
		BlurManager.instance.EnableBlur(false);
		PainTracker.instance.onStartGame();
		ComboTracker.instance.Reset();
		comboUI.Reset();

		numRevives = 0;

		TutorialManager.instance.Reset();

		StatsManager.OnNewSession();

		killCamTimer = 0;

		EnableHUD(true);
		OnMainMenuExit();

		SoundManager.PlaySFX(introCutsceneSound, SFX.InGame, 1f);

		StatsManager.UpdateStat("GamesStarted", 1);

		misfortuneToken.gameObject.SetActive(false);

		// Raised last, so listeners see a fully reset run.
		if (GameManager.OnGameStart != null)
		{
			GameManager.OnGameStart(isRestart);
		}
	}

	private void SpawnMisfortuneToken ()
	{
		if (misfortuneToken == null)
		{
			return;
		}

		Bounds bounds = mainCamera.OrthographicBounds();

		// Placed at the right edge of the camera view, plus the camera's follow offset, at the
		// player's depth.
		Vector3 pos = new Vector3(bounds.max.x, bounds.center.y, tiplerController.transform.position.z);
		pos.x += CameraFollow.instance.offsetX;
		misfortuneToken.gameObject.SetActive(true);
		misfortuneToken.SpawnAt(pos);
	}

	private Vector3 GetSafeToSpawnPos (Vector3 pos)
	{
		// find flat part of pipe bottom
		float raycastStep = 1f;
		int numSame = 5;
		// Begins ten units behind the target, because the loop steps forward one unit before each
		// ray.
		pos.x -= raycastStep * numSame * 2;
		int numSameCounter = 0;

		LayerMask layerMask = LayerMask.NameToLayer("Pipe");
		RaycastHit2D raycastResult;
		float y = 0;
		do
		{
			pos.x += raycastStep;
			// The ray is cast straight down from pos. Revive raises pos by 100 first, so the ray
			// starts above the pipes.
			raycastResult = Physics2D.Raycast(pos, -Vector2.up, float.PositiveInfinity);
			// A hit counts only if it is on the pipe layer and unrotated, and its y is within 0.1
			// of the first hit in the run. Any other result restarts the count.
			if (raycastResult.collider != null && raycastResult.collider.gameObject.layer == layerMask
			    && raycastResult.collider.transform.rotation == Quaternion.identity)
			{
				if (numSameCounter == 0)
				{
					numSameCounter++;
					y = raycastResult.collider.transform.position.y;
				}
				else
				{
					if (Mathf.Abs(y - raycastResult.collider.transform.position.y) < 0.1f)
					{
						numSameCounter++;
					}
					else
					{
						numSameCounter = 0;
					}
				}
			}
			else
			{
				numSameCounter = 0;
			}
		} while (numSameCounter < numSame);

		// step back to middle of flat section
		pos.x -= 2 * raycastStep;

		float minYGap = 0.1f;
		// Rests the player's collider on top of the last pipe hit, with a 0.1 gap.
		pos.y = raycastResult.collider.bounds.max.y + TiplerController.instance.col.radius + minYGap;

		return pos;
	}

	public void Revive ()
	{
		base.StopAllCoroutines();

		Time.timeScale = 1;
		float height = 100;
		Vector3 revivePos = TiplerController.instance.positionAtDeath;
		revivePos.y += height;
		revivePos = GetSafeToSpawnPos(revivePos);
		TiplerController.instance.transform.position = revivePos;

		TiplerController.instance.Reset(true);
		TiplerUI.instance.Reset(true);

		// Same animator reset as StartGame, undoing any pause or death playback.
		foreach (Animator itemAnimator in FindObjectsOfType<Animator>())
		{
			itemAnimator.StopPlayback();
			itemAnimator.speed = 1f;
		}
		SetGameState(GameState.inGame);

		SwitchToGameMusic();

		EnableHUD(true);

		numRevives++;
	}

	public void SwitchToGameMusic ()
	{
		if (SuperMegaHyperBoostManager.instance && SuperMegaHyperBoostManager.instance.state != SuperMegaHyperBoostManager.State.Idle)
		{
			SoundManager.PlayMusic(MusicType.SMHBMusic, SoundManager.PlaybackPoint.FromCurrent);
		}
		else
		{
			SoundManager.PlayMusic(MusicType.Game, SoundManager.PlaybackPoint.FromCurrent);
		}
	}

	public int GetReviveCost ()
	{
		// With three costs and three revives used, this returns -1, meaning no revive is
		// available.
		if (numRevives < reviveCosts.Length)
		{
			return reviveCosts[numRevives];
		}

		return -1;
	}

	public int GetNumRevivesRemaining ()
	{
		return reviveCosts.Length - numRevives;
	}

	public void CheckPurchases ()
	{
		if (UserManager.instance != null)
		{
			InventoryItem inventoryItem;

			// check for item: magnet
			bool hasMagnet = UserManager.instance.GetInventoryItem(InventoryItem.Item.MoneyMagnet, out inventoryItem);
			tiplerController.EnableMagnet(hasMagnet);

			// check for item: double cash
			bool hasDoubleCash = UserManager.instance.GetInventoryItem(InventoryItem.Item.DoubleMoney, out inventoryItem);
			// Owned double money gives 2. A consumed transient double then doubles that, so both
			// together give 4. The transient item is used up on each call.
			coinMultiplier = hasDoubleCash ? 2 : 1;

			if (UserManager.ConsumeItem(InventoryItem.Item.TransientDoubleMoney, 1))
			{
				coinMultiplier *= 2;
			}

			// check for item: double jump
			bool hasDouble = UserManager.instance.GetInventoryItem(InventoryItem.Item.DoubleJump, out inventoryItem);
			tiplerController.maxInAirJumps = hasDouble ? 2 : 1;
		}
	}

	public bool CanDoubleJump ()
	{
		if (UserManager.instance == null)
		{
			// With no user manager, double jump is allowed.
			return true;
		}
		InventoryItem inventoryItem;
		return UserManager.instance.GetInventoryItem(InventoryItem.Item.DoubleJump, out inventoryItem);
	}

	public void OnTiplerKilled (KillType killType)
	{
		StatsManager.UpdateStat("RunsCompleted", 1);
		if (UltraxModeManager.IsUltraxModeEnabled())
		{
			StatsManager.UpdateStat("Bloodmode", 1);
		}

		if (UserManager.instance != null)
		{
			// Adds only coins not yet banked. With 120 collected, then a revive and death at 150,
			// the wallet gets 120, then 30.
			UserManager.instance.AddDollas(instance.dollasCollected - dollasBanked);
			dollasBanked = dollasCollected;

			int bestCombo = PlayerPrefs.GetInt("bestCombo", 1);
			bestCombo = Mathf.Max(bestCombo, ComboTracker.instance.maxMultiplier);
			PlayerPrefs.SetInt("bestCombo", bestCombo);
		}

		if (killType == KillType.noKillCam)
		{
			KillCamComplete();
		}
		else
		{
			// Other kill types wait killCamDuration of scaled time, counted down in Update, before
			// KillCamComplete.
			killCamTimer = killCamDuration;
		}
	}

	public void KillCamComplete ()
	{
		EnableHUD(false);
		SetGameState(GameState.gameOver);

		// The wheel is offered first when it can be spun. Revive or game over follows only if the
		// wheel reports false.
		if (wheelOfMisfortune && wheelOfMisfortune.CheckCanSpin())
		{
			ToWheelOfMisfortune();
		}
		else
		{
			ToReviveOrGameOver();
		}
	}

	private void ToReviveOrGameOver ()
	{
		InventoryItem inventoryReviveItem;
		// A revive is offered only while revives remain and the user owns the continue option.
		if (numRevives < reviveCosts.Length && userManager != null && userManager.GetInventoryItem(InventoryItem.Item.ContinueOption, out inventoryReviveItem))
		{
			ToRevive();
		}
		else
		{
			GameOver();
		}
	}

	public void ToWheelOfMisfortune ()
	{
		if (ViewWheelOfMisfortune.instance != null)
		{
			ViewWheelOfMisfortune.instance.Show(result =>
			{
				// A true result takes neither path here.
				if (!result)
				{
					ToReviveOrGameOver();
				}
			});
		}
	}

	public void ToRevive ()
	{
		// Stores the time factor and fires OnGameOver. Revive itself is a separate public call.
		previousTimeFactor = timeFactor;
		if (SoundManager.instance != null)
		{
			SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.Revive);
		}

		if (GameManager.OnGameOver != null)
		{
			GameManager.OnGameOver();
		}
	}

	public void GameOver ()
	{
		if (AdManager.IsEnabled() && !TutorialManager.instance.IsTutorialEnabled())
		{
			// The game over screen is shown after the ad finishes, whatever result it returns.
			AdManager.instance.PlayInterstitialVideoAd(result =>
			{
				ShowGameOverScreen();
			});
		}
		else
		{
			ShowGameOverScreen();
		}
	}

	public void ShowGameOverScreen ()
	{
		if (UserManager.instance)
		{
			// Rounded up, so 1234.2 units scores 1235.
			int score = Mathf.CeilToInt(this.totalDistance);
			UserManager.HighScoreTable highScoreTable = UserManager.HighScoreTable.Normal;
			if (UltraxModeManager.IsUltraxModeEnabled())
			{
				highScoreTable = UserManager.HighScoreTable.Ultra;
			}

			UserManager.instance.SetScore(score, highScoreTable);
		}

		if (SocialManager.instance)
		{
			SocialManager.instance.OnGameOver();
		}

		if (UIGameOver.instance)
		{
			UIGameOver.instance.Show();
		}
	}

	public void PauseGame ()
	{
		// A second pause call does nothing, so the saved time factor and time scale are not
		// overwritten.
		if (this.gameState == GameState.paused)
		{
			return;
		}

		if (currentPowerUp == PowerUpType.slowmo)
		{
			// Only slowmo stores its time scale for ResumeGame.
			this.beforePauseTimeScale = Time.timeScale;
			Time.timeScale = 1;
		}
		this.tiplerController.Pause();
		this.SetGameState(GameState.paused);

		this.previousTimeFactor = this.timeFactor;

		BlurManager.instance.EnableBlur(true);
		foreach (Animator itemAnimator in FindObjectsOfType<Animator>())
		{
			// Animators using unscaled time keep running, so UI animations still play while
			// paused.
			if (itemAnimator.updateMode != AnimatorUpdateMode.UnscaledTime)
			{
				itemAnimator.speed = 0;
			}
		}
		foreach (RotateObject rotatingThing in FindObjectsOfType<RotateObject>())
		{
			rotatingThing.enabled = false;
		}

		EnableHUD(false);
	}

	public void ResetMusic ()
	{
		SoundManager.instance.StopAllInPool(SoundManager.PoolType.Game);
		SoundManager.instance.StopAllInPool(SoundManager.PoolType.UI);
	}

	public void ResumeGame ()
	{
		// Only a paused game resumes. Any other state returns early.
		if (this.gameState != GameState.paused)
		{
			return;
		}
		if (currentPowerUp == PowerUpType.slowmo)
		{
			Time.timeScale = this.beforePauseTimeScale;
		}
		this.SetGameState(GameState.inGame);
		this.timeFactor = this.previousTimeFactor;


		//go through all the animators and un-pause their animations
		foreach (Animator itemAnimator in FindObjectsOfType<Animator>())
		{
			if (itemAnimator.updateMode != AnimatorUpdateMode.UnscaledTime)
			{
				itemAnimator.speed = 1;
			}
		}
		foreach (RotateObject rotatingThing in FindObjectsOfType<RotateObject>())
		{
			rotatingThing.enabled = true;
		}

		BlurManager.instance.EnableBlur(false);

		this.tiplerController.Resume();

		if (SoundManager.instance != null)
		{
			SoundManager.instance.UnPauseSounds();
		}

		EnableHUD(true);
	}

	private void Update ()
	{
		Bounds bounds = mainCamera.OrthographicBounds();
		if (this.firstRun)
		{
			// With no root object named MainScene there is no menu, so the run starts by itself as
			// soon as the level pool is ready. Until then Update returns early each frame while in
			// the init state.
			if (GameObject.Find("/MainScene") == null)
			{
				switch (this.gameState)
				{
					case GameState.init:
						if (LevelPool.instance != null && LevelPool.instance.isReady)
						{
							StartGame(false);
							firstRun = false;
						}
						return;
				}
			}
			else
			{
				firstRun = false;
			}
		}

		// Keys r, p, o and c restart, pause, resume and save a screenshot to the persistent data
		// path.
		if (Input.GetKeyDown("r"))
		{
			StartGame(true);
		}

		if (Input.GetKeyDown("p"))
		{
			PauseGame();
		}

		if (Input.GetKeyDown("o"))
		{
			ResumeGame();
		}


		if (Input.GetKeyDown("c"))
		{
			string path = Application.persistentDataPath + "/Screenshot.png";
			Application.CaptureScreenshot(path);
			DebugOnly.Log("Captured screenshot to " + path);
		}

		if (this.gameState == GameState.inGame)
		{
			if (introTime < introFadeInDuration + introZoomOutDuration)
			{
				float introProgress = 1;
				introTime += Time.deltaTime;

				if (introTime >= introFadeInDuration)
				{
					// Progress stays 1 during the fade, then falls to 0 over the zoom. At 0.75
					// seconds with both durations at 0.5, it is 1 − 0.25/0.5 = 0.5.
					introProgress = Mathf.Clamp01(1f - (introTime - introFadeInDuration) / introZoomOutDuration);
				}

				CameraFollow.instance.introProgress = introProgress;
			}

			speedIncrementTimer += Time.deltaTime;
			// Each step adds 3/60 = 0.05 with the defaults, so about twenty steps reach full
			// speed. At 0.05, speed is lerp(20, 150) = 26.5.
			if (speedIncrementTimer > durationBetweenSpeedIncrements)
			{
				speedIncrementTimer = 0;
				gameSpeedProgress += durationBetweenSpeedIncrements / durationTillMaxSpeed;
				gameSpeedProgress = Mathf.Clamp01(gameSpeedProgress);
			}

			float oldTotalDistance = _totalDistance;

			currentTimeScale = Mathf.Lerp(startTimeScale, maxTimeScale, gameSpeedProgress);
			// Speed is recomputed from progress every frame; SetCurrentSpeed moves progress to
			// match, so its changes last.
			_currentSpeed = Mathf.Lerp(startSpeed, maxSpeed, gameSpeedProgress);
			// True distance is the accumulated shift plus the player's local x from the start
			// point.
			_totalDistance = _totalDistanceOverflow + ((TiplerController.instance.col.transform.position.x) - startingPoint.position.x);

			// True when the distance crosses a token interval: with an interval of 500, 498 → 503
			// gives 0 and 1, which differ.
			bool spawnMF = ((int)oldTotalDistance / misfortuneTokenDistance != (int)_totalDistance / misfortuneTokenDistance);
			if (spawnMF)
			{
				// A new token is allowed only if the current one is hidden or has left the camera
				// on the left.
				spawnMF &= !misfortuneToken.isActiveAndEnabled || misfortuneToken.transform.position.x < bounds.min.x;
			}
			if (spawnMF)
			{
				spawnMF &= !SuperMegaHyperBoostManager.IsSMHBActive();
			}
			if (spawnMF)
			{
				int tokenChanceDivisor = isFreemium ? misfortuneTokenChanceFreemium : misfortuneTokenChance;
				// Range with integer arguments excludes the upper bound, so a divisor of 5 gives a
				// one-in-five chance.
				spawnMF &= UnityEngine.Random.Range(0, tokenChanceDivisor) == 0;
			}
			if (spawnMF)
			{
				SpawnMisfortuneToken();
			}

			StatsManager.UpdateStat("Distance", _totalDistance);
			// These distance stats grow only while no boost or question mark has been used in this
			// session.
			if (smhbStat != null && smhbStat.value < 1)
			{
				StatsManager.UpdateStat("Distance.NoSMHB", _totalDistance);
			}
			if (questionMarksStat != null && questionMarksStat.value < 1)
			{
				StatsManager.UpdateStat("Distance.NoSurprise", _totalDistance);
			}
			if (UltraxModeManager.IsUltraxModeEnabled())
			{
				StatsManager.UpdateStat("Distance.Bloodmode", _totalDistance);
			}

			if (killCamTimer > 0)
			{
				killCamTimer -= Time.deltaTime;
				if (killCamTimer <= 0)
				{
					KillCamComplete();
				}
			}
		}

		if (gameState == GameState.inGame && leanBackModifierEnabled)
		{
			bool leanBackMod = tiplerController.isLanded && tiplerController.isDucked;
			float targetLeanBack = leanBackMod ? leanBackModifierMax : 1.0f;
			float duration = leanBackMod ? leanBackModifierAcceleration : leanBackModifierDecceleration;
			// Moves a fraction deltaTime/duration of the gap each frame. At 60 fps with a duration
			// of 2, that is 1/120 of the remaining gap.
			leanBackModifier += (targetLeanBack - leanBackModifier) * (Time.deltaTime / duration);
		}

		if (this.gameState == GameState.inGame && this.timeFactor > 0)
		{
			// Time scale is set every frame, so any other Time.timeScale change lasts only until
			// the next Update.
			Time.timeScale = this.currentTimeScale;
		}
		else
		{
			Time.timeScale = 1f;
		}
	}

	void ShiftPosition (Transform transform, float offset)
	{
		Vector3 pos = transform.position;
		pos.x -= offset;
		transform.position = pos;
	}

	public void TranslateWorldParticles (ParticleSystem ps, Vector3 delta)
	{
		// The buffer is sized to the maximum, and only the first countAlive entries are moved and
		// written back.
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[ps.maxParticles];
		int countAlive = ps.GetParticles(particles);
		for (int i = 0; i < countAlive; i++)
		{
			particles[i].position += delta; 
		}
		ps.SetParticles(particles, countAlive);
	}

	private void FixedUpdate ()
	{
		bool doPhysCheck = true;
		// No shift happens during the boost or while the time factor is zero.
		doPhysCheck &= !SuperMegaHyperBoostManager.IsSMHBActive();
		doPhysCheck &= this.timeFactor > 0;
		if (doPhysCheck && tiplerController)
		{
			if (tiplerController.transform.position.x > resetPhysicsDistance)
			{
				// Normalize back to a small offset from zero
				// all queries in the scene like raycast and distance calcs need to work with tiny numbers so everything's consistent
				float shiftOffset = tiplerController.transform.position.x;
				// At x 5001 the overflow grows by 5001 and the player moves to x 0, so the
				// distance in Update stays the same.
				_totalDistanceOverflow += shiftOffset;
				Vector3 delta = new Vector3(-shiftOffset, 0, 0);

				// Everything positioned in world space must move by the same delta, or it would
				// drift away from the player after the shift.
				BackgroundGenerator.instance.Translate(delta);
				// loop over all level sections in scene and translate to account for shift
				foreach (LevelSection section in LevelGenerator.instance.sections)
				{
					section.transform.Translate(delta);
				}

				var pos = tiplerController.transform.position;
				tiplerController.transform.position = pos + delta;

				// global time-relative world singleton fx translate
				TiplerUI.instance.pineapple.transform.Translate(delta);
				misfortuneToken.transform.Translate(delta);
				TranslateWorldParticles(TiplerUI.instance.splash, delta);
				TranslateWorldParticles(tiplerController.waterSpray.GetComponent<ParticleSystem>(), delta);

				CameraFollow.instance.Translate(delta);
			}
		}
	}

	private void SetGameState (GameState newState)
	{
		if (this._gameState != newState)
		{
			// The state-change signal fires only on a real change, so setting the same state twice
			// stays silent.
			this._gameState = newState;
			if (sigGameStateChanged != null)
			{
				sigGameStateChanged(newState);
			}
		}
	}

	public void AddDollas (int numDollas)
	{
		this.dollasCollected += numDollas;
	}

	public void CollectableCollected (CollectableType type)
	{
		if (type == CollectableType.normal)
		{
			// Question marks give 10 coins × multiplier, so 40 when both double-money items are
			// active.
			DollaCollected(1 * coinMultiplier);
		}
		else if (type == CollectableType.questionMark)
		{
			StatsManager.UpdateStat("QuestionMarks", 1);
			DollaCollected(10 * coinMultiplier);
		}
		else if (type == CollectableType.misfortuneToken)
		{
			StatsManager.UpdateStat("WheelOfMisfortuneTokens", 1);
		}
	}

	public void DollaCollected (int amount)
	{
		StatsManager.UpdateStat("Coins", amount);
		SoundManager.PlaySFX(this.coinSound, SFX.InGame, coinSoundVol);
		this.AddDollas(amount);
		if (this.onDollaCollected != null)
		{
			this.onDollaCollected(amount);
		}
	}

	private void OnKickback (float kickback)
	{
		// The check and the reduction both use the raw speed. A kickback of 4 takes 6 off, but the
		// result never goes below startSpeed.
		if (_currentSpeed - kickback * 1.5f > startSpeed)
		{
			SetCurrentSpeed(_currentSpeed - kickback * 1.5f);
		}
		else
		{
			SetCurrentSpeed(startSpeed);
		}
	}

	public void ReduceSpeedDueToQuestionMarkAction ()
	{
		// lerp half-way back to starting speed
		SetCurrentSpeed(Mathf.Lerp(_currentSpeed, startSpeed, 0.5f));
	}

	public IEnumerator PausableYield (float pTime)
	{
		var time = pTime;

		// Counts pTime down with scaled frame time, waits while paused, and continues while time
		// is at or above zero, so it can run one frame past pTime.
		while (time >= 0)
		{
			time -= Time.deltaTime;

			while (this.gameState == GameState.paused)
			{
				yield return new WaitForFixedUpdate();
			}

			yield return new WaitForEndOfFrame();
		}
	}

	public Coroutine _synch (float pTime)
	{
		// Started on this component, so StopAllCoroutines in StartGame or Revive cancels it.
		return this.StartCoroutine(PausableYield(pTime));
	}

	public void SetCurrentSpeed (float speed)
	{
		_currentSpeed = speed;
		// Maps speed back to progress: 85 gives (85 − 20)/130 = 0.5. The result is clamped to 0–1,
		// so speeds outside the range pin the ramp at its ends.
		gameSpeedProgress = Mathf.Clamp01((speed - startSpeed) / (maxSpeed - startSpeed));
		if (OnSpeedChange != null)
		{
			OnSpeedChange();
		}
	}

	public void OnMainMenuEnter ()
	{
		if (this.mainMenuScene != null)
		{
			this.mainMenuScene.SetActive(true);
		}

		hudCamera.enabled = false;

		if (TiplerUI.instance)
		{
			TiplerUI.instance.Reset();
		}

		if (LevelGenerator.instance != null)
		{
			LevelGenerator.instance.gameObject.SetActive(false);
		}
		if (BackgroundGenerator.instance != null)
		{
			BackgroundGenerator.instance.gameObject.SetActive(false);
		}

		BackgroundColorManager.instance.Reset();

		misfortuneToken.gameObject.SetActive(false);

		// Disables the level and background generators and the token, so nothing in the run keeps
		// updating behind the menu.
		SetGameState(GameState.inMenu);
	}

	public void OnMainMenuExit ()
	{
		if (this.mainMenuScene != null)
		{
			this.mainMenuScene.SetActive(false);
		}

		hudCamera.enabled = true;

		if (LevelGenerator.instance != null)
		{
			LevelGenerator.instance.gameObject.SetActive(true);
		}

		if (BackgroundGenerator.instance != null)
		{
			BackgroundGenerator.instance.gameObject.SetActive(true);
		}
	}

	public void EnableHUD (bool enable)
	{
		// Active gestures are finished before the gesture object is toggled, so none is left half
		// done.
		GesturesManager.instance.FinishActiveGestures();
		GesturesManager.instance.gameObject.SetActive(enable);

		hudCamera.enabled = enable;

		if (ViewController.instance != null)
		{
			ViewController.instance.viewGameScreen.EnableHUDElements(enable);
		}
	}

	public void EnableMainCamera (bool enable)
	{
		if (mainCamera == null)
		{
			return;
		}

		// A mask of 0 makes the main camera render no layers.
		mainCamera.cullingMask = enable ? mainCameraCullingMask : 0;
	}

	/// <summary>
	/// Set in StartGame from the golden-pipes item count.
	/// </summary>
	public bool useGoldPipes;
}
