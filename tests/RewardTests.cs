/*
 * Checks every way the game hands out coins: the first-time and daily free offers, rewarded
 * videos, the Facebook like, the spin wheel, the new-update gift and push notifications, plus the
 * player tag sent by best score. Helpers stand in for the outside world. PlayGame plays a short
 * game that ends on an obstacle, DailyOfferTaken writes the last-offer time into PlayerPrefs, and
 * WatchVideos claims the video offer repeatedly. Hook feeds the wheel a trigger from one of its
 * parts, and Receive builds a OneSignal notification. Reopen goes through the stats page and back
 * so that the menu works out its offers again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.ralvetro.services.AdManager;
using com.ralvetro.services.PushNotificationService;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class RewardTests : GameTest
{
	static IncentiveService Incentive
	{
		get { return IncentiveService.Instance; }
	}

	static void Reopen()
	{
		// Stat and Back are pressed without waiting between them; the second of play then lets the
		// menu come back.
		Buttons.Stat();
		Buttons.Back();
		Host.Run(1f);
	}

	static void PlayGame(int meter = 0)
	{
		Buttons.Play();
		Host.Run(0.5f);
		HitObstacle();
		// The meter is set after the hit and before the run finishes, so it becomes the score
		// saved for that game; the default is 0.
		ScoreManager.Instance.meter = meter;
		Host.Run(2f);
	}

	// The last daily offer, the given hours ago.
	static void DailyOfferTaken(int hours)
	{
		DateTime t = DateTime.Now.AddHours(-hours);
		// The fields are joined with underscores and have no zero padding, so a time of 15:05:09
		// ends in "_15_5_9".
		PlayerPrefs.SetString("DAILY_OFFER_TIME", t.Year + "_" + t.Month + "_" + t.Day + "_" + t.Hour + "_" + t.Minute + "_" + t.Second);
	}

	static void WatchVideos(int count)
	{
		for (int i = 0; i < count; i++)
		{
			RubyForVideo.instance.ShowVideo();
			// Each claimed video pays 25 coins, so four videos give the 100 a wheel spin needs and
			// three give only 75.
			Host.Run(3f);
		}
	}

	static IncentiveWheel OpenWheel()
	{
		Buttons.IncentiveWheel();
		Host.Run(0.1f);
		return UnityEngine.Object.FindObjectOfType<IncentiveWheel>();
	}

	static void Hook(IncentiveWheel wheel, int part)
	{
		// This sends a 2D trigger from the child named Part plus the number under the wheel's
		// rigidbody, as if the hook had touched that part.
		wheel.gameObject.SendMessage("OnTriggerStay2D", wheel.rb.transform.Find("Part" + part).GetComponent<Collider2D>());
	}

	static int Played(string clip)
	{
		return AudioSource.played.Count(c => c == clip);
	}

	static void Receive(string title, string body, object amount)
	{
		// A null amount is stored under "comeback" instead of "virtualCurrency", so the
		// notification carries no currency key at all.
		Dictionary<string, object> data = new Dictionary<string, object> { { amount == null ? "comeback" : "virtualCurrency", amount } };
		OneSignal.ReceiveNotification(new OSNotification { payload = new OSNotificationPayload { title = title, body = body, additionalData = data } });
	}

	static bool NotificationShown
	{
		// A notification counts as shown while its "components" child is active.
		get { return PushNotification.Instance.transform.Find("components").gameObject.activeSelf; }
	}

	static string NotificationText(string label)
	{
		return PushNotification.Instance.transform.Find(label).GetComponent<Text>().text;
	}

	[Fact]
	public void FirstTimeOfferPays80OnceAfterThreeGames()
	{
		// A new install on a device with no video ready.
		AdManager.RewardVideoReady = false;
		// A new data folder and a plain scene load stand in for a fresh install here. Relaunch
		// would restore the game's statics to their first values and could undo the flag set
		// above.
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString());
		SceneManager.LoadScene(0);
		Host.Run(1f);
		PlayGame();
		PlayGame();
		// Two games are not enough; the third game brings the offer, which pays 80 once and is
		// gone after the fourth game.
		Assert.False(Incentive.freeOfferButton.activeSelf);

		PlayGame();
		Assert.True(Incentive.freeOfferButton.activeSelf);
		Buttons.FreeGift();
		Host.Run(2f);
		Assert.Equal(80, Balance);
		Assert.True(Incentive.success80.activeSelf);

		PlayGame();
		Assert.False(Incentive.freeOfferButton.activeSelf);
	}

	[Fact]
	public void DailyOfferPays25EverySixHours()
	{
		AdManager.RewardVideoReady = false;
		// Five hours since the last offer is too soon and seven is enough, so the gap lies between
		// them. Claiming the offer sets the time again, which hides it after the next Reopen.
		DailyOfferTaken(5);
		Reopen();
		Assert.False(Incentive.freeOfferButton.activeSelf);

		DailyOfferTaken(7);
		Reopen();
		Assert.True(Incentive.freeOfferButton.activeSelf);
		Buttons.FreeGift();
		Host.Run(1f);
		Assert.Equal(25, Balance);
		Assert.True(Incentive.success.activeSelf);

		Reopen();
		Assert.False(Incentive.freeOfferButton.activeSelf);
	}

	[Fact]
	public void WatchAdOfferShowsTheVideoAndPays25()
	{
		Assert.True(Incentive.watchAdButton.activeSelf);
		AdManager.RewardVideoReady = false;
		Buttons.WatchAd();
		// With no video ready, WatchAd pays nothing. Once a video is ready it is shown with the
		// incentive type, pays 25 and hides its button.
		Assert.Equal(0, Balance);
		AdManager.RewardVideoReady = true;

		Buttons.WatchAd();
		Host.Run(1f);

		Assert.Contains((AdType.RewardVideo, VideoType.INCENTIVE_BONUS), AdManager.Shown);
		Assert.Equal(25, Balance);
		Assert.True(Incentive.success.activeSelf);
		Assert.False(Incentive.watchAdButton.activeSelf);
	}

	[Fact]
	public void VideoOfferWinsOverTheDailyOneUnlessAdsAreRemoved()
	{
		DailyOfferTaken(7);
		Reopen();
		// With a video ready, the video offer is shown in place of the due daily one.
		Assert.True(Incentive.watchAdButton.activeSelf);
		Assert.False(Incentive.freeOfferButton.activeSelf);

		// Offering the video restarted the daily timer.
		AdManager.RewardVideoReady = false;
		Reopen();
		Assert.False(Incentive.freeOfferButton.activeSelf);

		AdManager.RewardVideoReady = true;
		// After the paid remove-ads purchase, the video offer stays hidden even with a video
		// ready, and the daily offer returns.
		SoomlaStore.MarkPaid("com.ralvetro.tunnel.removead");
		Buttons.RemoveAd();
		DailyOfferTaken(7);
		Reopen();
		Assert.False(Incentive.watchAdButton.activeSelf);
		Assert.True(Incentive.freeOfferButton.activeSelf);
	}

	[Fact]
	public void FacebookLikePays25OpensThePageAndHidesTheButton()
	{
		FacebookLikeAndShare like = UnityEngine.Object.FindObjectOfType<FacebookLikeAndShare>();
		like.FacebookLike();
		// The like button hides at once; the page opens only after about a second, exactly once,
		// together with 25 coins.
		Assert.False(like.fbLikeButton.activeSelf);
		Host.Run(1.1f);
		Assert.Single(Application.openedURLs, "https://www.facebook.com/RalveTro/");
		Assert.Equal(25, Balance);

		Reopen();
		Assert.False(UnityEngine.Object.FindObjectOfType<FacebookLikeAndShare>().fbLikeButton.activeSelf);
		// The menu's Like button opens the page again and pays another 25, even though the like
		// button stays hidden.
		Buttons.Like();
		Host.Run(1f);
		Assert.Equal(2, Application.openedURLs.Count);
		Assert.Equal(50, Balance);
	}

	[Fact]
	public void OfferTextsFollowDayAndNight()
	{
		Assert.Equal(Color.black, Incentive.Texts[0].color);
		Buttons.DayNightMode();
		// The colour changes at once with no play time in between, and night survives a Reopen.
		Assert.Equal(Color.white, Incentive.Texts[0].color);
		Reopen();
		Assert.Equal(Color.white, Incentive.Texts[0].color);
		Buttons.DayNightMode();
		Assert.Equal(Color.black, Incentive.Texts[0].color);
	}

	[Fact]
	public void RubyForVideoShowsTheVideoAndPays25()
	{
		RubyForVideo offer = RubyForVideo.instance;
		Assert.True(offer.rubyForVideo.activeSelf);
		AdManager.RewardVideoReady = false;
		offer.ShowVideo();
		// No coins come while the video is not ready; the second try shows it with the
		// gold-for-video type.
		Assert.Equal(0, Balance);
		AdManager.RewardVideoReady = true;

		offer.ShowVideo();
		Host.Run(1f);

		Assert.False(offer.rubyForVideo.activeSelf);
		Assert.Contains((AdType.RewardVideo, VideoType.GOLD_FOR_VIDEO), AdManager.Shown);
		Assert.Equal(25, Balance);
		Assert.True(offer.particle.isPlaying);
		Assert.Equal(1, Played("celebrate"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void RubyForVideoHidesAt100CoinsOrWithoutVideo(bool rich)
	{
		if (rich)
		{
			// Four videos bring the balance to 100, which hides the offer; without a video the
			// offer hides within three seconds.
			WatchVideos(4);
		}
		else
		{
			AdManager.RewardVideoReady = false;
			Host.Run(3f);
		}
		Assert.False(RubyForVideo.instance.rubyForVideo.activeSelf);
	}

	[Fact]
	public void WheelSpinsFrom100CoinsAndPaysThePartItStopsOn()
	{
		WatchVideos(4);
		IncentiveWheel wheel = OpenWheel();
		Assert.Equal("100", wheel.UIBalance.text);

		wheel.RotateWheel();
		// A spin starts at an angular velocity of -45 or faster and plays one rotation sound.
		// After 0.1 s the balance is already below 100 but above 0, so the price is counted off
		// gradually.
		Assert.True(wheel.rb.angularVelocity <= -45);
		Assert.Equal(1, Played("wheelRotation"));
		Host.Frame(0.1f);
		Assert.InRange(Balance, 1, 99);
		Host.Run(2f, 0.1f);
		Hook(wheel, 0);
		Hook(wheel, 1);
		Hook(wheel, 1);
		// Part 1 is hooked twice but plays one hook sound, giving two sounds in all, and no stop
		// sound plays while the wheel still spins.
		Assert.Equal(2, Played("wheelRotationHook"));
		Assert.Equal(0, Played("wheelStopRotation"));

		Host.Run(70f, 0.1f);
		// After 70 s the wheel has nearly stopped and the shown balance has reached 0. Hooking
		// part 3 then plays the stop sound and shows a result of 150, which is paid three seconds
		// later.
		Assert.InRange(wheel.rb.angularVelocity, -2f, 0f);
		Assert.Equal("0", wheel.UIBalance.text);
		Hook(wheel, 3);
		Host.Run(1.5f);
		Assert.Equal(1, Played("wheelStopRotation"));
		Assert.True(wheel.UIResultPanel.gameObject.activeSelf);
		Assert.Equal("150", wheel.UIResultValue.text);
		Host.Run(3f);
		Assert.Equal(150, Balance);
		Assert.Equal("150", wheel.UIBalance.text);

		wheel.RotateAgain();
		Host.Run(0.5f);
		Assert.False(wheel.UIResultPanel.gameObject.activeSelf);
		// RotateAgain hides the result and spins the wheel again.
		Assert.True(wheel.rb.angularVelocity < -2);
	}

	[Fact]
	public void WheelRefusesASpinBelow100()
	{
		WatchVideos(3);
		IncentiveWheel wheel = OpenWheel();
		Transform message = wheel.insufficientMessage.transform;
		// The message waits off screen at x = -700. A refused spin slides it to 0, plays one sound
		// and fires the effect's isTrigger; three seconds later it is back, and the 75 coins were
		// never touched.
		Assert.Equal(-700f, message.localPosition.x);

		wheel.RotateWheel();
		Host.Run(1f);

		Assert.Equal(0f, message.localPosition.x);
		Assert.Equal(0f, wheel.rb.angularVelocity);
		Assert.Equal(1, Played("notEnoughRuby"));
		Assert.Contains("trigger isTrigger", wheel.notEnoughCurrencyEffect.calls);
		Host.Run(3f);
		Assert.Equal(-700f, message.localPosition.x);
		Assert.Equal(75, Balance);
	}

	[Fact]
	public void NewUpdateGivesTwoCharactersOncePerVersion()
	{
		// At the first start the popup is open, two characters are granted and the second of them
		// becomes the last player.
		Assert.True(NewUpdate.instance.parent.activeSelf);
		Assert.True(IStore.IsPurchased("char38"));
		Assert.True(IStore.IsPurchased("char39"));
		Assert.Equal("char39", PlayerPrefs.GetString("p_LastPlayer"));

		NewUpdate.instance.ClosePopUp();
		Host.Run(1f);
		Assert.False(NewUpdate.instance.parent.activeSelf);
		Assert.False(NewUpdate.isOpen);

		Reopen();
		Assert.False(NewUpdate.instance.parent.activeSelf);
		// A reopen on the same version keeps the popup closed, while a new version string shows it
		// again.
		Application.version = "1.1";
		Reopen();
		Assert.True(NewUpdate.instance.parent.activeSelf);
	}

	[Fact]
	public void NotificationOnTheMenuShowsAndGivesItsCoins()
	{
		// A long amount of 50 shows its title and body and pays within 1.5 s. Hiding the
		// notification sets the pending amount back to 0.
		Receive("Gift", "For you", 50L);

		Assert.True(NotificationShown);
		Assert.Equal("Gift", NotificationText("UITitle"));
		Assert.Equal("For you", NotificationText("UIMessage"));
		Host.Run(1.5f);
		Assert.Equal(50, Balance);

		PushNotification.Instance.HideNotification();
		Host.Run(0.5f);
		Assert.False(NotificationShown);
		Assert.Equal(0, PushNotificationHandler.amount);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void NotificationElsewhereWaitsForTheMenu(bool inRun)
	{
		if (inRun)
		{
			Buttons.Play();
		}
		else
		{
			Buttons.PurchasePage();
		}
		// The amount arrives as the string "50" this time. During a run or on the purchase page
		// nothing is paid until the menu returns and shows the notification.
		Receive("Gift", "For you", "50");
		Assert.Equal(0, Balance);

		if (inRun)
		{
			HitObstacle();
			Host.Run(2f);
		}
		else
		{
			Buttons.Back();
		}
		Host.Run(2.5f);
		Assert.True(NotificationShown);
		Assert.Equal(50, Balance);
	}

	[Fact]
	public void NotificationWithoutAnAmountGivesNothing()
	{
		// An empty title is replaced by the default one, and an amount of "0" still shows the
		// notification.
		Receive("", "For you", "0");
		Assert.True(NotificationShown);
		Assert.Equal(PushNotificationHandler.defaultNotificationTitle, NotificationText("UITitle"));
		PushNotification.Instance.HideNotification();
		Host.Run(0.5f);

		// Neither a missing amount nor a non-numeric one shows a notification or leaves one
		// pending, and neither pays.
		Receive("Gift", "For you", null);
		Receive("Gift", "For you", "lots");
		Host.Run(1f);
		Assert.False(NotificationShown);
		Assert.False(PushNotificationHandler.isPushNotificationPending);
		Assert.Equal(0, Balance);
	}

	[Theory]
	[InlineData(0, "beginner")]
	[InlineData(150, "average")]
	[InlineData(300, "expert")]
	public void PlayerIsTaggedByBestScore(int meter, string tag)
	{
		PlayGame(meter);
		// A best of 0 tags beginner, 150 tags average and 300 tags expert.
		Assert.Equal(tag, OneSignal.Tags["playerType"]);
	}
}
