/*
 * Tests of what a game over leads to: stats and records, share and rate prompts, the house ad and
 * ad pacing, all driven through the engine's frame loop. Game and Die end a run on an obstacle and
 * then run 1.5 seconds of frames, so each assertion sees the state after the game-over sequence
 * has played out. Launch resets GameEventManager's static house-ad flag by reflection before it
 * reloads scene 0, so each launch runs the house-ad check again. Interstitials counts the
 * interstitial entries in AdManager.Shown.
 */
using com.ralvetro.services.AdManager;
using Notification;
using TheNextFlow.UnityPlugins;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;
using Xunit;

public class GameOverTests : GameTest
{
	// A run of the given play time that ends, at the given score, on an obstacle.
	static void Game(float seconds, int score)
	{
		Buttons.Play();
		Steer(seconds);
		HitObstacle();
		// The meter is overwritten after the hit but before any frame runs, so the game-over
		// handling in the frames that follow sees the requested score instead of what steering
		// earned.
		ScoreManager.Instance.meter = score;
		// Steps of 0.1 over 1.5 seconds give 15 frames.
		Host.Run(1.5f, 0.1f);
	}

	// The score at the hit.
	static int Die()
	{
		HitObstacle();
		int score = ScoreManager.score;
		// The score is read before these frames run, so later changes during the game-over
		// sequence don't alter the returned value.
		Host.Run(1.5f, 0.1f);
		return score;
	}

	static int Interstitials
	{
		get { return AdManager.Shown.FindAll(ad => ad.Type == AdType.Interstitial).Count; }
	}

	[Fact]
	public void GameOverKeepsTheStatsAndShowsTheRecordOnTheMenu()
	{
		Buttons.Facebook();
		float start = Time.time;
		Buttons.Play();
		Host.Run(6f);
		int score = Die();
		float played = Time.time - start - 0.5f;

		Assert.False(GlobalData.isInGamePlay);
		Assert.True(ContextMenu.Instance.menu.activeSelf);
		Assert.Equal(score, ScoreManager.GetLastScore());
		// The event name rounds the score down to a multiple of ten and adds ten: 47 gives
		// Score_50, and 40 gives Score_50 as well.
		Assert.Contains("Score_" + (score / 10 * 10 + 10), Analytics.events);
		Assert.Equal(score, Facebook.Unity.FB.PlayerScore);
		Assert.Equal(score.ToString(), ScoreManager.Instance.UILastScore.text);
		Assert.Equal(score.ToString(), ScoreManager.Instance.UIBestScore.text);
		Assert.True(ContextMenu.Instance.UIBestScoreCelebrationParent.activeSelf);
		Assert.Equal(score, PlayerPrefs.GetInt(CONSTANT.KEY_HS));
		Assert.Equal("average", OneSignal.Tags["playerType"]);

		Buttons.Stat();
		Host.Run(0.1f);
		Stat page = Object.FindObjectOfType<Stat>();
		Assert.Equal("1", page.UIGamePlayed.text);
		Assert.Equal(score.ToString(), page.UIBestScore.text);
		Assert.Equal(score.ToString(), page.UITotalScore.text);
		// The time-spent stat may fall from 1.1 seconds below the measured play time to 0.1
		// seconds above it.
		Assert.InRange(System.TimeSpan.Parse(page.UITimeSpent.text).TotalSeconds, played - 1.1, played + 0.1);
		Assert.Empty(Debug.exceptions);

		Relaunch();
		Assert.True(ContextMenu.Instance.gameOverScore.activeSelf);
		Assert.Equal(score.ToString(), ScoreManager.Instance.UILastScore.text);
	}

	[Fact]
	public void ShareAtFourHundredOpensThePermissionPopup()
	{
		Game(0, 400);

		Assert.True(IsPopUp(TYPE.WOW_SHARE));
		Assert.True(ContextMenu.Instance.menu.activeSelf);
		Notify.Instance.Share();
		Assert.False(Notify.Instance.popUp.activeSelf);
		Assert.True(MobileNativePopups.IsOpen);
		Assert.Equal(Localize.Instance.GetTextValue("access_permission"), MobileNativePopups.Title);
	}

	[Fact]
	public void RatePromptAtItsGameOpensTheStorePage()
	{
		// After rateAppAtGamePlay - 1 games the native popup is still closed, so the game after
		// them is the one that opens the rate prompt.
		for (int i = 0; i < RateApp.rateAppAtGamePlay - 1; i++)
		{
			Game(0, 10);
		}
		Assert.False(MobileNativePopups.IsOpen);
		Game(0, 10);

		Assert.True(MobileNativePopups.IsOpen);
		Assert.Equal(Localize.Instance.GetTextValue("rate"), MobileNativePopups.Title);
		MobileNativePopups.PressButton(true);
		Assert.Contains(CONSTANT.RATE_URL, Application.openedURLs);
	}

	[Fact]
	public void AMinuteOfPlayBringsAnInterstitialOnTheMenu()
	{
		Game(80, 5);

		Assert.True(ContextMenu.Instance.menu.activeSelf);
		Assert.Equal(1, Interstitials);
		Assert.Equal(1, PlayerPrefs.GetInt("keyFirstAd"));
	}

	[Fact]
	public void RevivalYesResumesTheRunAndASecondDeathEndsIt()
	{
		PlayerPrefs.SetInt("keyFirstAd", 1);
		// The share prompt of a 400 was shown before.
		PlayerPrefs.SetInt("keyWowShare", 1);
		Buttons.Play();
		Steer(10f);
		float speed = Player.Instance.forwardSpeed;
		int score = Die();
		Assert.True(IsPopUp(TYPE.REVIVAL));

		Notify.Instance.Yes();
		Host.Run(1f);
		Assert.True(GlobalData.isInGamePlay);
		Assert.False(ContextMenu.Instance.menu.activeSelf);
		Assert.True(ScoreManager.score >= score);
		Assert.True(Player.Instance.forwardSpeed >= speed);

		Die();
		Assert.False(Notify.Instance.popUp.activeSelf);
		Assert.False(GlobalData.isInGamePlay);
		Assert.True(ContextMenu.Instance.menu.activeSelf);
		Assert.Contains((AdType.RewardVideo, VideoType.REVIVAL_OFFER), AdManager.Shown);
		Assert.Empty(Debug.exceptions);
	}

	[Fact]
	public void RevivalNoReturnsToTheMenuAndThePeriodicButtonRevivesAtOnce()
	{
		PlayerPrefs.SetInt("keyFirstAd", 1);
		Game(0, 300);
		Notify.Instance.No();
		Host.Run(0.5f);
		Assert.False(GlobalData.isInGamePlay);
		Assert.True(ContextMenu.Instance.menu.activeSelf);
		Assert.False(ContextMenu.Instance.resumeVideoButton.activeSelf);

		Game(0, 160);
		Assert.True(ContextMenu.Instance.resumeVideoButton.activeSelf);
		Buttons.PeriodicVideoRevival();
		Host.Run(0.5f);
		Assert.True(GlobalData.isInGamePlay);
		Assert.False(ContextMenu.Instance.menu.activeSelf);
		Assert.True(ScoreManager.score >= 160);
	}

	[Fact]
	public void HouseAdShowsOnAboutOneLaunchInFourWithoutRemoveAds()
	{
		// A fixed seed makes the random draws of the 40 launches repeatable; one launch in four
		// would be about 10 shows, inside the accepted 5 to 16.
		Random.InitState(7);
		int shown = FeaturedAdUi.ShowCount;
		for (int i = 0; i < 40; i++)
		{
			Launch();
		}
		Assert.InRange(FeaturedAdUi.ShowCount - shown, 5, 16);

		shown = FeaturedAdUi.ShowCount;
		// Without the flag reset that Launch does, reloading the menu shows no further house ad.
		SceneManager.LoadScene(0);
		Assert.Equal(shown, FeaturedAdUi.ShowCount);

		Soomla.Store.SoomlaStore.MarkPaid("com.ralvetro.tunnel.removead");
		Buttons.RemoveAd();
		for (int i = 0; i < 20; i++)
		{
			Relaunch();
			Assert.Equal(0, FeaturedAdUi.ShowCount);
		}
	}

	// The house ad's once-a-run check cleared, then the menu loads.
	static void Launch()
	{
		typeof(GameEventManager).GetField("isHouseAdChecked", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, false);
		SceneManager.LoadScene(0);
		Host.Run(0.3f);
	}

	[Fact]
	public void ShareOnlyOnceFromFourHundredAndOnTheRateGameItMovesTheRatePrompt()
	{
		Game(0, 399);
		Assert.False(Notify.Instance.popUp.activeSelf);
		Game(0, 10);
		Game(0, 10);
		Game(0, 10);
		Game(0, 400);
		Assert.True(IsPopUp(TYPE.WOW_SHARE));
		Assert.False(MobileNativePopups.IsOpen);
		Assert.Equal(31, RateApp.rateAppAtGamePlay);

		// Ok closes the share popup; the 500 game after it must raise no popup, since the share
		// prompt came once already.
		Notify.Instance.Ok();
		Game(0, 500);
		Assert.False(Notify.Instance.popUp.activeSelf);
	}

	/// <summary>
	/// Each row gives the play time, a best score set by an earlier game when above zero, the
	/// game-over score, whether remove-ads is bought, whether a reward video and an interstitial
	/// are ready, and the offer expected. Rows differ mostly by one factor: 60 seconds instead of
	/// 80 gives no offer at 300; without a ready video a 300 gets an interstitial; with a best of
	/// 400, 320 still gets revival while 319 gets an interstitial; with no interstitial ready, 199
	/// gets the periodic button and 149 nothing.
	/// </summary>
	[Theory]
	[InlineData(60, 0, 300, false, true, true, "none")]
	[InlineData(80, 0, 300, true, true, true, "none")]
	[InlineData(80, 0, 200, false, true, true, "revival")]
	[InlineData(80, 400, 320, false, true, true, "revival")]
	[InlineData(80, 400, 319, false, true, true, "interstitial")]
	[InlineData(80, 0, 300, false, false, true, "interstitial")]
	[InlineData(80, 0, 199, false, true, false, "periodic")]
	[InlineData(80, 0, 149, false, true, false, "none")]
	public void AdPacingAtGameOver(float seconds, int best, int score, bool removeAds, bool video, bool interstitial, string offer)
	{
		if (best > 0)
		{
			Game(0, best);
			// A best of 400 raises the share popup, which Ok dismisses so it can't hide the offer
			// under test.
			Notify.Instance.Ok();
		}
		if (removeAds)
		{
			Soomla.Store.SoomlaStore.MarkPaid("com.ralvetro.tunnel.removead");
			Buttons.RemoveAd();
		}
		AdManager.RewardVideoReady = video;
		AdManager.InterstitialReady = interstitial;
		Game(seconds, score);

		Assert.Equal(seconds >= 70, PlayerPrefs.GetInt("keyFirstAd") == 1);
		Assert.Equal(offer == "revival", IsPopUp(TYPE.REVIVAL));
		Assert.Equal(offer == "interstitial" ? 1 : 0, Interstitials);
		Assert.Equal(offer == "periodic", ContextMenu.Instance.resumeVideoButton.activeSelf);
	}

	[Fact]
	public void InterstitialAfterThreeGamesAndHalfAMinuteOrAMinuteThenCountedAnew()
	{
		PlayerPrefs.SetInt("keyFirstAd", 1);
		Game(4, 5);
		Game(4, 5);
		Game(4, 5);
		Assert.Equal(0, Interstitials);
		Game(15, 5);
		Assert.Equal(1, Interstitials);

		// The count starts anew after the first interstitial: this game and the 50-second one
		// bring none, and the 8-second game after them brings the second.
		Game(0, 5);
		Game(50, 5);
		Assert.Equal(1, Interstitials);
		Game(8, 5);
		Assert.Equal(2, Interstitials);
	}

	[Fact]
	public void ASecondGameOverInTheSameRoundIsIgnored()
	{
		Buttons.Play();
		Host.Run(1f);
		// Two of the player's game-over calls landing in one round.
		GameManager.Instance.DoGameOver();
		GameManager.Instance.DoGameOver();
		Host.Run(0.5f);

		// A single Score_ event and a total score equal to the last score show that the second
		// call recorded nothing.
		Assert.Single(Analytics.events.FindAll(e => e.StartsWith("Score_")));
		Buttons.Stat();
		Host.Run(0.1f);
		Assert.Equal(ScoreManager.GetLastScore().ToString(), Object.FindObjectOfType<Stat>().UITotalScore.text);
	}
}
