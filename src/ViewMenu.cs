/*
 * Runs the main menu view. Three flags track what is open: the slide-out menu, the credits panel
 * and the shop. UpdateMenuBlur turns the blur on whenever any of them is set. ExpandMenu toggles
 * the slide-out menu, and the credits and shop paths call it so that the menu follows them. Shop
 * openers record lastScreen, and CloseShop reads it to undo the right changes. Costume, buy-coins
 * and wheel screens get callbacks that restore blur, the menu tab and the wheel button when they
 * close.
 */
using UnityEngine;
using System;
using Chocolate;
using System.Collections;

public class ViewMenu : View 
{
    public static ViewMenu instance;
    public ViewController viewController;
    public GameObject creditsPrefab;
	public AudioListener menuAudioListener;
	public UIShop shop;
	public GameObject socialAnimationRoot;
	public GameObject tapToStart;
	public Vector3 tapToStartStartPosition;
	public Vector3 tapToStartEndPosition;
	public UISprite openMenuTab;
	public GameObject menuToolTip;
	public Vector3 menuToolTipStart;
	public Vector3 menuToolTipEnd;
	public GameObject socialToolTip;
	public Vector3 socialToolTipStart;
	public Vector3 socialToolTipEnd;
	/// <summary>
	/// Holds "menu", "front" or "gameover", set when the shop opens; CloseShop branches on it.
	/// </summary>
	public string lastScreen = string.Empty;
	public GameObject mibeNexRoot;
	public Vector3 mibeNexStart;
	public Vector3 mibeNexEnd;
	/// <summary>
	/// Stays true until the first Show, which skips muting game sounds and restarting menu music.
	/// </summary>
	private bool firstLaunch = true;
	/// <summary>
	/// Set from shop open until CloseShop. It counts as an open overlay for blur, and it stops
	/// ExpandMenu's close sound and wheel-button return.
	/// </summary>
	private bool openingShop = false;
	public AudioClip toggleOnAudio;
	public AudioClip toggleOffAudio;
	public Animator m_wheelOfMisfortuneButton;
	private bool isMenuOpen;
	public GameObject expandMenuButton;
	public Collider closeMenuCollider;
	public Transform expandedMenuRoot;
	public Vector3 menuOpenedPosition;
	public Vector3 menuClosedPosition;
	private bool isCreditsOpen;
	public GameObject creditsRoot;
	public Vector3 creditsOpenedPosition;
	public Vector3 creditsClosedPosition;

	void Awake()
	{
		instance = this;
	}

	public override void Hide()
	{
		base.Hide();
		// The tooltip goes back to its start point so the next Animate slides in again. The named
		// loops started in Animate and the flash coroutine are stopped here.
		menuToolTip.transform.localPosition = menuToolTipStart;
		iTween.StopByName("menuToolTip");
		iTween.StopByName("socialToolTip");
		StopCoroutine("StartFlash");
	}

	public override void Show()
	{
		base.Show();
		DebugOnly.Log(System.DateTime.Now.ToString());
		if(!firstLaunch)
		{
			DebugOnly.Log("Mute everything");
			// On every Show after the first, sounds in the Game pool are stopped.
			SoundManager.instance.StopAllInPool(SoundManager.PoolType.Game);
		}
		openingShop = false;
		openMenuTab.GetComponent<Collider>().enabled = true;
		// Snaps the menu closed without a tween and clears the flags, so the next ExpandMenu call
		// opens it.
		expandedMenuRoot.localPosition = menuClosedPosition;
		isMenuOpen = false;
		closeMenuCollider.enabled = false;
		isCreditsOpen = false;
		StartCoroutine(Animate());
		if(!firstLaunch)
		{
			// Later shows restart menu music with PlaybackPoint.FromLast; the first show leaves
			// the music alone and only clears the flag.
			SoundManager.PlayMusic(MusicType.MainMenu, SoundManager.PlaybackPoint.FromLast);
		}
		else
		{
			firstLaunch = false;
		}
		menuAudioListener.enabled = true;
		shop.Hide();

		// If we haven't done the tutorial yet, hide the Wheel of Misfortune button.
		if (StatsManager.ValueForStat("Lifetime.CompletedTutorial") == 0) {
			// This class only deactivates the button here; the Show/Hide wheel methods below drive
			// the animator bool and do not reactivate the object.
			m_wheelOfMisfortuneButton.gameObject.SetActive(false);
		}
	}

	IEnumerator Animate()
	{
		iTween.MoveTo(menuToolTip, iTween.Hash("position", menuToolTipEnd, "time", 0.5f, "islocal", true));
		iTween.MoveTo(socialToolTip, iTween.Hash("position", socialToolTipEnd, "time", 0.5f, "islocal", true));
		
		// The 0.65 s wait outlasts the 0.5 s slide-in, and any leftover gap is then snapped shut
		// so the ping-pong loops start from the end positions.
		yield return new WaitForSeconds(0.65f);
		
		if(menuToolTip.transform.localPosition != menuToolTipEnd || socialToolTip.transform.localPosition != socialToolTipEnd)
		{
			menuToolTip.transform.localPosition = menuToolTipEnd;
			socialToolTip.transform.localPosition = socialToolTipEnd;
		}
		
		// Named loops so that Hide can stop them with iTween.StopByName; the menu tooltip swings
		// on x to 160 and the social tooltip on y to -85.
		iTween.MoveTo(menuToolTip, iTween.Hash("x", 160f, "time", 0.5f, "islocal", true, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad, "name", "menuToolTip"));
		iTween.MoveTo(socialToolTip, iTween.Hash("y", -85f, "time", 0.5f, "islocal", true, "looptype", iTween.LoopType.pingPong, "easetype", iTween.EaseType.easeInOutQuad, "name", "socialToolTip"));
		yield return new WaitForSeconds(3.48f);
	}

	void PlayBeep()
	{
		// Beeps only when no menu, credits panel or shop is covering the front screen.
		if (isMenuOpen == false && isCreditsOpen == false && shop.isVisible == false)
		{
			SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.Beep);
		}
	}

	IEnumerator StartFlash()
	{
		yield return new WaitForSeconds(0.2f);
		yield return new WaitForSeconds(0.2f);
		StartCoroutine("StartFlash");
	}

	public void AnimateOut()
	{
		SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.Start);
		StartCoroutine("StartFlash");
	}

	public void ExpandMenu()
	{
		if(isMenuOpen == false)
		{
			SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.OpenMenu);
			expandMenuButton.GetComponent<Collider>().enabled = false;
			iTween.MoveTo(expandedMenuRoot.gameObject, iTween.Hash("position", menuOpenedPosition, "islocal", true, "time", 0.5f));
			expandMenuButton.GetComponent<Collider>().enabled = true;
			isMenuOpen = true;
			closeMenuCollider.enabled = true;
			// The tooltip alpha fades from 1 to 0 through ChangeToolTipAlpha while the menu slides
			// open.
			iTween.ValueTo(menuToolTip, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "onupdate", "ChangeToolTipAlpha", "onupdatetarget", this.gameObject));
			menuToolTip.transform.GetChild(0).GetComponent<UISprite>().alpha = 0;	
			iTween.MoveTo(mibeNexRoot, iTween.Hash("position", mibeNexEnd, "islocal", true, "time", 0.5f));

			// Hide Wheel of misfortune.
			HideWheelOfFortuneButton();
		}
		else
		{
			// When credits or the shop triggered the close, the close sound and the wheel button
			// are skipped. For example, opening the shop from the menu closes the menu silently.
			if (isCreditsOpen == false && !openingShop)
            {
				SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.Close);
                // Show wheel of fortune.
                ShowWheelOfFortuneButton();
            }
			expandMenuButton.GetComponent<Collider>().enabled = false;
			iTween.MoveTo(expandedMenuRoot.gameObject, iTween.Hash("position", menuClosedPosition, "islocal", true, "time", 0.5f));
			expandMenuButton.GetComponent<Collider>().enabled = true;
			isMenuOpen = false;
			closeMenuCollider.enabled = false;
			iTween.ValueTo(menuToolTip, iTween.Hash("from", 0f, "to", 1f, "time", 0.5f, "onupdate", "ChangeToolTipAlpha", "onupdatetarget", this.gameObject));
			iTween.MoveTo(mibeNexRoot, iTween.Hash("position", mibeNexStart, "islocal", true, "time", 0.5f));
		}
		// Called after the flags change so the blur matches the new state.
		UpdateMenuBlur();
	}

	void UpdateMenuBlur()
	{
		if (BlurManager.instance != null)
		{
			// With credits open, ExpandMenu has closed the menu, but the blur stays on because
			// isCreditsOpen is true.
			BlurManager.instance.EnableBlur(isMenuOpen || isCreditsOpen || openingShop);
		}
	}

	void ChangeToolTipAlpha(float alpha)
	{
		menuToolTip.transform.GetChild(0).GetComponent<UISprite>().alpha = alpha;
	}

	public void ExpandCredits()
	{
		if(isCreditsOpen == false)
		{
			SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.CreditsIn);
			// The menu tab fades out over 0.2 s and its collider is turned off while credits are
			// shown.
			iTween.ValueTo(openMenuTab.gameObject, iTween.Hash("time", 0.2f, "from", 1f, "to", 0f, "onupdate", "ChangeTabAlpha", "onupdatetarget", this.gameObject));
			openMenuTab.GetComponent<Collider>().enabled = false;
			iTween.MoveTo(creditsRoot.gameObject, iTween.Hash("position", creditsOpenedPosition, "islocal", true, "time", 0.5f));
			isCreditsOpen = true;
			// Credits and menu swap places. With the menu open, this call closes it, silently
			// because isCreditsOpen is already true. Closing credits clears the flag first, so
			// ExpandMenu reopens the menu.
			ExpandMenu();
		}
		else
		{
			SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.Close);
			iTween.ValueTo(openMenuTab.gameObject, iTween.Hash("time", 0.2f, "from", 0f, "to", 1f, "onupdate", "ChangeTabAlpha", "onupdatetarget", this.gameObject));
			openMenuTab.GetComponent<Collider>().enabled = true;
			iTween.MoveTo(creditsRoot.gameObject, iTween.Hash("position", creditsClosedPosition, "islocal", true, "time", 0.5f));
			isCreditsOpen = false;
			ExpandMenu();
		}
		UpdateMenuBlur();
	}

	public void OpenGC()
	{
		SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.Tap);
		SocialManager.instance.ShowLeaderboardUI();
	}

	public IEnumerator Play()
    {
		// The tab collider is turned off for the 2 s start sequence. ToGameScreen then hides this
		// view through ChangeView, and that Hide stops the StartFlash coroutine begun by
		// AnimateOut.
		openMenuTab.GetComponent<Collider>().enabled = false;
		AnimateOut();
		yield return new WaitForSeconds(2f);

        viewController.ToGameScreen();
        // The menu listener is turned off when leaving; Show turns it back on.
        menuAudioListener.enabled = false;
		GameManager.instance.StartGame(false);
    }

	/// <summary>
	/// Same hand-off as Play, without the start sound, flash or delay.
	/// </summary>
	public void StartGameImmediately()
	{
		openMenuTab.GetComponent<Collider>().enabled = false;
		viewController.ToGameScreen();
		menuAudioListener.enabled = false;
		GameManager.instance.StartGame(false);
	}

	public void OpenHowToPlay()
	{
		SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.TutorialIn);

		// Plays the tutorial sound and then toggles the slide-out menu.
		ExpandMenu();
	}

	public void OpenShopFromMenu()
	{
		openingShop = true;
		lastScreen = "menu";
		OpenShop(UIShop.Screens.menu);
	}

	public void OpenShopFromFrontScreen()
	{
		openingShop = true;
		lastScreen = "front";
		// This path never reaches ExpandMenu, so the blur is switched on directly instead of
		// through UpdateMenuBlur.
		BlurManager.instance.EnableBlur(true);
		OpenShop(UIShop.Screens.front);
		HideWheelOfFortuneButton();
	}

	public void OpenShop(UIShop.Screens prevScreen)
	{
		SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.ShopIn);

		// Stops this view's coroutines, such as Animate and StartFlash, before the shop takes
		// over.
		StopAllCoroutines();
		// Slides the social panel to local x -2000; CloseShop brings it back to 0.
		iTween.MoveTo(socialAnimationRoot, iTween.Hash("time", 0.5f, "islocal", true, "x", -2000f));
		iTween.ValueTo(openMenuTab.gameObject, iTween.Hash("time", 0.2f, "from", 1f, "to", 0f, "onupdate", "ChangeTabAlpha", "onupdatetarget", this.gameObject));

		if (prevScreen == UIShop.Screens.menu)
		{
			// The menu is open at this point, so ExpandMenu closes it. Because openingShop is set,
			// it does so silently and UpdateMenuBlur keeps the blur on.
			ExpandMenu();
		}
		else if (prevScreen == UIShop.Screens.gameOver)
		{
			// Game-over only records lastScreen, so CloseShop neither toggles the menu nor
			// restores the wheel button.
			lastScreen = "gameover";
		}
		
		shop.gameObject.SetActive(true);
		shop.AnimateShop(prevScreen);
		iTween.ValueTo(menuToolTip, iTween.Hash("from", 1f, "to", 0f, "time", 0.5f, "onupdate", "ChangeToolTipAlpha", "onupdatetarget", this.gameObject));
	}

	/// <summary>
	/// Only a shop opened from the menu re-toggles the menu; from the front screen the wheel button
	/// comes back, and from game-over the menu is left as is.
	/// </summary>
	public void CloseShop()
	{
		openingShop = false;
		// openingShop is cleared first, so the ExpandMenu call below plays its close-branch logic
		// normally if needed and the blur check ignores the shop.
		iTween.MoveTo(socialAnimationRoot, iTween.Hash("time", 0.4f, "islocal", true, "x", 0f));

		if(lastScreen == "menu")
		{
			ExpandMenu();
		}
		else if(lastScreen == "front")
		{
			// Brings back the wheel button hidden by OpenShopFromFrontScreen.
			ShowWheelOfFortuneButton();
		}

		// The tab fades back in over 0.5 s, while OpenShop faded it out over 0.2 s.
		iTween.ValueTo(openMenuTab.gameObject, iTween.Hash("time", 0.5f, "from", 0f, "to", 1f, "onupdate", "ChangeTabAlpha", "onupdatetarget", this.gameObject));
		// From the menu path, ExpandMenu has reopened the menu, so the blur stays on. From the
		// front screen, no flag is set and the blur goes off.
		UpdateMenuBlur();
	}

	void ChangeTabAlpha(float alpha)
	{
		openMenuTab.alpha = alpha;
	}
	
	public void TwitterButton()
	{
		SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.Tap);
	}

	public IEnumerator OpenMibeNex()
    {
		SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.TCButton);
		yield return new WaitForSeconds(0.5f);
        // Records the visit in stats before the browser opens.
        StatsManager.UpdateStat("VisitMibeNexDotCom", 1);
        Application.OpenURL("http://www.studio.example/");
    }

	public void ResetAllProgress()
	{
		UserManager.instance.ResetAll();
		SocialManager.instance.ResetAllAchievements();
		StatsManager.instance.ResetAll();
		// After the managers reset, PlayerPrefs.DeleteAll removes every stored key.
		PlayerPrefs.DeleteAll();
	}

	public void AddLoadsOfMoney()
	{
		// Adds 1,000,000 to the user's balance.
		UserManager.instance.AddDollas(1000000);
	}

	public static void PlayToggleSFX(bool on)
	{
		// A static entry point that does nothing while no menu instance exists.
		if (instance) {
			SoundManager.PlaySFX(on ? instance.toggleOnAudio : instance.toggleOffAudio, SFX.UserInterface, 1.0f);			
		}
	}

	private void OnCostumesScreenClosed(bool success) 
	{
		BlurManager.instance.EnableBlur(false);
		// This toggles the tab's UISprite component, not its collider as the shop and credits
		// paths do.
		openMenuTab.enabled = true;

		// Restore Wheel of Misfortune button.
		ShowWheelOfFortuneButton();
	}

	public void OpenCostumesScreen() {
		// Returns before touching the blur, the tab or the wheel button when the screen is absent.
		if (CostumesScreen.instance == null) {
			return;
		}

		CostumesScreen.instance.Show(OnCostumesScreenClosed);

		BlurManager.instance.EnableBlur(true);
		openMenuTab.enabled = false;

		// Hide wheel of fortune.
		HideWheelOfFortuneButton();
	}

	private void OnBuyCoinsScreenClosed(bool success) 
	{
		BlurManager.instance.EnableBlur(false);
		openMenuTab.enabled = true;
	}

	public void OpenBuyCoinsScreen() {
		if (BuyCoinsScreen.instance == null) {
			return;
		}

		BuyCoinsScreen.instance.Show(OnBuyCoinsScreenClosed);

		BlurManager.instance.EnableBlur(true);
		openMenuTab.enabled = false;
	}

	public void PlayVideoAdForWheelToken() {
		// A successful ad grants one token, counted in both the total and the free stat, and opens
		// the wheel. A failed ad leaves the menu as it is.
		AdManager.instance.PlayIncentivisedVideoAd(delegate(bool result) {
			if (result) {
				StatsManager.UpdateStat("WheelOfMisfortuneTokens", 1);
				StatsManager.UpdateStat("WheelOfMisfortuneTokens.Free", 1);
				ToWheelOfMisfortune();
			}
		});
	}

	public void ToWheelOfMisfortune() {
		// The menu hides first, and the wheel's callback shows it again whatever result it
		// reports. With no wheel instance, the menu stays hidden.
		Hide();
		if (ViewWheelOfMisfortune.instance != null) {
			ViewWheelOfMisfortune.instance.Show(delegate(bool result) {
				Show();
			});
		}
	}

	public void HideWheelOfFortuneButton() {
		// Both wheel-button methods only set the animator's "Show" bool.
		m_wheelOfMisfortuneButton.SetBool("Show", false);
	}

	public void ShowWheelOfFortuneButton() {
		m_wheelOfMisfortuneButton.SetBool("Show", true);
	}
}
