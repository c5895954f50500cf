/*
 * Plays runs frame by frame and checks the rules of a run. It covers the start and tutorial hint
 * timing, how tunnel sections spawn and are recycled, rolling, speed steps, the camera dip, coins,
 * obstacles, holes, pause, cancelling the tutorial, a start refused while loading, and the
 * best-score percentage. Runs go on for a fixed time with Host.Run, or until a condition holds
 * with RunUntil, which hands an optional roll to Program.PlayUntil. Find searches the active
 * obstacle sets for a component. Several tests end by checking that Debug.exceptions is empty, so
 * an exception in game code fails them.
 */
using System.Collections.Generic;
using Notification;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
	static List<PlatformObstacleSet> Sets
	{
		get { return PlatformManager.instance.activePlatformObstacleSets; }
	}

	static int Count(string sound)
	{
		return AudioSource.played.FindAll(s => s == sound).Count;
	}

	static bool RunUntil(System.Func<bool> condition, float turn = 0)
	{
		// Callers assert the result, so a condition that never comes true fails the test. The
		// callers that pass 90 or 270 describe it as a quarter-turn roll to one side or the other.
		return Program.PlayUntil(condition, turn);
	}

	static T Find<T>() where T : Component
	{
		// This returns the first match in list order, or null when no active set holds one.
		foreach (PlatformObstacleSet set in Sets)
		{
			T found = set.GetComponentInChildren<T>();
			if (found != null)
			{
				return found;
			}
		}
		return null;
	}

	[Fact]
	public void PlayHidesTheMenuAndTheTutorialHintAfterThreeSeconds()
	{
		ContextMenu menu = ContextMenu.Instance;
		Buttons.Play();
		Host.Run(0.1f);
		Assert.True(menu.menu.activeSelf);
		// At 0.1 s the menu is still up and scaled above 1; by 0.3 s it is gone. The hint shows at
		// 2.9 s and is hidden by 3.9 s.
		Assert.True(menu.menu.transform.localScale.x > 1);
		Host.Run(0.2f);
		Assert.False(menu.menu.activeSelf);
		Assert.True(menu.gamePlay.activeSelf);
		Host.Run(2.6f);
		Assert.True(menu.UITutorial.gameObject.activeSelf);
		Host.Run(1f);
		Assert.False(menu.UITutorial.gameObject.activeSelf);
		Assert.True(GlobalData.isInGamePlay);
		Assert.Equal("1", Stat.GetTotalGamePlayed());
		Assert.Empty(Debug.exceptions);
	}

	[Fact]
	public void SectionsComePlainThenThemedAheadAndAreRecycledBehind()
	{
		Buttons.Play();
		Host.Run(0.9f);
		Assert.NotEmpty(Sets);
		// Every set present at 0.9 s is the plain PlatformSet0.
		Assert.All(Sets, s => Assert.Equal("PlatformSet0", s.name));
		HashSet<string> names = new HashSet<string>();
		List<PlatformObstacleSet> last = new List<PlatformObstacleSet>(Sets);
		int shown = 0, withCoins = 0;
		// 1500 steps of 0.02 s make thirty seconds. Every set must stay within 16 units of the
		// camera, so sets behind are recycled.
		for (int i = 0; i < 1500; i++)
		{
			Steer(0.02f);
			foreach (PlatformObstacleSet set in Sets)
			{
				names.Add(set.name);
				Assert.True(Vector3.Distance(set.transform.position, CameraService.Instance.camTransform.position) < 16);
				if (!last.Contains(set))
				{
					shown++;
					// A set counts as new on the first step it appears. Its first coin lane being
					// active counts as carrying coins.
					withCoins += set.coinLanes[0].gameObject.activeSelf ? 1 : 0;
				}
			}
			last = new List<PlatformObstacleSet>(Sets);
		}
		Assert.True(names.Count > 5);
		Assert.True(PlatformManager.instance.activePlatformSets.Count < 50);
		// The share of new sets with coins must lie between 1/25 and 2/5; with 100 new sets, that
		// is 4 to 40.
		Assert.InRange(withCoins, shown / 25, shown * 2 / 5);
	}

	[Fact]
	public void HoldingReversesTheRollAndTheScoreIsTheDistanceRun()
	{
		Buttons.Play();
		Host.Run(1f);
		Transform player = Player.Instance.transform;
		Assert.Equal(player.position, CameraService.Instance.camTransform.position);
		// The score tracks the distance run: it stays within 14 to 16 below the ball's z.
		Assert.InRange(ScoreManager.score, (int)player.position.z - 16, (int)player.position.z - 14);
		Assert.Equal(ScoreManager.score.ToString(), ScoreManager.Instance.UIScore.text);
		float free = Roll();
		Input.SetMouseButton(0, true);
		float held = Roll();
		Input.SetMouseButton(0, false);
		Assert.True(free > 0);
		// Holding must roll the other way, and faster than the free roll; releasing the button
		// restores the free direction.
		Assert.True(held < -free);
		Assert.True(Roll() > 0);
	}

	static float Roll()
	{
		Vector3 a = Player.Instance.transform.up;
		Host.Run(0.2f);
		Vector3 b = Player.Instance.transform.up;
		// This is the z part of the cross product of the two up vectors, the sine of the turn in
		// the XY plane; its sign gives the direction.
		return a.x * b.y - a.y * b.x;
	}

	[Fact]
	public void SpeedAndTurnRateRiseOnlyAtTheScoreSteps()
	{
		Player player = Player.Instance;
		Buttons.Play();
		RunUntil(() => ScoreManager.score >= 10);
		float speed = player.forwardSpeed;
		Assert.True(speed > 10);
		RunUntil(() => ScoreManager.score >= 20);
		// At score 20 the speed is just under 25 and the inverse rotation speed is 3.5. At 140
		// they are just under 35 and about 4.15 to 4.2.
		Assert.InRange(player.forwardSpeed, 24.5f, 25f);
		Assert.Equal(3.5f, player.inverseRotationSpeed);
		RunUntil(() => ScoreManager.score >= 140);
		Assert.InRange(player.forwardSpeed, 34.5f, 35f);
		Assert.InRange(player.inverseRotationSpeed, 4.15f, 4.2f);
	}

	[Fact]
	public void CameraDipsWhileAnObstacleBodyIsAheadThenComesBack()
	{
		CameraService camera = CameraService.Instance;
		Buttons.Play();
		// Rolled a quarter turn, to the side where the obstacle bodies stand.
		Assert.True(RunUntil(() => camera.currentPosition == camera.moveDownPosition, 270));
		Host.Run(0.1f);
		// 0.1 s after switching to the lower position, the camera's local height is already below
		// its starting one.
		Assert.True(camera.mainCamTransform.localPosition.y < camera.initialPosition.y);
		Assert.True(RunUntil(() => camera.currentPosition == camera.initialPosition));
	}

	[Fact]
	public void CoinTriggerHidesTheCoinAndAddsOneWhenTheIconLands()
	{
		Buttons.Play();
		Collider coin = null;
		Assert.True(RunUntil(() => (coin = Scenes.FindCollider(Scenes.COIN_LAYER)) != null));
		int balance = Balance;
		Player.Instance.gameObject.SendMessage("OnTriggerEnter", coin);
		// The coin hides and plays its sound at once. The flying icon is still on its way at 0.3
		// s, and the coin is added only when it lands by 0.6 s.
		Assert.False(coin.gameObject.activeSelf);
		Assert.Equal(1, Count("ruby"));
		Host.Run(0.3f);
		Transform icon = CoinEffects.Instance.transform.GetChild(1);
		Assert.True(icon.gameObject.activeSelf);
		Assert.True(icon.localPosition.x > 0);
		Assert.Equal(balance, Balance);
		Host.Run(0.3f);
		Assert.False(icon.gameObject.activeSelf);
		Assert.Equal(balance + 1, Balance);
	}

	[Fact]
	public void CircleObstacleAnimatesOnceWhenTheBallComesNear()
	{
		Buttons.Play();
		CircleObstacle circle = null;
		Assert.True(RunUntil(() => (circle = Find<CircleObstacle>()) != null));
		Assert.True(RunUntil(() => !circle.gameObject.activeInHierarchy));
		// The circle plays its animation exactly once before it leaves the hierarchy.
		Assert.Equal(new[] { "play CircleObstacle" }, circle.anim.calls);
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void RocketsFlyAtTheBallAsSkullsInHalloween(bool halloween)
	{
		if (halloween)
		{
			Buttons.HalloweenMode();
		}
		else
		{
			Buttons.Play();
		}
		RocketObstacle rocket = null;
		Assert.True(RunUntil(() => (rocket = Find<RocketObstacle>()) != null));
		float z = rocket.transform.localPosition.z;
		Host.Frame(0.02f);
		// A single 0.02 s frame must bring the rocket closer, with the skull mesh shown only in
		// the seasonal mode.
		Assert.True(rocket.transform.localPosition.z < z);
		Assert.Equal(halloween, rocket.skullMesh.activeSelf);
		Assert.Equal(!halloween, rocket.rocketMesh.activeSelf);
	}

	[Fact]
	public void ObstacleHitEndsTheRunASecondLater()
	{
		Buttons.Play();
		Host.Run(2f);
		HitObstacle();
		int score = ScoreManager.score;
		Assert.True(Player.Instance.destroyParticleSystem.isPlaying);
		Assert.True(CameraService.Instance.flashPanel.gameObject.activeSelf);
		Assert.Equal(1, Count("destroy"));
		Host.Run(0.1f);
		// The camera shakes sideways. The run is still on at 0.9 s after the hit and over by 1.1
		// s, with the score taken at the hit.
		Assert.True(CameraService.Instance.mainCamTransform.localPosition.x > 0);
		Host.Run(0.8f);
		Assert.True(GlobalData.isInGamePlay);
		Host.Run(0.2f);
		Assert.False(GlobalData.isInGamePlay);
		Assert.Equal(score, ScoreManager.GetLastScore());
		Assert.Empty(Debug.exceptions);
	}

	[Fact]
	public void TriggersAfterTheHitAreIgnored()
	{
		Buttons.Play();
		Collider coin = null;
		Assert.True(RunUntil(() => (coin = Scenes.FindCollider(Scenes.COIN_LAYER)) != null));
		int balance = Balance;
		HitObstacle();
		// After the hit, a coin trigger is ignored and a second obstacle hit plays no second
		// destroy sound.
		Player.Instance.gameObject.SendMessage("OnTriggerEnter", coin);
		HitObstacle();
		Assert.True(coin.gameObject.activeSelf);
		Assert.Equal(0, Count("ruby"));
		Assert.Equal(1, Count("destroy"));
		Host.Run(2f);
		Assert.Equal(balance, Balance);
		Assert.Empty(Debug.exceptions);
	}

	[Fact]
	public void FallThroughAHoleSoundsOnceFreezesTheScoreAndEndsTheRun()
	{
		Buttons.Play();
		// Rolled a quarter turn the other way, where the plain sections have their holes.
		Assert.True(RunUntil(() => Count("fall") > 0, 90));
		int score = ScoreManager.score;
		Host.Run(0.7f);
		// The fall sound plays once and the score stays frozen; the ball ends more than one unit
		// off the tunnel's axis.
		Assert.Equal(1, Count("fall"));
		Assert.Equal(score, ScoreManager.score);
		// Off the tunnel's axis, out through the hole.
		Vector3 position = Player.Instance.transform.position;
		Assert.True(Vector3.Distance(position, new Vector3(0, 0, position.z)) > 1);
		Assert.True(GlobalData.isInGamePlay);
		Host.Run(0.3f);
		// The run ends about a second after the fall is first heard (0.7 s plus 0.3 s).
		Assert.False(GlobalData.isInGamePlay);
		Assert.Equal(score, ScoreManager.GetLastScore());
	}

	[Fact]
	public void PauseStopsTheRunUntilResume()
	{
		Buttons.Play();
		Host.Run(1f);
		GameManager.Instance.DoPause();
		Assert.True(Notify.Instance.popUp.activeSelf);
		Assert.Equal(TYPE.PAUSE, Notify.type);
		Assert.True(Notify.Instance.resumeButton.activeSelf);
		int score = ScoreManager.score;
		Host.Run(1f);
		// The score does not move during a second of pause; after Resume it grows again.
		Assert.Equal(score, ScoreManager.score);
		Notify.Instance.Resume();
		Host.Run(0.5f);
		Assert.False(Notify.Instance.popUp.activeSelf);
		Assert.False(GlobalData.isInPause);
		Assert.True(ScoreManager.score > score);
	}

	[Fact]
	public void HelpStartsTheTutorialAndCancelReloadsTheMenuForANewRun()
	{
		Buttons.Help();
		Assert.True(GlobalData.isInTutorial);
		Buttons.Play();
		Host.Run(1f);
		// Cancelling the tutorial a second into the run goes back to the menu. A fresh Play must
		// then give a working run with sections and a score.
		Buttons.CancelTutorial();
		Host.Run(0.1f);
		Assert.False(GlobalData.isInTutorial);
		Assert.False(GlobalData.isInGamePlay);
		Assert.True(ContextMenu.Instance.menu.activeSelf);
		Buttons.Play();
		Host.Run(1f);
		Assert.True(ScoreManager.score > 0);
		Assert.NotEmpty(Sets);
		Assert.Empty(Debug.exceptions);
	}

	[Fact]
	public void PlayIsRefusedWhileALevelLoads()
	{
		// A load the engine has not finished yet.
		Navigation.Instance.isInLoading = true;
		Buttons.Play();
		Host.Run(1f);
		Assert.False(GlobalData.isInGamePlay);
		Assert.True(ContextMenu.Instance.menu.activeSelf);
		// The refused Play leaves the games-played count at "0".
		Assert.Equal("0", Stat.GetTotalGamePlayed());
		Assert.False(FBActionHandler.Instance.fbButton.activeSelf);
	}

	[Theory]
	[InlineData(50, false)]
	[InlineData(200, true)]
	public void ScoreShowsAgainstTheBestFromABestOf100(int best, bool shown)
	{
		// The best of an earlier run, read when the menu loads again.
		PlayerPrefs.SetInt(CONSTANT.KEY_HS, best);
		// Going back reloads the menu, which reads the stored best.
		Buttons.Back();
		Host.Run(0.1f);
		Buttons.Play();
		Host.Run(2f);
		// A best of 50 hides the percentage and 200 shows it. The text uses integer division, so a
		// score of 30 against a best of 200 gives "15%".
		Assert.Equal(shown, ScoreManager.Instance.UIBestScorePercentageParent.activeSelf);
		Assert.Equal(ScoreManager.score * 100 / best + "%", ScoreManager.Instance.UIBestScorePercentage.text);
	}
}
