/*
 * Exercises the gear shop end to end: startInShop boots to the title menu, forces the coin count,
 * clears the selected category and opens the shop, and every test starts from there. Taps then
 * buy, upgrade or choose items, and the checks read coins, levels and selections from static game
 * state. Billing and device calls are captured through static report hooks, which the tests that
 * change them restore in finally blocks. The last test flips network reachability to show store
 * prices replacing the defaults.
 */
using System;
using System.Collections.Generic;
using Mogenplus;
using UnityEngine;
using Xunit;

public class ShopTests
{
	private static GameHarness startInShop(int coins)
	{
		GameHarness game = new GameHarness();
		Assert.True(game.runUntil("SplashState", 60));
		game.tap(480, 320);
		Assert.True(game.runUntil("MainMenuState", 120));
		Options.ForceCoinValue(coins);
		// Static state outlives a test, so the category is reset to -1 before the shop opens.
		GearShop.m_selectedCategory = -1;
		game.tap(100, 68);
		Assert.True(game.runUntil("MenuGearState", 30));
		game.runFrames(30);
		return game;
	}

	/// <summary>
	/// Taps the category row at height 20 and lets five frames pass for the page to switch.
	/// </summary>
	private static void openCategory(GameHarness game, float x)
	{
		game.tap(x, 20);
		game.runFrames(5);
	}

	[Fact]
	public void ShopBackReturnsToTheScreenItWasOpenedFrom()
	{
		GameHarness game = startInShop(0);
		game.tap(60, 580);
		Assert.True(game.runUntil("MainMenuState", 30));

		// The second half reopens the shop from the solar systems screen; back must return there,
		// not to the title menu.
		game.tap(480, 260);
		Assert.True(game.runUntil("SolarSystemsState", 30));
		game.runFrames(10);
		game.tap(100, 68);
		Assert.True(game.runUntil("MenuGearState", 30));
		game.runFrames(5);
		game.tap(60, 580);
		Assert.True(game.runUntil("SolarSystemsState", 30));
	}

	[Fact]
	public void UpgradeSpendsPrizeWithEnoughCoinsElseCounterWobbles()
	{
		// 60 coins pay for one upgrade: coins drop by batUpgradePrize[0] and the level reaches 2.
		GameHarness game = startInShop(60);
		game.tap(152, 200);
		game.runFrames(2);
		Assert.Equal(60 - Config.batUpgradePrize[0], Options.s_coins);
		Assert.Equal(2, Options.stat_powerLevel);

		List<FTween> wobble = GearShop.m_coinCounter.m_entityEngine.m_entities[GearShop.m_coinCounter.m_entityId].tweens;
		bool wobbled = false;
		// The remaining coins are too few, so the coin counter's entity must gain a tween within
		// four frames while coins and level stay unchanged.
		game.tap(152, 200);
		for (int i = 0; i < 4 && !wobbled; i++)
		{
			game.runFrames(1);
			wobbled = wobble.Count > 0;
		}
		Assert.True(wobbled);
		Assert.Equal(60 - Config.batUpgradePrize[0], Options.s_coins);
		Assert.Equal(2, Options.stat_powerLevel);

		// At 1000 coins and level 5 the tap yields bat item level 1 and spawns a NewItemFx clone,
		// with no object under the plain name.
		Options.ForceCoinValue(1000);
		Options.stat_powerLevel = 5;
		game.tap(152, 200);
		game.runFrames(25);
		Assert.Equal(1, RabbidItems.getBatItemLevel(false));
		Assert.NotNull(GameObject.Find("NewItemFx(Clone)"));
		Assert.Null(GameObject.Find("NewItemFx"));
	}

	[Fact]
	public void OnePadPressBuysOneUpgrade()
	{
		GameHarness game = startInShop(500);
		Input.setJoystickNames("Gamepad");
		game.runFrames(1);
		// A single pad press must buy exactly one upgrade, so the coins drop by one prize only.
		game.key(KeyCode.JoystickButton13);
		game.key(KeyCode.JoystickButton0);
		game.runFrames(2);
		Assert.Equal(500 - Config.batUpgradePrize[0], Options.s_coins);
		Assert.Equal(2, Options.stat_powerLevel);
	}

	[Fact]
	public void HelmetIsBoughtOnceThenOnlyChosen()
	{
		GameHarness game = startInShop(500);
		openCategory(game, 480);
		game.tap(776, 528);
		game.runFrames(2);
		// Worked example: shades cost 500 − 350 = 150, and the traffic cone then costs 350 − 50 =
		// 300.
		Assert.Equal(350, Options.s_coins);
		Assert.Equal(GearId.BLING_SHADES, RabbidItems.getPlayerSelectedHat());

		game.tap(776, 372);
		game.runFrames(2);
		Assert.Equal(50, Options.s_coins);
		Assert.Equal(GearId.BLING_TRAFFIC_CONE, RabbidItems.getPlayerSelectedHat());

		// Choosing the owned shades again costs nothing: coins stay at 50, the bought count stays
		// 1 and shades become the selected hat.
		game.tap(776, 528);
		game.runFrames(2);
		game.tap(630, 528);
		game.runFrames(2);
		Assert.Equal(50, Options.s_coins);
		Assert.Equal(1, GearShop.getGearAmountBought(GearId.BLING_SHADES));
		Assert.Equal(GearId.BLING_SHADES, RabbidItems.getPlayerSelectedHat());
	}

	[Fact]
	public void CoinPackGoesToBillingAndUnpaidAddsNoCoins()
	{
		GameHarness game = startInShop(0);
		List<string> billing = new List<string>();
		List<string> toasts = new List<string>();
		// Saved hooks are put back in finally so later tests see the earlier ones.
		Action<string> oldBilling = MMPluginAndroid.s_report;
		Action<string> oldToasts = AndroidJavaObject.s_report;
		MMPluginAndroid.s_report = billing.Add;
		AndroidJavaObject.s_report = toasts.Add;
		try
		{
			openCategory(game, 654);
			game.tap(738, 528);
			game.runFrames(2);
			Assert.Single(billing);
			// Exactly one billing call, ending in an unpaid result; a toast is shown and the coins
			// stay at 0.
			Assert.EndsWith("-0-200 -> unpaid", billing[0]);
			Assert.Contains("showToast 3", toasts);
			Assert.Equal(0, Options.s_coins);
		}
		finally
		{
			MMPluginAndroid.s_report = oldBilling;
			AndroidJavaObject.s_report = oldToasts;
		}
	}

	[Fact]
	public void StorePricesReplaceDefaultsOnlyWhenTheStoreAnswered()
	{
		startInShop(0);
		// Offline, the gear at [1, 0] keeps its default price of 150.
		Assert.Equal(150f, GearShop.s_gears[1, 0].prize);
		try
		{
			// With the network reachable the store answers: [1, 0] drops to 120, [1, 1] keeps 150,
			// and the price data is no longer null.
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			startInShop(0);
			Assert.NotNull(Main.s_prizesInformations);
			Assert.Equal(120f, GearShop.s_gears[1, 0].prize);
			Assert.Equal(150f, GearShop.s_gears[1, 1].prize);
		}
		finally
		{
			Application.internetReachability = NetworkReachability.NotReachable;
			Main.s_prizesInformations = null;
		}
	}
}
