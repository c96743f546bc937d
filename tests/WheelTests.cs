/*
 * Checks the prize wheel: a token from a run, a rewarded video in the menu, spins, the prizes they
 * give, and when no spin or revive may happen. Boot starts in the menu with only one kind of prize
 * enabled, RunForToken plays until a token is collected and then dies, and Spin spins, waits for
 * the popup and returns the item under the pointer. Wheel reads the singleton on every use.
 */
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using Xunit;
using static Fresh;

public class WheelTests
{
	static ViewWheelOfMisfortune Wheel => ViewWheelOfMisfortune.instance;

	// A fresh game in the menu with the tutorial done and only prizes of one kind (or all) on the wheel.
	static void Boot(MisfortuneItem.Type? prizes = null)
	{
		Menu();
		// Null enables every prize; otherwise only items of the given type stay enabled.
		foreach (MisfortuneItem item in Wheel.items) item.enabled = prizes == null || item.type == prizes;
	}

	// A run in which a token comes every 10 m, jumping at it until it is collected; then a saw kills.
	static void RunForToken(MisfortuneItem.Type prizes)
	{
		Boot(prizes);
		Do("send ViewMenu StartGameImmediately");
		// A token every 10 m with chance 1, so one always comes.
		GameManager.instance.misfortuneTokenDistance = 10;
		GameManager.instance.misfortuneTokenChance = GameManager.instance.misfortuneTokenChanceFreemium = 1;
		MisfortuneToken token = GameManager.instance.misfortuneToken;
		// Up to 300 steps of about one frame; the player jumps only when the token is active,
		// within 1.5 ahead and more than 1 above.
		for (int i = 0; i < 300 && !token.isCollected; i++)
		{
			Vector3 p = TiplerController.instance.transform.position, t = token.transform.position;
			bool jump = token.gameObject.activeSelf && t.x > p.x && t.x < p.x + 1.5f && t.y > p.y + 1;
			Do(jump ? "hold Jump 0" : "wait 0.017");
		}
		Assert.True(token.isCollected);
		// The token label shows a single spin.
		Assert.Equal("1\nSPIN", token.label.text);
		Assert.True(token.label.enabled);
		Assert.True(TiplerController.instance.Kill(KillType.saw));
		Do("wait 1");
		Assert.Equal(GameState.gameOver, GameManager.instance.gameState);
	}

	// Spins and waits for the won-item popup; returns the item in the section under the pointer.
	static MisfortuneItem Spin()
	{
		Do("send ViewWheelOfMisfortune SpinWheel", "wait 0.5");
		// Every section holds an enabled item, matching Boot's filter.
		Assert.True(Wheel.spinnyWheel.sections.All(s => s.item != null && s.item.enabled));
		Quaternion turning = Wheel.spinnyWheel.transform.rotation;
		Do("wait 0.1");
		Assert.NotEqual(turning, Wheel.spinnyWheel.transform.rotation);
		Assert.False(DialogManager.instance.panel.activeSelf);
		// Waits up to 3 s in 0.1 s steps for the won-item popup.
		for (int i = 0; i < 30 && !DialogManager.instance.panel.activeSelf; i++) Do("wait 0.1");
		Quaternion stopped = Wheel.spinnyWheel.transform.rotation;
		Do("wait 0.2");
		Assert.Equal(stopped, Wheel.spinnyWheel.transform.rotation);
		Vector3 pointer = Wheel.sectionCheck.transform.position;
		// The won item is the section whose icon is nearest the pointer.
		MisfortuneItem won = Wheel.spinnyWheel.sections.OrderBy(s => Vector3.Distance(s.iconRenderer.transform.position, pointer)).First().item;
		Assert.Equal(won.GetDisplayText() + "!", DialogManager.instance.messageLabel.text);
		return won;
	}

	// The prize wheel.
	[Fact]
	public void TokenFromARunSpinsTheWheelAfterDeathForAPrize()
	{
		RunForToken(MisfortuneItem.Type.Dollas);
		Assert.True(Wheel.gameObject.activeSelf);
		MisfortuneItem won = Spin();
		int dollas = UserManager.instance.Dollas;
		Do("wait 2.5");
		// The prize dollas arrive 2.5 s after the popup.
		Assert.Equal(dollas + won.amount, UserManager.instance.Dollas);
		// No token left: the wheel closes into the game-over flow.
		Do("wait 1");
		Assert.False(Wheel.gameObject.activeSelf);
		Assert.True(UIGameOver.instance.panel.activeSelf);
	}

	[Fact]
	public void RevivePrizeSendsPlayBackToTheRun()
	{
		RunForToken(MisfortuneItem.Type.Revive);
		Assert.Equal(MisfortuneItem.Type.Revive, Spin().type);
		Do("wait 2");
		Assert.Equal(GameState.inGame, GameManager.instance.gameState);
		Assert.True(TiplerController.instance.IsAlive());
		Do("wait 0.6");
		Assert.False(Wheel.gameObject.activeSelf);
	}

	[Fact]
	public void RewardedVideoInTheMenuWatchedToTheEndGivesAFreeSpin()
	{
		Boot(MisfortuneItem.Type.Item);
		// Every network closes its video early.
		AppLovin.closeEarly = Chartboost.closeEarly = Vungle.closeEarly = true;
		Do("send ViewMenu PlayVideoAdForWheelToken", "wait 0.5");
		// An early close in the menu still counts as an ad played but gives no token.
		Assert.Equal(1, SdkState.adsPlayed);
		Assert.Equal(0f, StatsManager.ValueForStat("Session.WheelOfMisfortuneTokens"));
		// On the wheel, a video closed early by any network gives the buttons back and no spin.
		Do("send ViewMenu ToWheelOfMisfortune", "wait 0.5");
		Animator wheelAnimator = Wheel.GetComponent<Animator>();
		// Six early closes on the wheel each give the buttons back without a spin.
		for (int i = 0; i < 6; i++)
		{
			Do("send ViewWheelOfMisfortune PlayVideoForFreeSpin", "wait 0.1");
			Assert.False(wheelAnimator.GetBool("HideButtons"));
		}
		Assert.Equal(0f, StatsManager.ValueForStat("Session.WheelOfMisfortuneTokens"));
		Do("send ViewWheelOfMisfortune OnAskFreeSpinComplete NAH", "wait 1");
		AppLovin.closeEarly = Chartboost.closeEarly = Vungle.closeEarly = false;
		Do("send ViewMenu PlayVideoAdForWheelToken", "wait 0.5");
		// Eight ads in all: the first menu try, six on the wheel, and this full one.
		Assert.Equal(8, SdkState.adsPlayed);
		Assert.Equal(1f, StatsManager.ValueForStat("Session.WheelOfMisfortuneTokens"));
		Assert.Equal(1f, StatsManager.ValueForStat("Lifetime.WheelOfMisfortuneTokens.Free"));
		Assert.True(Wheel.gameObject.activeSelf);
		Assert.False(ViewMenu.instance.gameObject.activeSelf);
		MisfortuneItem won = Spin();
		Do("wait 3");
		// An item prize adds one of that item.
		Assert.Equal(1, UserManager.GetInventoryItemAmount(won.inventoryItem));
		Assert.False(Wheel.gameObject.activeSelf);
		Assert.True(ViewMenu.instance.gameObject.activeSelf);
	}

	[Fact]
	public void NoSpinWithoutATokenOrTheTutorialDoneAndNoReviveWhileAlive()
	{
		Boot();
		// Without a token the spin does nothing: no spins counted and no popup.
		Do("send ViewMenu ToWheelOfMisfortune", "send ViewWheelOfMisfortune SpinWheel", "wait 3");
		Assert.Equal(0f, StatsManager.ValueForStat("Session.WheelOfMisfortuneSpins"));
		Assert.False(DialogManager.instance.panel.activeSelf);
		Do("send ViewWheelOfMisfortune OnAskFreeSpinComplete NAH", "wait 1");
		Assert.False(Wheel.gameObject.activeSelf);
		Assert.True(ViewMenu.instance.gameObject.activeSelf);

		// With the tutorial on, a token at death does not open the wheel.
		Do("send TutorialManager EnableTutorial true", "send ViewMenu StartGameImmediately", "wait 0.5");
		StatsManager.UpdateStat("WheelOfMisfortuneTokens", 1);
		Assert.True(TiplerController.instance.Kill(KillType.saw));
		Do("wait 1");
		Assert.False(Wheel.gameObject.activeSelf);
		Assert.True(UIGameOver.instance.panel.activeSelf);

		Do("send UIGameOver Restart", "wait 0.5");
		// While alive the revive is left off the wheel, and activating it fails without changing
		// the state.
		Wheel.Show(null);
		Assert.DoesNotContain(Wheel.spinnyWheel.sections, s => s.item.type == MisfortuneItem.Type.Revive);
		Assert.False(Wheel.items.First(i => i.type == MisfortuneItem.Type.Revive).Activate());
		Assert.Equal(GameState.inGame, GameManager.instance.gameState);
		// With the revive the only prize, none is left while alive: the sections are left empty.
		foreach (MisfortuneItem item in Wheel.items) item.enabled = item.type == MisfortuneItem.Type.Revive;
		Wheel.Show(null);
		Assert.All(Wheel.spinnyWheel.sections, s => Assert.Null(s.item));
	}
}
