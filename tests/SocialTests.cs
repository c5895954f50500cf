/*
 * Tests for sharing, Facebook, the leaderboard and rating, run through the GameTest harness. Each
 * test presses UI buttons and advances simulated time with Host. It then checks the recorded side
 * effects: analytics events, native Java calls, Social calls, opened URLs, and the permission and
 * popup state. The helpers count analytics events, fetch the arguments of a recorded native share
 * call, and read the friend list's names in display order. The share tests settle the storage
 * permission request through NativeActivity before they expect the native share call.
 */
using System;
using System.IO;
using System.Linq;
using Facebook.Unity;
using Notification;
using TheNextFlow.UnityPlugins;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using Xunit;

public class SocialTests : GameTest
{
	/// <summary>
	/// The permission name used in every permission check, grant and denial in these tests.
	/// </summary>
	const string STORAGE = AndroidPermission.WRITE_EXTERNAL_STORAGE;

	/// <summary>
	/// Counts exact matches, so an event logged twice gives 2. The tests use this to tell a
	/// repeated report from a single one.
	/// </summary>
	static int Count(string analyticsEvent)
	{
		return Analytics.events.Count(e => e == analyticsEvent);
	}

	// The screen is read, and the share handed on, at the end of the next frame.
	static object[] Shared(int index)
	{
		// Running one short frame first is what lets the share call be recorded. The index picks
		// the nth recorded shareImage call, and ElementAt throws if fewer were made.
		Host.Frame(0.02f);
		// Only calls to this one shareImage method count. As the first test checks, args[0] is the
		// title, args[1] the message and args[2] the image as base64 text.
		return AndroidJavaClass.calls.Where(c => c.method == "ralvetro.com.nativeshare.NativeShare.shareImage").ElementAt(index).args;
	}

	static string[] FriendNames()
	{
		Transform list = FBActionHandler.Instance.friendList;
		// Children are read in sibling order, so the array matches the on-screen order. Each row
		// needs a "Name" child with a Text component, or the lookup fails with an exception.
		return Enumerable.Range(0, list.childCount).Select(i => list.GetChild(i).Find("Name").GetComponent<Text>().text).ToArray();
	}

	[Fact]
	public void ShareAsksForStorageThenHandsTheScoreAndScreenToTheNativeShare()
	{
		// The run ends with a score of 120, which the share message must quote.
		EndRun(120);
		Buttons.ShowMoreButtons();
		Host.Run(0.5f);
		Buttons.Share();
		Host.Run(0.6f);

		Assert.False(ContextMenu.Instance.UIMoreButtonsPopUp.activeSelf);
		// The share waits on the storage request, so no native call has been made yet.
		Assert.True(NativeActivity.IsPending(STORAGE));
		Assert.Empty(AndroidJavaClass.calls);
		NativeActivity.Grant(STORAGE);
		object[] args = Shared(0);
		Assert.Equal("#Tunnel", args[0]);
		Assert.StartsWith("Just managed a score in #tunnel of 120!", (string)args[1]);
		// Only the first four decoded bytes are compared, against a fixed file signature, so the
		// picture's content is not checked.
		Assert.Equal(new byte[] { 137, 80, 78, 71 }, Convert.FromBase64String((string)args[2]).Take(4));
		Assert.Equal(1, Count("Score_Shared"));

		// Once the permission is granted, a later share neither asks again nor waits, but it is
		// still counted.
		Buttons.ShareStat();
		Assert.False(NativeActivity.IsPending(STORAGE));
		Assert.Equal(2, Count("Score_Shared"));
		Assert.Empty(Debug.exceptions);
	}

	[Fact]
	public void DeniedOnceExplainsThenAsksAgainOrSharesAnyway()
	{
		Buttons.ShareStat();
		// A one-time denial opens the explanation popup instead of sharing.
		NativeActivity.DenyOnce(STORAGE);

		Assert.True(MobileNativePopups.IsOpen);
		Assert.Equal("ACCESS PERMISSION", MobileNativePopups.Title);
		Assert.Equal("SHARE ANYWAY", MobileNativePopups.CancelLabel);
		// The true button asks again: the request is pending once more and nothing has been
		// shared.
		MobileNativePopups.PressButton(true);
		Assert.True(NativeActivity.IsPending(STORAGE));
		Assert.Equal(0, Count("Score_Shared"));

		NativeActivity.DenyOnce(STORAGE);
		// The false button, labelled SHARE ANYWAY, shares without the permission.
		MobileNativePopups.PressButton(false);
		Assert.Equal(1, Count("Score_Shared"));
		Assert.NotNull(Shared(0));
	}

	[Fact]
	public void DeniedForeverSharesNowAndWithoutAskingLater()
	{
		Buttons.ShareStat();
		// A permanent denial shares at once, and later shares skip both the request and the popup.
		NativeActivity.DenyForever(STORAGE);
		Assert.Equal(1, Count("Score_Shared"));

		Buttons.ShareStat();
		Assert.False(NativeActivity.IsPending(STORAGE));
		Assert.False(MobileNativePopups.IsOpen);
		Assert.Equal(2, Count("Score_Shared"));
	}

	[Fact]
	public void HighScorePromptOpensTheExplanationBeforeSharing()
	{
		EndRun(450);

		Assert.True(Notify.Instance.popUp.activeSelf);
		Assert.Equal(TYPE.WOW_SHARE, Notify.type);
		// Accepting the WOW_SHARE prompt closes it and opens the permission explanation, still
		// before any native call.
		Notify.Instance.Share();
		Assert.False(Notify.Instance.popUp.activeSelf);
		Assert.True(MobileNativePopups.IsOpen);
		Assert.Empty(AndroidJavaClass.calls);

		MobileNativePopups.PressButton(false);
		Assert.Contains("450", (string)Shared(0)[1]);
		Assert.Empty(Debug.exceptions);
	}

	[Fact]
	public void FacebookLogsInPaysOnceAndListsFriendsBestFirst()
	{
		// Ann scores 50 and Bob 300, so the list must show Bob first. The gift request must be
		// consumed during login.
		FB.AddFriendScore("Ann", 50);
		FB.AddFriendScore("Bob", 300);
		FB.AddAppRequest("Ann", "a gift", CONSTANT.giftID);
		int balance = Balance;

		Buttons.Facebook();
		// Two presses must log in once, so the 25-coin reward and the login event each appear
		// once.
		Buttons.Facebook();
		Host.Run(1f);

		Assert.True(FBActionHandler.Instance.IsLoggedIn);
		Assert.Equal(balance + 25, Balance);
		Assert.Equal(1, Count("Facebook_Logged_In"));
		Assert.Empty(FB.PendingAppRequests);
		// Rows are sorted by score from highest to lowest, with the player's own "YOU" row last.
		Assert.Equal(new[] { "Bob", "Ann", "YOU" }, FriendNames());
	}

	[Fact]
	public void FacebookButtonHidesAwayFromTheMenuAndTheMenuReloadsFriends()
	{
		Buttons.Facebook();
		// Cy is added after login, so Cy appears only once the menu reloads the friends.
		FB.AddFriendScore("Cy", 500);
		FB.AddAppRequest("Cy", "join");

		Buttons.Stat();
		Host.Run(0.5f);
		// Leaving the menu hides the Facebook button, and returning with Back shows it again and
		// reloads the list.
		Assert.False(FBActionHandler.Instance.fbButton.activeSelf);
		Buttons.Back();
		Host.Run(0.5f);
		Assert.True(FBActionHandler.Instance.fbButton.activeSelf);
		Assert.Equal(new[] { "Cy", "YOU" }, FriendNames());
		Assert.Empty(FB.PendingAppRequests);

		Buttons.Play();
		Assert.False(FBActionHandler.Instance.fbButton.activeSelf);
	}

	[Fact]
	public void FacebookShareAndInviteReportTheirResultAndClosePopup()
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// The Facebook share and invite report their results on the console, so output is
		// captured. The finally block restores it even if an assertion fails.
		Console.SetOut(output);
		try
		{
			UnityEngine.Object.FindObjectOfType<FacebookLikeAndShare>().FacebookShare();
			// A popup is opened first so that the test can see the share close it.
			Notify.OpenPopUp("", "", TYPE.SUCCESS);
			Buttons.ShareOnFacebook();
			Assert.False(Notify.Instance.popUp.activeSelf);
			Assert.Equal(IncentiveService.OFFERS.FACEBOOK_SHARE, IncentiveService.Instance.CURRENT_OFFER);

			Notify.OpenPopUp("", "", TYPE.SUCCESS);
			Buttons.Invite();
			Assert.False(Notify.Instance.popUp.activeSelf);
			Assert.Equal(IncentiveService.OFFERS.FACEBOOK_INVITE, IncentiveService.Instance.CURRENT_OFFER);
		}
		finally
		{
			Console.SetOut(console);
		}
		// The score is 0 because no run has ended in this test.
		Assert.Contains("Shared \"#Tunnel\": Just managed a score in #tunnel of 0!", output.ToString());
		Assert.Contains("Facebook share done", output.ToString());
		Assert.Contains("Invite sent: #Tunnel is so much FUN", output.ToString());
	}

	[Fact]
	public void LeaderboardSignsInOnceReportsTheBestAndAchievementsOpen()
	{
		EndRun(80);
		Buttons.Leaderboard();
		Buttons.Leaderboard();
		Buttons.Achievement();

		string score = "score 80 " + CONSTANT.LEADERBOARD_ID;
		// Authentication appears once, although the leaderboard is pressed twice. Each press
		// reports the best score and then opens the leaderboard UI.
		Assert.Equal(new[] { "authenticate", score, "leaderboard UI", score, "leaderboard UI", "achievements UI" }, Social.calls);
	}

	[Fact]
	public void RateOpensTheStorePageAndIsReportedOnce()
	{
		Buttons.Rate();
		Buttons.Rate();

		// Each press opens the store page, but only the first is reported as "Rated".
		Assert.Equal(new[] { CONSTANT.RATE_URL, CONSTANT.RATE_URL }, Application.openedURLs);
		Assert.Equal(1, Count("Rated"));
	}
}
