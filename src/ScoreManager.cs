using UnityEngine;
using UnityEngine.UI;
using com.ralvetro.services.PushNotificationService;

/// <summary>
/// Counts the run's score from the distance the ball runs and keeps the best score.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	public static ScoreManager Instance;
	public static int score;
	public static int highScore;
	const string KEY_LAST_SCORE = "key_last_score";

	public float meter;
	public Text UIScore;
	public Text UIBestScorePercentage;
	public GameObject UIBestScorePercentageParent;
	public Text UILastScore;
	public Text UIBestScore;

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
		}

		highScore = PlayerPrefs.GetInt(CONSTANT.KEY_HS);
	}

	public void UpdateScore()
	{
		// The ball keeps moving once the run is over, so the distance counts only until then.
		if (!GlobalData.isInGameOver)
		{
			meter += GamePlay.current.player.forwardSpeed * Time.deltaTime;
		}

		score = (int)meter;
		UIScore.text = score.ToString();

		if (highScore > 0)
		{
			UIBestScorePercentage.text = (score * 100 / highScore) + "%";
		}
	}

	public static void SaveLastScore()
	{
		PlayerPrefs.SetInt(KEY_LAST_SCORE, score);
	}

	public static int GetLastScore()
	{
		return PlayerPrefs.GetInt(KEY_LAST_SCORE);
	}

	/// <summary>
	/// Runs before SaveHighScore, so a last score above the stored best is a new record.
	/// </summary>
	public void SetScoreToGameOverUI()
	{
		int lastScore = GetLastScore();
		UILastScore.text = lastScore.ToString();
		UIBestScore.text = Mathf.Max(lastScore, highScore).ToString();

		if (lastScore > highScore)
		{
			ContextMenu.Instance.ShowBestScoreCelebration();
		}
	}

	public void SaveHighScore()
	{
		int lastScore = GetLastScore();
		if (lastScore > highScore)
		{
			highScore = lastScore;
			PlayerPrefs.SetInt(CONSTANT.KEY_HS, highScore);
		}

		if (PushNotificationHandler.Instance != null)
		{
			PushNotificationHandler.Instance.SetPlayerExpertise(highScore);
		}
	}
}
