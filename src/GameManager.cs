/*
 * Runs a round's lifecycle through static events and shared GlobalData flags. Start resets the
 * board and, if isToRevive is set, revives 0.2 s later. DoPlay starts a round at a given score;
 * DoGameOver ends it once per reset, then shows either a one-time share popup for scores of 400
 * up, a rate prompt on a set game count, or a fullscreen ad. DoRevive resumes from the score and
 * difficulty saved at game over.
 */
using System;
using UnityEngine;
using com.ralvetro.services.Analytics;
using com.ralvetro.commerce.CyravanStore;

public class GameManager : MonoBehaviour 
{
	//Events
	public static event Action OnGameStart;
	public static event Action OnGameOver;
	public static event Action OnGameRevival;

	//PlayerPrefs key
	const string KEY_WOW_SHARE = "keyWowShare";
	/// <summary>
	/// A score of 400 shows the share popup; 399 does not.
	/// </summary>
	const int MIN_SCORE_WOW_SHARE = 400;

	public static GameManager Instance;

	public MonoBehaviour monoBehaviour;
	public static bool isToRevive;
	static bool isVideoRevival;

	/// <summary>
	/// Guard making DoGameOver run once; only DoReset clears it.
	/// </summary>
	public static bool isDoGameOverCalled;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this; 
			monoBehaviour = this;
		}
	}

	void Start()
	{
		DoReset ();

		if (isToRevive) 
		{
			isToRevive = false;
			// Invoke finds the method by its name string, so renaming DoRevive stops the revival
			// without a compile error.
			Invoke ("DoRevive", 0.2f);
		}
	}

	public void DoPlay(int score)
	{
		// Raised before the loading check, so listeners run even when the method returns early.
		OnGameStart ();

		if (Navigation.Instance.isInLoading) 
		{
			return;
		}
		
		GlobalData.isInGamePlay = true;
		GlobalData.isToStartMainGame = false;

		//This will be used to fasten the difficulty
		ScoreManager.Instance.meter = score;
		ScoreManager.score = score;

		// isToStartMainGame stays false for the first second of a round.
		TransformService.Delay (this, 1f, (isDone) => 
		{
			GlobalData.isToStartMainGame = true;
		});

		ContextMenu.Instance.HideMenu ();
		GamePlay.current.platformManagerObj.SetActive (true);
		Stat.SetGamePlayCounts ();
		Stat.Instance.CountSeconds ();
		StartCoroutine (PlatformManager.instance.SetAlphaToMaterial ());
	}

	public void DoTutorial()
	{
		GlobalData.isInTutorial = true;
	}

	public void DoGameOver()
	{
		// Any later call returns before events, saving or ads.
		if (isDoGameOverCalled) 
		{
			isDoGameOverCalled = true;
			return;
		}

		isDoGameOverCalled = true;
		OnGameOver ();
		AnalyticsService.ReportScore(ScoreManager.score);
		GlobalData.isToStartMainGame = false;

		Stat.SetScore ();
		Stat.Instance.StopCountingSeconds ();
		GlobalData.isInGameOver = true;
		GlobalData.isInGamePlay = false;
		GamePlay.current.difficulty.SaveDifficulty();
		FBActionHandler.Instance.SendScore (ScoreManager.score);
		ScoreManager.SaveLastScore ();

		// The share path reloads the gameplay level and returns, skipping the rate prompt and the
		// ad.
		if (IsToShowWowPanda (ScoreManager.score)) 
		{
			if (int.Parse(Stat.GetTotalGamePlayed()) == RateApp.rateAppAtGamePlay)
				RateApp.rateAppAtGamePlay = 31;

			if (AdExpert.alreadyInRevival == true) 
			{
				AdExpert.IsPeriodicVideoRevivalPending = false;
			}

			ShowWowPanda ();
			Navigation.Instance.LoadLevel (Navigation.LEVEL.GAMEPLAY);
			return;
		}

		// The rate prompt fires only when the played count equals the threshold exactly.
		if (int.Parse(Stat.GetTotalGamePlayed()) == RateApp.rateAppAtGamePlay) 
		{
			RateApp.CheckForReviewApp ();

			if (AdExpert.alreadyInRevival == true) 
			{
				AdExpert.IsPeriodicVideoRevivalPending = false;
			}

			Navigation.Instance.LoadLevel (Navigation.LEVEL.GAMEPLAY);
		} 
		else 
		{
			if (GlobalData.isInGameOver) 
			{
				AdExpert.instance.ShowFullScreenAdIfAppropriate ();
			} 
		}
	}

	/// <summary>
	/// Clears the game-over guard, pushes the score to the game-over UI and saves the high score
	/// before the platforms and player are reset.
	/// </summary>
	public void DoReset()
	{
		isDoGameOverCalled = false;

		PlatformManager.instance.ResetMaterialVisibleDistance ();
		ScoreManager.Instance.SetScoreToGameOverUI ();
		ScoreManager.Instance.SaveHighScore ();
		GamePlay.current.platformManager.ResetPlatforms ();
		// Puts the player back at z=15 at its starting speeds; Difficulty eases them up from there.
		GamePlay.current.player.gameObject.transform.position = new Vector3 (0, 0, 15);
		GlobalData.isInGameOver = false;
		GlobalData.isInGamePlay = false;
		GlobalData.isInTutorial = false;
		GamePlay.current.player.forwardSpeed = 10.0f;
		GamePlay.current.player.inverseRotationSpeed = 3.5f;
	}

	public void DoPause()
	{
		Notification.Notify.HideProgressBar ();
		Notification.Notify.OpenPopUp (Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.paused)), 
			Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.resume_game)), Notification.TYPE.PAUSE);
		GlobalData.isInPause = true;
		// Freezes time-scaled updates; DoResume restores 1 but leaves isInPause set.
		Time.timeScale = 0;
	}

	void Pause()
	{
		Time.timeScale = 0; 
	}

	public void DoResume()
	{
		Time.timeScale = 1;
	}

	/// <summary>
	/// Score comes from the value saved by ScoreManager.SaveLastScore and speeds from
	/// SaveDifficulty, both written in DoGameOver.
	/// </summary>
	public void DoRevive()
	{
		OnGameRevival ();
		AdExpert.isVideoAdPending = true;
		AdExpert.alreadyInRevival = true;

		GlobalData.isInGamePlay = true;
		GlobalData.isToStartMainGame = true;
		isVideoRevival = isVideoRevival;

		GamePlay.current.difficulty.SetLastDifficulty();
		ContextMenu.Instance.DeactivateMenu();
		ScoreManager.Instance.meter = ScoreManager.GetLastScore();
		ScoreManager.score = ScoreManager.GetLastScore();
		Stat.Instance.CountSeconds ();
		GamePlay.current.platformManagerObj.SetActive (true);
		StartCoroutine(PlatformManager.instance.SetAlphaToMaterial ());
	}

	bool IsToShowWowPanda(int score)
	{
		// True only when the popup has never been shown and the score is at least 400;
		// ShowWowPanda writes the key, so it appears once per install.
		if (!PlayerPrefs.HasKey (KEY_WOW_SHARE) && score >= MIN_SCORE_WOW_SHARE) 
		{
			return true;
		}

		return false;
	}

	void ShowWowPanda()
	{
		PlayerPrefs.SetInt (KEY_WOW_SHARE, 1);
		Notification.Notify.OpenPopUp (Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.share)), 
			Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.wow_panda)), 
			Notification.TYPE.WOW_SHARE);
	}
}
