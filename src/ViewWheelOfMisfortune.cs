/*
 * Runs the wheel-of-misfortune overlay. Show fills the wheel sections with items, moves the wheel
 * onto the UI camera, animates it in and starts music. The wheel's spin events drive the rest. A
 * spin start reshuffles the items. A finished spin shows the won item in a popup and then
 * activates it, hiding the wheel when the item returns to the game or no full spin is left. Hide
 * only flips the animator flag. OnHideComplete and InvokeCompletedCallback finish the hide and
 * report backToGame to the caller, and both are public and not called within this class.
 */
using System.Collections.Generic;
using UnityEngine;

public class ViewWheelOfMisfortune : View
{
	public static ViewWheelOfMisfortune instance;

	public Camera uiCamera;
	public SpinnyWheel spinnyWheel;
	public SpinnyWheelSectionCheck sectionCheck;
	public Vector3 startPos;

	public List<MisfortuneItem> items = new List<MisfortuneItem>();
	public int randomChanceOfFreeSpin = 3;

	Animator animator;

	public GameObject skipButton;

	public AudioClip[] introSound;
	public AudioClip wonItemSound;

	/// <summary>
	/// Holds what the last won item's Activate returned; it is passed to the completion callback.
	/// </summary>
	bool backToGame = false;
	System.Action<bool> completedCallback;

	delegate void OnHideCompletedHandler();
	event OnHideCompletedHandler OnHideCompleted;

	void Start()
	{
		// The instance is set in Start, so callers running earlier see null, which ViewMenu checks
		// for.
		instance = this;
		animator = GetComponent<Animator>();

		spinnyWheel.onStartedSpin += OnStartedSpin;
		spinnyWheel.onCompletedSpin += OnCompletedSpin;

		startPos = transform.position;
		// base.Hide is used here because this class's Hide override only drives the animator.
		base.Hide();
	}

	void Update()
	{
	}

	/// <summary>
	/// Example: with 8 sections and enabled items A, B and C, random duplicates are added until
	/// there are 8 entries. Each section then draws one entry and removes it, so every enabled item
	/// lands on at least one section.
	/// </summary>
	private void BuildItems()
	{
		List<MisfortuneItem> availableItems = new List<MisfortuneItem>();
		for (int i = 0; i < items.Count; ++i) {
			if (items[i].enabled) {
				availableItems.Add(items[i]);
			}
		}

		// cannot win revive when player is alive
		if (GameManager.instance.gameState == GameState.inGame) {
			int reviveIdx = -1;
			for (int i = 0; i < availableItems.Count; ++i) {
				MisfortuneItem item = availableItems[i];
				if (item.type == MisfortuneItem.Type.Revive) {
					reviveIdx = i;
					break;
				}
			}

			if (reviveIdx != -1) {
				availableItems.RemoveAt(reviveIdx);
			}
		}

		int numOfSections = spinnyWheel.sections.Length;
		// With no available items nothing is drawn, so the sections are left empty below.
		while (availableItems.Count > 0 && availableItems.Count < numOfSections) {
			int randIdx = UnityEngine.Random.Range(0, availableItems.Count);
			// Duplicates are drawn from the growing list, so an item already copied is more likely
			// to be copied again.
			availableItems.Add(availableItems[randIdx]);
		}

		// With more items than sections, for example 10 items and 8 sections, 2 random items are
		// left off the wheel.
		for (int i = 0; i < numOfSections; ++i) {
			MisfortuneItem item = null;
			if (availableItems.Count > 0) {
				int randIdx = UnityEngine.Random.Range(0, availableItems.Count);
				item = availableItems[randIdx];
				availableItems.RemoveAt(randIdx);
			}
			spinnyWheel.sections[i].SetItem(item);
		}
	}

	public bool CheckCanSpin()
	{
		bool canSpin = spinnyWheel.CanDoFullSpin();
		// An active tutorial blocks spinning even when a full spin is available.
		canSpin &= !TutorialManager.instance.IsTutorialEnabled();
		return canSpin;
	}

	public void Show(System.Action<bool> callback)
	{
		BuildItems();

		gameObject.SetActive(true);
		skipButton.SetActive(false);

		// Each Show replaces the stored callback.
		completedCallback = callback;
		base.Show();

		// Move the wheel onto the UI camera.
		Vector3 cameraPosition = uiCamera.transform.position;
		transform.position = cameraPosition;

		if (animator != null)
		{
			animator.SetBool("Show", true);
		}

		spinnyWheel.DoLittleSpin();
		// Reset so that a wheel closed without a win reports false.
		backToGame = false;

		if (ViewGameScreen.instance) {
			ViewGameScreen.instance.UpdateReviveWidgets();
		}

		SoundManager.PlayMusic(MusicType.WheelOfMisfortune, SoundManager.PlaybackPoint.FromStart);
		SoundManager.PlayRandomSFX(introSound, SFX.UserInterface);
	}

	public void OnShowComplete()
	{
	}

	public void OnAskFreeSpinComplete(string result)
	{
		// "NAH" closes the wheel; any other result plays the ad for a free spin.
		if (result == "NAH") {
			Hide();
		} else {
			PlayVideoForFreeSpin();
		}
	}

	public override void Hide()
	{
		// The override does not call base.Hide; that happens in OnHideComplete.
		if (animator != null)
		{
			animator.SetBool("Show", false);
		}
	}

	public void InvokeCompletedCallback()
	{
		// The event is raised first, then the caller's callback runs with backToGame.
		if (OnHideCompleted != null) {
			OnHideCompleted();
		}

		if (completedCallback != null) {
			completedCallback(backToGame);
		}
	}

	public void OnHideComplete()
	{
		base.Hide();
	}

	public void SpinWheel()
	{
		if (spinnyWheel) {
			spinnyWheel.DoFullSpin();
		}
	}

	public void PlayVideoForFreeSpin()
	{
		if (animator) {
			// The buttons stay hidden until OnVideoCompleted runs, whatever the result.
			animator.SetBool("HideButtons", true);
		}

		AdManager.instance.PlayIncentivisedVideoAd(delegate(bool result) {
			OnVideoCompleted(result);
		});
	}

	public void OnVideoCompleted(bool success)
	{
		// Only a successful video grants the spin and hides the skip button; the buttons come back
		// either way.
		if (success) {
			AddFreeSpin();
			skipButton.SetActive(false);
		}

		if (animator) {
			animator.SetBool("HideButtons", false);
		}
	}

	public void AddFreeSpin()
	{
		StatsManager.UpdateStat("WheelOfMisfortuneTokens", 1);
		StatsManager.UpdateStat("WheelOfMisfortuneTokens.Free", 1);
	}


	public void OnStartedSpin()
	{
		// The items are reshuffled at every spin start, so the sections change before the wheel
		// lands.
		BuildItems();

		if (animator) {
			animator.SetBool("HideButtons", true);
		}
	}

	public void OnCompletedSpin()
	{
		skipButton.SetActive(false);

		// The won item comes from the section that owns the object hit by the section check.
		SpinnyWheelSection section = sectionCheck.hitSection.GetComponentInParent<SpinnyWheelSection>();
		section.item.Prepare();
		string displayText = section.item.GetDisplayText();

		SoundManager.PlaySFX(wonItemSound, SFX.UserInterface);

		DialogManager.instance.ShowPopUpDialog(new DialogDesc{
			title = "You won",
			icon = section.item.icon,
			message = displayText + "!",
			duration = 2f,
			resultCallback = delegate(string result) {
				// The popup's result string is ignored; closing it always activates the won item.
				OnWonItemCompleted(section.item);
			}
		});
	}

	void OnWonItemCompleted(MisfortuneItem item)
	{
		backToGame = item.Activate();
		// The wheel hides when the item sends play back to the game or no further full spin is
		// possible. Otherwise the buttons return for another spin.
		if (backToGame || !spinnyWheel.CanDoFullSpin())
		{
			Hide();
		}
		else if (animator)
		{
			animator.SetBool("HideButtons", false);
		}
	}

	public void CloseItemWon()
	{
	}

	public void HideGameCamera()
	{
		if (GameManager.instance) {
			// Both camera methods do nothing when no GameManager exists.
			GameManager.instance.EnableMainCamera(false);
		}
	}

	public void ShowGameCamera()
	{
		if (GameManager.instance) {
			GameManager.instance.EnableMainCamera(true);
		}
	}
}
