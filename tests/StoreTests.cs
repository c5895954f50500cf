/*
 * Tests for the store, run against a Soomla store test double. Market products bought without
 * being marked paid through MarkPaid end in an error popup, and marked ones succeed. The tests
 * cover the coin balance and its on-screen counters, and the purchase page, which selects owned
 * characters and platforms or buys locked ones for coins. They also cover the random character
 * unlock offer and a debug reset component. BuyGold marks the pack paid, buys it and dismisses the
 * success popup, so later steps start with 1000 coins and no popup open. Two tests hook
 * StoreEvents to sample the progress bar partway through, since it is hidden again by the time the
 * button call returns.
 */
using System.Linq;
using com.ralvetro.services.AdManager;
using Notification;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoreTests : GameTest
{
	/// <summary>
	/// Market product ids passed to MarkPaid for the 1000-coin pack and for ad removal.
	/// </summary>
	const string GOLD_PRODUCT = "com.ralvetro.tunnel.gold1000", REMOVE_AD_PRODUCT = "com.ralvetro.tunnel.removead";

	static void BuyGold()
	{
		SoomlaStore.MarkPaid(GOLD_PRODUCT);
		Buttons.Buy1000Gold();
		Notify.Instance.Ok();
	}

	static GameObject PageItem(string id)
	{
		// Finds the item by name under the Buttons transform. A missing name gives null from Find,
		// so .gameObject throws.
		return Buttons.transform.Find(id).gameObject;
	}

	static Sprite Picture(GameObject item)
	{
		// The tests compare this sprite by reference to prove that the very same picture is shown
		// elsewhere.
		return item.GetComponent<PlayerInfo>().characterImage.sprite;
	}

	[Fact]
	public void StoreStartsWithTheStarterItemsAndShowsTheBalance()
	{
		Assert.True(IStore.IsPurchased(IStoreIDS.CHARACTER_1));
		Assert.True(IStore.IsPurchased(IStoreIDS.PLATFORM_1));
		Assert.False(IStore.IsPurchased(IStoreIDS.CHARACTER_2));
		Assert.Equal(0, Balance);
		Assert.Equal("0", ContextMenu.Instance.UIRubyBalance.text);
		// A fresh install owns only the starter character and platform, has no coins and shows the
		// banner.
		Assert.True(AdManager.BannerShown);
		// The first scene reads the store in Awake and OnLevelWasLoaded, before it starts.
		Assert.Empty(Debug.exceptions);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void UnpaidMarketItemShowsProgressThenThePurchaseProblem(bool removeAd)
	{
		bool barShown = false;
		// The handler captures the bar's state at purchase start. The assertions then check that
		// it is hidden again afterwards.
		StoreEvents.OnItemPurchaseStarted += pv => barShown = Notify.Instance.progressBar.activeSelf;

		if (removeAd)
		{
			Buttons.RemoveAd();
		}
		else
		{
			Buttons.Buy1000Gold();
		}

		Assert.True(barShown);
		Assert.False(Notify.Instance.progressBar.activeSelf);
		Assert.True(IsPopUp(TYPE.ERROR));
		// Neither unpaid product grants coins or removes ads.
		Assert.Equal(0, Balance);
		Assert.False(IStore.IsPurchased(IStoreIDS.REMOVE_AD));
		Assert.True(AdManager.BannerShown);
	}

	[Fact]
	public void PaidGoldPackGives1000Coins()
	{
		SoomlaStore.MarkPaid(GOLD_PRODUCT);
		Buttons.Buy1000Gold();

		Assert.True(IsPopUp(TYPE.SUCCESS));
		Assert.False(Notify.Instance.progressBar.activeSelf);
		Assert.Equal(1000, Balance);
		Assert.Equal("1000", ContextMenu.Instance.UIRubyBalance.text);
		Assert.Contains("Gold_Purchased", UnityEngine.Analytics.Analytics.events);
	}

	[Fact]
	public void PaidRemoveAdHidesTheBannerAndTheButtonOnce()
	{
		Buttons.PurchasePage();
		// The reference is taken while the page is open, because GameObject.Find returns only
		// active objects.
		GameObject removeAdButton = GameObject.Find("RemoveAdButton");
		SoomlaStore.MarkPaid(REMOVE_AD_PRODUCT);
		Buttons.RemoveAd();

		Assert.True(IsPopUp(TYPE.SUCCESS));
		Assert.True(IStore.IsPurchased(IStoreIDS.REMOVE_AD));
		Assert.False(AdManager.BannerShown);
		Assert.False(removeAdButton.activeSelf);

		Notify.Instance.Ok();
		// Buying the owned ad removal again shows no popup and keeps its balance at 1.
		SoomlaStore.MarkPaid(REMOVE_AD_PRODUCT);
		Buttons.RemoveAd();
		Assert.False(Notify.Instance.popUp.activeSelf);
		Assert.Equal(1, StoreInventory.GetItemBalance(IStoreIDS.REMOVE_AD));

		Buttons.Back();
		Buttons.PurchasePage();
		// After the page reloads, the button can no longer be found as an active object.
		Assert.Null(GameObject.Find("RemoveAdButton"));
	}

	[Fact]
	public void RestoreShowsProgressThenTheResult()
	{
		bool barShown = false;
		// The same sampling pattern as the purchase test, taken when the restore finishes.
		StoreEvents.OnRestoreTransactionsFinished += success => barShown = Notify.Instance.progressBar.activeSelf;

		Buttons.RestorePurchase();

		Assert.True(barShown);
		Assert.False(Notify.Instance.progressBar.activeSelf);
		Assert.True(IsPopUp(TYPE.SUCCESS));
		Assert.Equal(Localize.Instance.GetTextValue("restored_all_items"), Notify.Instance.UIMessage.text);
	}

	[Fact]
	public void PurchasePageSelectsOwnedItemsAndBuysOthers()
	{
		BuyGold();
		Buttons.PurchasePage();
		Text balance = GameObject.Find("UIPurchaseBalance").GetComponent<Text>();
		PurchasePageToggleImage toggles = PurchasePageToggleImage.instance;
		Assert.Equal("1000", balance.text);

		// Owned items are selected without cost: the character is stored in "p_LastPlayer" and the
		// platform in LastPlatFormName.
		PurchaseManager.Instance.SelectItem(PageItem("char1"));
		PurchaseManager.Instance.SelectItem(PageItem("platform1"));
		Assert.Equal("char1", PlayerPrefs.GetString("p_LastPlayer"));
		Assert.Equal("platform1", PurchaseManager.LastPlatFormName);
		Assert.NotNull(toggles.ballToggle.sprite);
		Assert.Same(Picture(PageItem("char1")), toggles.ballToggle.sprite);
		Assert.Same(Picture(PageItem("platform1")), toggles.platformToggle.sprite);

		// Selecting a locked character buys it for 100 coins (1000 to 900) but leaves the previous
		// selection unchanged.
		PurchaseManager.Instance.SelectItem(PageItem("char2"));
		Assert.True(IStore.IsPurchased("char2"));
		Assert.Equal("char1", PlayerPrefs.GetString("p_LastPlayer"));
		Assert.Equal(900, Balance);
		Assert.Equal("900", balance.text);
	}

	[Fact]
	public void CharacterChosenOnThePurchasePageRollsAsTheBall()
	{
		NewUpdate.instance.ClosePopUp();
		Host.Run(1f);
		Buttons.Play();
		// Before any purchase, the ball uses the char39 mesh.
		Assert.Equal("char39", Player.Instance.meshFilter.sharedMesh.name);
		HitObstacle();
		Host.Run(2f);

		BuyGold();
		Buttons.PurchasePage();
		Assert.Equal("char39", PurchasePageToggleImage.instance.ballToggle.sprite.name);
		Assert.Equal("platform1", PurchasePageToggleImage.instance.platformToggle.sprite.name);
		PurchaseManager.Instance.SelectItem(PageItem("char2"));
		// The first select buys char2 and the second selects it.
		PurchaseManager.Instance.SelectItem(PageItem("char2"));
		Buttons.Back();
		Host.Run(1f);
		Assert.Equal("char2", Player.Instance.meshFilter.sharedMesh.name);
		Assert.Equal("char2", Player.Instance.meshRenderer.sharedMaterial.name);
		// Back applies the choice to the ball's mesh and material, with the material's render
		// queue kept at Player's renderQueue.
		Assert.Equal(Player.Instance.renderQueue, Player.Instance.meshRenderer.sharedMaterial.renderQueue);

		// The choice survives a relaunch, both on the ball and on the page's toggle.
		Relaunch();
		Assert.Equal("char2", Player.Instance.meshRenderer.sharedMaterial.name);
		Buttons.PurchasePage();
		Assert.Equal("char2", PurchasePageToggleImage.instance.ballToggle.sprite.name);
	}

	[Fact]
	public void OwnedItemIsNotBoughtAgainAndShortBalanceShowsTheProblem()
	{
		Buttons.PurchasePage();
		// With 0 coins, the error popup shows, nothing is bought and no platform is selected.
		PurchaseManager.Instance.SelectItem(PageItem("platform2"));

		Assert.True(IsPopUp(TYPE.ERROR));
		Assert.False(Notify.Instance.progressBar.activeSelf);
		Assert.False(IStore.IsPurchased("platform2"));
		Assert.Equal("", PurchaseManager.LastPlatFormName);

		Notify.Instance.Ok();
		BuyGold();
		PurchaseManager.Instance.SelectItem(PageItem("platform2"));
		// The first select buys platform2 for 100 coins and the second selects it, so 900 coins
		// remain.
		PurchaseManager.Instance.SelectItem(PageItem("platform2"));
		Assert.Equal(900, Balance);
		Assert.Equal("platform2", PurchaseManager.LastPlatFormName);
	}

	[Fact]
	public void UnlockOnTheMenuBuysARandomNewCharacter()
	{
		IncentiveService incentive = IncentiveService.Instance;
		Assert.False(incentive.characterOfferButton.activeSelf);
		BuyGold();
		Assert.True(incentive.characterOfferButton.activeSelf);
		// The locked list is captured before unlocking, so Single can find the one character that
		// became owned. Single throws if none or several did.
		GameObject[] locked = PurchaseManager.Instance.characters.Where(c => !IStore.IsPurchased(c.name)).ToArray();

		Buttons.UnloackCharacter();

		GameObject character = locked.Single(c => IStore.IsPurchased(c.name));
		// One unlock costs 100 coins, like a purchase-page buy.
		Assert.Equal(900, Balance);
		Assert.Equal("900", ContextMenu.Instance.UIRubyBalance.text);
		Assert.NotNull(incentive.itemImage.sprite);
		Assert.Same(Picture(character), incentive.itemImage.sprite);
		Assert.True(incentive.characterUnlockCelebrationButton.activeSelf);
		Assert.False(incentive.characterOfferButton.activeSelf);
	}

	[Fact]
	public void UnlockOfferEndsWhenEveryCharacterIsOwned()
	{
		for (int i = 0; i < 4; i++)
		{
			BuyGold();
		}
		while (PurchaseManager.Instance.IsCharactersAvailable())
		{
			Buttons.UnloackCharacter();
		}
		// The test buys 4000 coins and ends with 400, so 3600 coins were spent, or 36 unlocks at
		// 100 each.
		Assert.Equal(400, Balance);

		Buttons.Stat();
		// Returning to the menu rechecks the offer, which stays hidden once no character is left.
		Buttons.Back();
		Host.Run(1f);
		Assert.False(IncentiveService.Instance.characterOfferButton.activeSelf);
	}

	[Fact]
	public void CoinCountersFollowStepwiseGifts()
	{
		Buttons.WatchAd();
		Host.Frame(0.02f);

		// After one frame only part of the gift has been counted, and both coin counters match the
		// balance.
		Assert.InRange(Balance, 1, 24);
		Assert.Equal(Balance.ToString(), ContextMenu.Instance.UIRubyBalance.text);
		Assert.Equal(Balance.ToString(), IncentiveService.Instance.goldCount.text);
		Host.Run(1f);
		// After one second, the full 25 coins have arrived.
		Assert.Equal(25, Balance);
		Assert.Equal("25", IncentiveService.Instance.goldCount.text);
	}

	[Fact]
	public void StoreIsKeptOnceAcrossReloads()
	{
		Buttons.PurchasePage();
		Buttons.Back();
		Host.Run(1f);
		SoomlaStore.MarkPaid(GOLD_PRODUCT);
		Buttons.Buy1000Gold();

		// Exactly 1000 coins and a single Gold_Purchased event after the reload show that the
		// purchase was handled once.
		Assert.Equal(1000, Balance);
		Assert.Single(UnityEngine.Analytics.Analytics.events, e => e == "Gold_Purchased");
		Assert.True(IStore.IsPurchased(IStoreIDS.CHARACTER_1));
	}

	[Fact]
	public void ResetFlagsWipeSavedDataThenGive7500Coins()
	{
		// The debug helper as a scene would hold it, its flags set in the inspector.
		Reset reset = new GameObject("Reset").AddComponent<Reset>();
		// The reset flag wipes saved data and the freeRuby flag grants coins.
		reset.reset = true;
		reset.freeRuby = true;

		// After 0.26 s the starter items and coins are gone. The 7500 coins arrive only after a
		// further 0.1 s, so the grant follows the wipe.
		Host.Run(0.26f);
		Assert.False(IStore.IsPurchased(IStoreIDS.CHARACTER_1));
		Assert.Equal(0, Balance);
		Host.Run(0.1f);
		Assert.Equal(7500, Balance);
	}
}
