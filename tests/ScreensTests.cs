/*
 * Drives the game through the static Fresh helpers, passing command strings such as send, wait and
 * key to Do, then checks pause, sound and music, pooled sounds, ultra mode and the revive offer
 * against the singletons' state. Each test starts from Menu or Begin. Begin(again: true) is used
 * where a test checks what is kept for the next start, and the assertions read saved values back
 * after it. Die is shared by the death tests: it kills the player without a kill cam, waits a
 * tenth of a second, then runs any commands it is given.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

public class ScreensTests
{
	/// <summary>
	/// With no arguments, only the kill and the short wait happen, as in the first revive test;
	/// otherwise the given commands run after the wait, so they act on the state the death left.
	/// </summary>
	static void Die(params string[] then)
	{
		Player.Kill(KillType.noKillCam);
		Do("wait 0.1");
		Do(then);
	}

	/// <summary>
	/// Both properties read the singleton on every use, so after a restart they reach whatever
	/// instance is current.
	/// </summary>
	static GameManager Game => GameManager.instance;
	static TiplerController Player => TiplerController.instance;

	// Pause and resume.
	[Fact]
	public void PauseFreezesTheRunAndResumeRestoresIt()
	{
		Menu();
		Do("send ViewMenu StartGameImmediately", "wait 1");
		Animator anim = Player.GetComponent<Animator>();
		RotateObject fan = new GameObject("Fan").AddComponent<RotateObject>();
		// Each pair is a pause command and then a resume command: the first pauses by message and
		// resumes by key o, the second pauses by key p and resumes by message.
		foreach (string[] pair in new[] { new[] { "send ViewGameScreen DoPause", "key o" }, new[] { "key p", "send ViewGameScreen Resume" } })
		{
			Do(pair[0]);
			// Taken just after pausing; after 2.1 s every one of these values must be unchanged,
			// which shows distance, movement, animation, speed-up and the stand-alone rotator all
			// stop.
			float distance = Game.totalDistance, x = Player.transform.position.x, progress = Game.gameSpeedProgress;
			Quaternion turn = fan.transform.rotation;
			Do("wait 2.1");
			Assert.Equal(GameState.paused, Game.gameState);
			Assert.Equal(distance, Game.totalDistance);
			Assert.Equal(x, Player.transform.position.x);
			Assert.Equal(0, anim.speed);
			Assert.Equal(progress, Game.gameSpeedProgress);
			Assert.Equal(turn, fan.transform.rotation);
			// The pause panel is shown only when the pause came by message; pausing by key p
			// leaves it hidden.
			Assert.True(ViewGameScreen.instance.pausePanel.activeSelf == pair[0].StartsWith("send"));
			Do(pair[1], "wait 0.5");
			Assert.Equal(GameState.inGame, Game.gameState);
			Assert.False(ViewGameScreen.instance.pausePanel.activeSelf);
			Assert.Equal(1, anim.speed);
			// The rotator turning again after resume shows it follows the game state, not just the
			// time scale.
			Assert.NotEqual(turn, fan.transform.rotation);
			Assert.True(Game.totalDistance > distance);
		}
	}

	// Sound and music.
	[Fact]
	public void SoundSettingsAreKeptAndMusicFollowsTheScreens()
	{
		Begin();
		SoundManager sound = SoundManager.instance;
		AudioSource music = sound.musicAudioSource;
		Do("wait 1");
		// The intro sting plays first and does not loop; by 3 s the looping menu music has taken
		// over.
		Assert.Equal(MusicType.IntroSting, sound.GetCurrentMusicType());
		Assert.False(music.loop);
		Do("wait 2");
		Assert.Equal(MusicType.MainMenu, sound.GetCurrentMusicType());
		Assert.True(music.isPlaying && music.loop);
		// Kept so that, after a run and a return to the menu, the menu music can be shown to
		// resume where it left off, to one decimal place.
		float menuTime = music.time;

		Do("send TutorialManager EnableTutorial false", "send ViewMenu StartGameImmediately", "wait 1");
		Assert.Equal(MusicType.Game, sound.GetCurrentMusicType());
		Die("wait 3", "send UIGameOver ToMenu");
		Assert.Equal(MusicType.MainMenu, sound.GetCurrentMusicType());
		Assert.Equal(menuTime, music.time, 1);

		// Ultra mode halves the pitch, so 0.5 s of waiting moves the music on by only 0.25 s:
		// menuTime + 0.25.
		Do("send UltraxModeManager ToggleUltraxMode", "wait 0.5");
		Assert.Equal(0.5f, music.pitch);
		Assert.Equal(menuTime + 0.25f, music.time, 1);

		Do("send ViewMenu ExpandMenu");
		Assert.True(sound.isInstancePlaying(SoundType.OpenMenu));
		// Once both SFX and music are off, expanding the menu again must play neither the open
		// sound nor the close sound.
		Do("send SoundManager EnableSFX false", "send SoundManager EnableMusic false", "send ViewMenu ExpandMenu");
		Assert.False(sound.isInstancePlaying(SoundType.OpenMenu) || sound.isInstancePlaying(SoundType.Close));
		// The singleton is fetched again after the restart because a new SoundManager exists; the
		// checks then show both settings were saved and applied on load.
		Begin(again: true);
		Do("wait 2");
		sound = SoundManager.instance;
		Assert.False(sound.IsMusicEnabled() || SoundManager.IsSFXEnabled());
		Assert.True(sound.IsMuted(SoundManager.PoolType.UI) && sound.IsMuted(SoundManager.PoolType.Game));
		Assert.Equal(0, sound.musicAudioSource.volume + sound.sfxUserInterfaceAudioSource.volume);
		// The pinball machine's own AudioSource follows the SFX setting as well, at 0 while SFX
		// are off.
		Assert.Equal(0, PinballMachine.instance.GetComponent<AudioSource>().volume);
		// Turning SFX back on unmutes only the UI pool check made here and brings the pinball
		// machine's volume back to 1.
		Do("send SoundManager EnableSFX true");
		Assert.False(sound.IsMuted(SoundManager.PoolType.UI));
		Assert.Equal(1, PinballMachine.instance.GetComponent<AudioSource>().volume);
	}

	// Pooled sounds: a stop, pause, volume or pitch reaches the copies that are taken and playing, and a
	// sound returned early is not returned again by its timed return.
	[Fact]
	public void PooledSoundsAreReturnedOnceAndTakenCopiesFollowStopPauseVolumeAndPitch()
	{
		Menu();
		SoundManager sound = SoundManager.instance;
		// The first pool; its children are the Tap copies that the assertions below count.
		SoundPool ui = sound.pools[0];
		var tap = new List<SoundType> { SoundType.Tap };
		// Collected from the pool's children before any are taken, so the array holds every Tap
		// copy the pool owns.
		Sound[] taps = ui.GetComponentsInChildren<Sound>().Where(s => s.soundType == SoundType.Tap).ToArray();

		// Toggling SFX off and on while the menu sounds play stops sounds early; after 1.5 s their
		// timed returns have fired, and a sound returned twice would show up as a duplicate in the
		// pool.
		Do("send ViewMenu ExpandMenu", "send SoundManager EnableSFX false", "send SoundManager EnableSFX true", "wait 1.5");
		Assert.Equal(ui.pool.Distinct().Count(), ui.pool.Count);

		// One play per copy, so every Tap copy is taken at once and all of them must follow the
		// changes below.
		foreach (Sound _ in taps) sound.Play(SoundManager.PoolType.UI, SoundType.Tap);
		sound.ChangeVolume(SoundManager.PoolType.UI, SoundType.Tap, 0.3f);
		sound.ChangePitch(0.5f, SoundManager.PoolType.UI);
		// Each taken copy must carry both changes: volume 0.3 and pitch 0.5.
		Assert.All(taps, t => Assert.Equal((0.3f, 0.5f), (t.sound.volume, t.sound.pitch)));
		sound.PauseSound(tap, SoundManager.PoolType.UI);
		Assert.False(sound.isInstancePlaying(SoundType.Tap));
		sound.UnPauseSounds();
		Assert.All(taps, t => Assert.True(t.sound.isPlaying));
		sound.Stop(SoundManager.PoolType.UI, SoundType.Tap);
		Assert.False(sound.isInstancePlaying(SoundType.Tap));
		// After 2.5 s the timed returns have run; the pool must hold each Tap copy exactly once,
		// no more and no fewer than it owned.
		Do("wait 2.5");
		Assert.Equal(ui.pool.Distinct().Count(), ui.pool.Count);
		Assert.Equal(taps.Length, ui.pool.Count(s => s.soundType == SoundType.Tap));
	}

	// Ultra mode.
	[Fact]
	public void UltraModeIsSavedAndMakesRunsHarder()
	{
		Menu();
		Do("send UltraxModeManager ToggleUltraxMode");
		Begin(again: true);
		Do("wait 2");
		// Kept while ultra mode is on, so the same material can be checked again after it is
		// switched off.
		Material sky = UltraxModeManager.instance.backgroundSprites[0].sharedMaterial;
		Assert.True(UltraxModeManager.IsUltraxModeEnabled());
		Assert.Equal(Color.white, sky.GetColor("_OverlayCol"));

		Do("send ViewMenu StartGameImmediately", "wait 0.1");
		// In ultra mode pipes get a black overlay while collectables get a white one.
		Assert.Equal(Color.black, Object.FindObjectOfType<NormalPipe>().spriteRenderer.sharedMaterial.GetColor("_OverlayCol"));
		Assert.Equal(Color.white, Object.FindObjectOfType<Collectable>().visual.GetComponent<SpriteRenderer>().sharedMaterial.GetColor("_OverlayCol"));
		// The ultra run starts at speed 85 (checked to one decimal) with the time scale at 1.1 (to
		// three decimals).
		Assert.Equal(85f, Game.currentSpeed, 1);
		Assert.Equal(1.1f, Time.timeScale, 3);
		Do("wait 1.5");
		// After 1.5 s the generated sections include medium or hard ones and no easy ones.
		Assert.Contains(LevelGenerator.instance.sections, s => s.ContainsAttribute(SectionAttribute.medium) || s.ContainsAttribute(SectionAttribute.hard));
		Assert.DoesNotContain(LevelGenerator.instance.sections, s => s.ContainsAttribute(SectionAttribute.easy));
		Die("wait 3");
		// The score is the distance rounded up, e.g. 123.2 gives 124; it goes only to the ultra
		// table, leaving the normal one at 0.
		int score = Mathf.CeilToInt(Game.totalDistance);
		Assert.Equal(score.ToString(), UIGameOver.instance.highscoreLabel.text);
		Assert.Equal(score, PlayerPrefs.GetInt(Const.ultrahighscore));
		Assert.Equal(0, PlayerPrefs.GetInt(Const.highscore));

		// Switching ultra off saves 0 under "ultrax", clears the sky overlay to transparent black,
		// and Highscore then shows the normal table, still 0.
		Do("send UIGameOver ToMenu", "send UltraxModeManager ToggleUltraxMode");
		Assert.Equal(0, PlayerPrefs.GetInt("ultrax"));
		Assert.Equal(new Color(0, 0, 0, 0), sky.GetColor("_OverlayCol"));
		Assert.Equal(0, UserManager.instance.Highscore);

		// Each table's highscore is loaded again at the next start.
		Begin(again: true);
		// After the restart, switching ultra back on must show the ultra score saved in the
		// earlier run.
		Do("wait 2", "send UltraxModeManager ToggleUltraxMode");
		Assert.Equal(score, UserManager.instance.Highscore);
	}

	// The revive offer after a death: taken, declined, and what it needs.
	[Fact]
	public void DeathOffersReviveThenGameOver()
	{
		Menu();
		// One continue item and 300 dollas make the first revive, priced at 250, affordable.
		UserManager.AddInventoryItem(InventoryItem.Item.ContinueOption, 1);
		UserManager.instance.AddDollas(300);
		Do("send ViewMenu StartGameImmediately", "wait 1");
		Die();
		Assert.Equal(GameState.gameOver, Game.gameState);
		Assert.True(ViewGameScreen.instance.revivePanel.activeInHierarchy);
		Assert.Equal("250", ViewGameScreen.instance.reviveCostLabel.text);
		int dollas = UserManager.instance.Dollas;
		// The run's dollas are already banked at death: the balance is the 300 given plus what the
		// run collected.
		Assert.True(Game.dollasCollected > 0 && dollas == 300 + Game.dollasCollected);

		// Accepting takes exactly 250 from the banked balance and returns to play.
		Do("send ViewGameScreen AcceptRevive", "wait 1");
		Assert.Equal(dollas - 250, UserManager.instance.Dollas);
		Assert.Equal(GameState.inGame, Game.gameState);
		Assert.True(Player.IsAlive() && Player.isLanded);
		// The player resumes alive and landed on a pipe with no rotation.
		Assert.Equal(Quaternion.identity, Player.pipeRaycastHit.collider.transform.rotation);
		float distance = Game.totalDistance;
		Do("wait 0.5");
		Assert.True(Game.totalDistance > distance);

		// The second death's offer is declined, leading to the game-over panel.
		Die("send ViewGameScreen DeclineRevive", "wait 3");
		Assert.False(ViewGameScreen.instance.revivePanel.activeInHierarchy);
		Assert.True(UIGameOver.instance.panel.activeInHierarchy);
		int score = Mathf.CeilToInt(Game.totalDistance);
		Assert.Equal(score.ToString(), UIGameOver.instance.scoreLabel.text);
		Assert.Equal(score, PlayerPrefs.GetInt(Const.highscore));
		Assert.Equal(0, PlayerPrefs.GetInt(Const.ultrahighscore));
		// The money before the revive is banked once: saved is what was left after paying plus the run's money since.
		Assert.Equal(300 - 250 + Game.dollasCollected, UserManager.instance.Dollas);
		// The game-over label shows only the dollas collected this run, not the balance.
		Assert.Equal(Game.dollasCollected.ToString(), UIGameOver.instance.dollasLabel.text);
	}

	[Fact]
	public void ReviveNeedsTheItemTheDollasAndAPriceLeft()
	{
		Menu();
		UserManager.instance.AddDollas(1000);
		Do("send ViewMenu StartGameImmediately", "wait 2.5");
		// With no continue item the revive panel never opens and the game-over panel follows; the
		// first run sets a highscore above 0.
		Die("wait 3");
		Assert.False(ViewGameScreen.instance.revivePanel.activeSelf);
		int best = UserManager.instance.Highscore;
		Assert.True(UIGameOver.instance.panel.activeSelf && best > 0);

		UserManager.AddInventoryItem(InventoryItem.Item.ContinueOption, 1);
		// Three deaths, each revived, use up the cheaper revives.
		Do("send UIGameOver Restart", "wait 0.2");
		Die("send ViewGameScreen AcceptRevive", "wait 0.2");
		Die("send ViewGameScreen AcceptRevive", "wait 0.2");
		Die("send ViewGameScreen AcceptRevive", "wait 0.2");
		int dollas = UserManager.instance.Dollas;
		// At the fourth death the panel still opens, but the balance is now below the 1000 price.
		Assert.True(dollas < 1000 && ViewGameScreen.instance.revivePanel.activeSelf);
		// The label pair reads price 1000 with 1 revive left.
		Assert.Equal("1000 1", ViewGameScreen.instance.reviveCostLabel.text + " " + ViewGameScreen.instance.revivesLeftLabel.text);
		Assert.Equal(GameState.gameOver, Game.gameState);
		// With another 1000 added, accepting must take exactly 1000, leaving the balance as it was
		// before the top-up.
		UserManager.instance.AddDollas(1000);
		Do("send ViewGameScreen AcceptRevive", "wait 0.2");
		Assert.Equal(dollas, UserManager.instance.Dollas);
		Assert.Equal(GameState.inGame, Game.gameState);
		// After the last revive a further death offers none and goes straight to game over.
		Die("wait 3");
		Assert.False(ViewGameScreen.instance.revivePanel.activeSelf);
		Assert.True(UIGameOver.instance.panel.activeSelf);
		// The short revived runs must leave the first run's highscore in place, both in memory and
		// in the saved prefs.
		Assert.Equal(best, UserManager.instance.Highscore);
		Assert.Equal(best, PlayerPrefs.GetInt(Const.highscore));
	}
}
