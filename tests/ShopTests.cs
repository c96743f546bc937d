/*
 * Tests the item shop, bought items taking effect, costumes, coin packs with restore, the
 * receipt-based free upgrade, and when interstitial ads may play. StoreInventory.MarkPaid and
 * UnityPurchasing.SetAppReceipt are called before buying or restoring to set up the purchase
 * result, and the assertions show a pack is granted only once it is marked paid. Run plays one run
 * of the given seconds, kills the player, and returns the running total in SdkState.adsPlayed, so
 * the ad tests map a list of durations to a list of ad counts.
 */
using System.Collections.Generic;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Fresh;
using Item = InventoryItem.Item;

public class ShopTests
{
	// A run of the given seconds, ended by a trap's kill.
	static int Run(string seconds)
	{
		// Restarts after a game over and otherwise starts from the menu, so Run can be called
		// repeatedly in one test.
		Do(GameManager.instance.gameState == GameState.gameOver ? "send UIGameOver Restart" : "send ViewMenu StartGameImmediately", "wait " + seconds);
		// The kill must succeed, or the returned ad count would not belong to a finished run.
		Assert.True(TiplerController.instance.Kill(KillType.noKillCam));
		return SdkState.adsPlayed;
	}

	static int Amount(Item item) => UserManager.GetInventoryItemAmount(item);

	static int Dollas => UserManager.instance.Dollas;

	// The item shop.
	[Fact]
	public void ShopsSellItemsForDollasOnly()
	{
		Menu();
		Do("send ViewMenu OpenShopFromFrontScreen", "send UIShop Buy ContinueOption");
		Assert.True(ViewMenu.instance.shop.isVisible);
		// With no money the purchase is refused and the amount stays at -1, the value for an item
		// never owned.
		Assert.Equal(-1, Amount(Item.ContinueOption));
		Do("send ViewMenu AddLoadsOfMoney", "send UIShop Buy ContinueOption", "send UIShop Close");
		Assert.Equal(1, Amount(Item.ContinueOption));
		// AddLoadsOfMoney gives 1,000,000 dollas and the continue option costs 1000.
		Assert.Equal(1000000 - 1000, Dollas);
		Assert.False(ViewMenu.instance.shop.isVisible);
		Assert.True(ViewMenu.instance.m_wheelOfMisfortuneButton.GetBool("Show"));

		ViewShop view = Object.FindObjectOfType<ViewShop>();
		// The shop view's balance is set directly: the 2500 boost leaves 500, too little for
		// slow-mo, so the second Buy changes nothing.
		view.dollas = 3000;
		Do("send ViewShop BuyBoost");
		Assert.True(view.confirmPopup.activeSelf);
		Assert.Equal("2500", view.priceLabel.text);
		Do("send ViewShop Buy", "send ViewShop BuySlowMo", "send ViewShop Buy", "send ViewShop ClosePopup", "send ViewShop InfoTwo");
		Assert.Equal(500, view.dollas);
		Assert.Equal("500", view.dollaLabel.text);
		Assert.True(view.infoTwoRoot.activeSelf && view.overlay.activeSelf);
		Do("send ViewShop CloseInfoTwo");
		Assert.False(view.infoTwoRoot.activeSelf || view.overlay.activeSelf);
	}

	[Fact]
	public void BoughtItemsActOnThePinballTiplerAndInTheNextRun()
	{
		Menu();
		Do("send ViewMenu AddLoadsOfMoney", "send ViewMenu OpenShopFromMenu");
		foreach (string item in new[] { "DoubleJump", "GoldenPipes", "LeanBackBoost", "SMHBStart", "RubberDuck", "BigHeadMode" })
			Do("send UIShop Buy " + item);
		Do("send UIShop Close", "wait 0.1");
		PinballTipler pinball = Object.FindObjectOfType<PinballTipler>();
		Assert.True(pinball.rubberDuck.activeSelf);
		// Big-head mode doubles the pinball head's scale.
		Assert.Equal(2f, pinball.head.transform.localScale.x);

		Do("send ViewMenu StartGameImmediately");
		float maxedAt = -1;
		// Records the target amount at the moment the meter first maxes; with the happy ending's
		// pain set to 0, only the start item's fill can take it there.
		PainTracker.instance.onPainMax += () => maxedAt = PainTracker.instance.targetPainAmount;
		PainTracker.instance.painOnHappyEnding = 0;
		GameManager game = GameManager.instance;
		TiplerController tipler = game.tiplerController;
		// Double jump gives two in-air jumps; the start item and rubber duck are used up when the
		// run starts, so both amounts are 0.
		Assert.Equal(2, tipler.maxInAirJumps);
		Assert.True(tipler.rubberDuck.isInUse());
		Assert.Equal(0, Amount(Item.SMHBStart) + Amount(Item.RubberDuck));
		// Only pipes in enabled sections are checked; each must show its gold sprite.
		Assert.All(Object.FindObjectsOfType<NormalPipe>().Where(p => p.GetComponentInParent<LevelSection>().enabled), p => Assert.Same(p.goldSprite, p.spriteRenderer.sprite));
		// Holding Duck for 1 s raises the lean-back modifier above 1.2 and the pain above half.
		Do("hold Duck 1");
		Assert.True(game.leanBackModifier > 1.2f);
		Assert.True(PainTracker.instance.painAmount > 0.5f);
		// With no happy ending's pain added, the start item's fill reaches the top of the meter, not a
		// rounding step short of it.
		Do("wait 8");
		Assert.Equal(PainTracker.instance.maxPain, maxedAt);
	}

	// Costumes.
	[Fact]
	public void CostumesAreBoughtWornSavedAndPickedAtRandomAmongUnlocked()
	{
		Menu();
		// Costume 1 costs 1000; Wear with no money must leave it locked.
		Costume timBurr = CostumeManager.instance.costumes[1];
		Assert.Equal(1000, timBurr.Cost);
		Do("send ViewMenu OpenCostumesScreen", "send CostumesScreen Next", "send CostumesScreen Wear");
		Assert.False(timBurr.IsUnlocked());
		// With money, Wear buys and puts on the costume, and the player's sprites come from it
		// once a run starts.
		Do("send ViewMenu AddLoadsOfMoney", "send CostumesScreen Wear", "send CostumesScreen Close", "send ViewMenu StartGameImmediately", "wait 0.1");
		Assert.Equal(1000000 - 1000, Dollas);
		Assert.Same(timBurr, CostumeManager.instance.GetActiveCostume());
		Assert.Same(timBurr.costumeSprites[1], TiplerController.instance.GetComponent<CostumeWearer>().sprites[1].sprite);

		// The purchase, the balance and the worn costume are all read back after the restart.
		Begin(again: true);
		Do("wait 2");
		Assert.Equal(1000000 - 1000, Dollas);
		CostumeManager costumes = CostumeManager.instance;
		Assert.Same(costumes.costumes[1], costumes.GetActiveCostume());
		Do("send ViewMenu OpenCostumesScreen", "send CostumesScreen WearRandom", "send CostumesScreen Close", "send ViewMenu StartGameImmediately");
		HashSet<Sprite> worn = new HashSet<Sprite>();
		// Ten presses of r, each sampling the worn body sprite.
		for (int i = 0; i < 10; i++)
		{
			Do("key r", "wait 0.1");
			worn.Add(TiplerController.instance.GetComponent<CostumeWearer>().sprites[0].sprite);
		}
		// The sampled sprites must be exactly those of the two unlocked costumes, so the random
		// pick both covers and stays within them.
		Assert.Equal(new[] { costumes.costumes[0].costumeSprites[0], costumes.costumes[1].costumeSprites[0] }.ToHashSet(), worn);
	}

	// Coin packs and restore.
	[Fact]
	public void CoinPacksAreRefusedUnpaidAndAddTheirDollasAfterThePopupOncePaid()
	{
		Menu();
		Do("send ViewMenu OpenBuyCoinsScreen");
		BuyCoinsScreen coins = BuyCoinsScreen.instance;
		Assert.Equal("0.99", coins.priceLabels[0].text);
		Assert.Equal("5,000 dollas", coins.descriptionLabels[0].text);
		// An unpaid pack adds nothing and shows no dialog.
		Do("send BuyCoinsScreen Buy CoinPackSmall", "wait 2");
		Assert.Equal(0, Dollas);
		Assert.False(DialogManager.instance.panel.activeSelf);

		StoreInventory.MarkPaid("CoinPackSmall");
		// Once paid, the dialog appears at once while the dollas are added only later, after the
		// popup.
		Do("send BuyCoinsScreen Buy CoinPackSmall");
		Assert.Equal("YOU BOUGHT 5,000 DOLLAS", DialogManager.instance.messageLabel.text);
		Assert.Equal(0, Dollas);
		Do("wait 2", "send BuyCoinsScreen Restore");
		Assert.Equal(5000, Dollas);
		Assert.Equal("YOUR PURCHASES ARE RESTORED", DialogManager.instance.messageLabel.text);
		// Restoring without a qualifying receipt grants no free upgrade.
		Assert.Equal(-1, Amount(Item.FreeAppUpgrade));
	}

	[Fact]
	public void OnlyAValidReceiptOfAnOlderVersionGrantsTheFreeUpgradeOnce()
	{
		Menu();
		// Only the 1.9 receipt grants the upgrade; restoring it a second time leaves the amount at
		// 1.
		foreach (string version in new[] { "", "2.0", "1.9", "1.9" })
		{
			UnityPurchasing.SetAppReceipt(version);
			Do("send BuyCoinsScreen Restore", "wait 2");
			Assert.Equal(version == "1.9" ? 1 : -1, Amount(Item.FreeAppUpgrade));
		}
	}

	// Ads.
	[Fact]
	public void InterstitialComesOnlyAfterThePlayTimeAndSessions()
	{
		Menu();
		AdManager.instance.numSessionsBetweenInterstitialAds = 2;
		AdManager.instance.timeBetweenInterstitialAds = 2f;
		// Counts are running totals: run 1 has the play time but one session, run 2 reaches two
		// sessions, runs 3 to 5 add only 0.3 s, and run 6 takes the time past 2 s again.
		int[] played = new[] { "2.5", "0.1", "0.1", "0.1", "0.1", "2" }.Select(Run).ToArray();
		Assert.Equal(new[] { 0, 1, 1, 1, 1, 2 }, played);
	}

	[Fact]
	public void PaidUsersNeverSeeAnInterstitial()
	{
		foreach (bool removeAds in new[] { true, false })
		{
			Begin();
			if (!removeAds) UnityPurchasing.SetAppReceipt("1.0"); // bought before the app went free
			Do("send TutorialManager EnableTutorial false", "wait 2");
			if (removeAds)
			{
				StoreInventory.MarkPaid("RemoveAds");
				Do("send ViewMenu OpenBuyCoinsScreen", "send BuyCoinsScreen Buy RemoveAds", "send BuyCoinsScreen Close");
			}
			// Even with limits of one session and no wait, neither a paid ad removal nor an old
			// receipt lets an interstitial play.
			AdManager.instance.numSessionsBetweenInterstitialAds = 1;
			AdManager.instance.timeBetweenInterstitialAds = 0f;
			Assert.Equal(0, Run("0.1"));
		}
	}
}
