/*
 * Keeps games played, total score, best score and seconds played in PlayerPrefs. The static
 * setters add to these values after a run. CountSeconds and StopCountingSeconds time play through
 * Update. Start fills the stats texts once, and only when they are assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Play statistics kept in PlayerPrefs, and the stats page that shows them.
/// </summary>
public class Stat : MonoBehaviour
{
	const string KEY_GAME_PLAYED = "stat_game_played";
	const string KEY_TOTAL_SCORE = "stat_total_score";
	const string KEY_BEST_SCORE = "stat_best_score";
	const string KEY_TIME_SPENT = "stat_time_spent";

	public static Stat Instance;

	public Text UIGamePlayed;
	public Text UIBestScore;
	public Text UITotalScore;
	public Text UIAverage;
	public Text UITimeSpent;

	bool isCounting;
	float seconds;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}
	}

	void Start()
	{
		if (UIGamePlayed != null)
		{
			int played = PlayerPrefs.GetInt(KEY_GAME_PLAYED);
			int total = PlayerPrefs.GetInt(KEY_TOTAL_SCORE);
			UIGamePlayed.text = played.ToString();
			UIBestScore.text = GetBestScore();
			UITotalScore.text = total.ToString();
			// Uses an integer average, and shows 0 when no game has been played; for example, a
			// total of 250 over 3 games shows 83.
			UIAverage.text = (played > 0 ? total / played : 0).ToString();
			// Truncates the stored seconds to whole seconds and shows them as a TimeSpan, so
			// 3725.6 shows as 01:02:05.
			UITimeSpent.text = TimeSpan.FromSeconds((int)PlayerPrefs.GetFloat(KEY_TIME_SPENT)).ToString();
		}
	}

	void Update()
	{
		if (isCounting)
		{
			seconds += Time.deltaTime;
		}
	}

	public void CountSeconds()
	{
		isCounting = true;
	}

	public void StopCountingSeconds()
	{
		isCounting = false;
		// Adds this session's seconds to the stored total and then zeroes them, so a second call
		// adds nothing until counting runs again.
		PlayerPrefs.SetFloat(KEY_TIME_SPENT, PlayerPrefs.GetFloat(KEY_TIME_SPENT) + seconds);
		seconds = 0;
	}

	public static void SetGamePlayCounts()
	{
		PlayerPrefs.SetInt(KEY_GAME_PLAYED, PlayerPrefs.GetInt(KEY_GAME_PLAYED) + 1);
	}

	public static void SetScore()
	{
		PlayerPrefs.SetInt(KEY_TOTAL_SCORE, PlayerPrefs.GetInt(KEY_TOTAL_SCORE) + ScoreManager.score);

		if (ScoreManager.score > PlayerPrefs.GetInt(KEY_BEST_SCORE))
		{
			PlayerPrefs.SetInt(KEY_BEST_SCORE, ScoreManager.score);
		}
	}

	public static string GetTotalGamePlayed()
	{
		return PlayerPrefs.GetInt(KEY_GAME_PLAYED).ToString();
	}

	public static string GetBestScore()
	{
		return PlayerPrefs.GetInt(KEY_BEST_SCORE).ToString();
	}
}
