/*
 * Checks that run stats add up into lifetime totals kept across restarts, that leaderboards are
 * reported only when a value rises, and that achievements need all their stats, show once, queue
 * their popups and come back after a full reset. V reads a stat by its id, and Reports counts the
 * score reports sent for one board key. Run starts from the menu, waits, kills and asserts game
 * over; Start begins, or begins again keeping saved data, and waits a second.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;
using static Fresh;

public class StatsTests
{
	static float V(string id) => StatsManager.ValueForStat(id);
	static int Reports(string board) => Social.scoreReports.Count(r => r.Key == board);

	static void Run(float seconds)
	{
		Do("send ViewMenu StartGameImmediately", "wait " + seconds);
		GameManager.instance.tiplerController.Kill(KillType.noKillCam);
		Do("wait 0.1");
		Assert.Equal(GameState.gameOver, GameManager.instance.gameState);
	}

	static void Start(bool again = false)
	{
		Begin(again);
		Do("wait 1");
	}

	// Stats and leaderboards.
	[Fact]
	public void RunStatsAddUpLifetimeIsKeptAndLeaderboardsAreReportedOnlyWhenTheyRose()
	{
		Start();
		Run(2f);
		float distance = GameManager.instance.totalDistance, coins = GameManager.instance.dollasCollected;
		Assert.True(distance > 10 && coins > 0);
		Assert.Equal(distance, V("Session.Distance"));
		Assert.Equal(coins, V("Session.Coins"));
		// The distance board receives the distance truncated to a whole number, e.g. 12.7 is
		// reported as 12.
		Assert.Equal((long)distance, Social.scoreReports.Single(r => r.Key == "gp.distance").Value);

		Do("send UIGameOver Restart");
		// Restarting resets the session stats to 0 at once.
		Assert.Equal(0f, V("Session.Distance"));
		Assert.Equal(0f, V("Session.Coins"));
		Do("wait 1");
		GameManager.instance.tiplerController.Kill(KillType.noKillCam);
		Do("wait 0.1");
		float coins2 = GameManager.instance.dollasCollected;
		Assert.True(V("Session.Distance") < distance && coins2 > 0);
		// The second run is shorter, so lifetime distance stays at the first run's value while
		// lifetime coins add both runs.
		Assert.Equal(distance, V("Lifetime.Distance"));
		Assert.Equal(coins + coins2, V("Lifetime.Coins"));
		// Distance was reported once since it did not rise; coins rose and were reported twice.
		Assert.Equal(1, Reports("gp.distance"));
		Assert.Equal(2, Reports("gp.coins"));

		Start(true);
		Assert.Equal(0f, V("Session.Coins"));
		Assert.Equal(distance, V("Lifetime.Distance"));
		Assert.Equal(coins + coins2, V("Lifetime.Coins"));
		// Both starts are counted in the lifetime games started.
		Assert.Equal(2f, V("Lifetime.GamesStarted"));
	}

	[Fact]
	public void AchievementIsShownReportedAndEarnedOnceUntilResetAllProgress()
	{
		Start();
		DialogManager popup = DialogManager.instance;
		Assert.False(popup.panel.activeSelf);
		Run(1f);
		Assert.True(popup.panel.activeSelf);
		Assert.Equal("First Run", popup.titleLabel.text);
		Assert.Equal("You started a game", popup.messageLabel.text);
		Assert.Single(Social.progressReports, r => r.Key == "gp.firstrun");
		Do("wait 2.5");
		Assert.False(popup.panel.activeSelf);

		// ResetAllProgress clears lifetime stats, every achievement and the progress reports.
		Do("send UIGameOver ToMenu", "wait 1", "send ViewMenu ResetAllProgress");
		Assert.Equal(0f, V("Lifetime.Distance"));
		Assert.Equal(0f, V("Lifetime.GamesStarted"));
		Assert.All(SocialManager.instance.achievements, a => Assert.False(a.isEarned));
		Assert.Empty(Social.progressReports);

		Start(true);
		Assert.Equal(0f, V("Lifetime.Coins"));
		Do("send ViewMenu StartGameImmediately", "wait 0.5");
		// After the reset the same achievement is shown and reported again.
		Assert.Equal("First Run", DialogManager.instance.titleLabel.text);
		Assert.Single(Social.progressReports, r => r.Key == "gp.firstrun");

		Start(true);
		Do("send ViewMenu StartGameImmediately", "wait 1");
		// On the next start it stays earned and is neither shown nor reported a second time.
		Assert.True(SocialManager.instance.achievements.Single(a => a.id == "FirstRun").isEarned);
		Assert.False(DialogManager.instance.panel.activeSelf);
		Assert.Empty(Social.progressReports);
	}

	[Fact]
	public void AchievementNeedsAllItsStatsAndPopupsQueue()
	{
		Start();
		DialogManager popup = DialogManager.instance;
		// Smasher needs both the wooden and glass smash stats; combo 9 is one short of Combo
		// Master.
		StatsManager.UpdateStat("SmashWoodenPipe", 1);
		StatsManager.UpdateStat("MaxCombo", 9);
		Assert.False(popup.panel.activeSelf);
		StatsManager.UpdateStat("SmashGlassPipe", 1);
		StatsManager.UpdateStat("MaxCombo", 10);
		StatsManager.UpdateStat("MaxCombo", 3);
		// The session's max combo keeps 10 when a lower 3 arrives.
		Assert.Equal(10f, V("Session.MaxCombo"));
		Assert.Equal("Smasher", popup.titleLabel.text);
		Do("wait 3.1");
		// The two popups queue: Smasher first, Combo Master about 3 s later, then the panel
		// closes.
		Assert.Equal("Combo Master", popup.titleLabel.text);
		Do("wait 3.1");
		Assert.False(popup.panel.activeSelf);
		Assert.Equal(new[] { "gp.smasher", "gp.combo10" }, Social.progressReports.Select(r => r.Key));
	}

	// Rows naming a missing stat, or with targets that don't match their stats, are dropped and leave no
	// handler behind; a target with a decimal point reads the same under a comma-decimal locale.
	[Fact]
	public void BadSocialRowsAreDroppedAndTargetsReadTheSameInAnyLocale()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// German formatting reads a comma as the decimal mark, so "1.5" must still parse as one
		// and a half.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Begin();
			SocialManager social = SocialManager.instance;
			// Half has target 1.5 on lifetime coins; Lost names a stat that does not exist; Short
			// lists two stats but only one target.
			social.achievementsCSVFile = new TextAsset(social.achievementsCSVFile.text + "Half,gc.half,gp.half,Half,a,b,5,Lifetime.Coins,1.5\n"
				+ "Lost,gc.lost,gp.lost,Lost,a,b,5,\"Lifetime.Coins,Lifetime.Nothing\",\"1,1\"\n"
				+ "Short,gc.short,gp.short,Short,a,b,5,\"Lifetime.Coins,Lifetime.Distance\",1\n");
			// A leaderboard naming a missing stat must be dropped, leaving only the three listed.
			social.leaderboardsCSVFile = new TextAsset(social.leaderboardsCSVFile.text + "Nothing,gc.nothing,gp.nothing,Nothing,Lifetime.Nothing\n");
			Do("wait 1");
			Assert.Equal(new[] { "Distance", "Distance.Bloodmode", "Coins" }, social.leaderboards.Select(l => l.id));
			Assert.Equal(1.5f, social.achievements.Single(a => a.id == "Half").targetValues[0]);
			Assert.DoesNotContain(social.achievements, a => a.id == "Lost" || a.id == "Short");
			// One coin is below 1.5; the second reaches it and earns Half.
			StatsManager.UpdateStat("Coins", 1);
			Assert.False(social.achievements.Single(a => a.id == "Half").isEarned);
			StatsManager.UpdateStat("Coins", 1);
			Assert.True(social.achievements.Single(a => a.id == "Half").isEarned);
		}
		finally
		{
			// Restored in finally so the changed culture cannot reach other tests.
			CultureInfo.CurrentCulture = culture;
		}
	}
}
