/*
 * Shares the player's score or an invite, and shows the Social leaderboard and achievements.
 * Native sharing sends a screenshot of the current frame; Facebook sharing sends a link or an app
 * request. Scores come from ScoreManager's saved last score and high score, and texts come from
 * Localize through Localized. Each Facebook call runs FB.Init first if the SDK is not initialized,
 * and passes true to its callback only when the result is neither cancelled nor an error.
 */
using System;
using System.Collections;
using System.Linq.Expressions;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Native share of the score with a screenshot, Facebook share and invite, leaderboard and achievements.
/// </summary>
public class SocialService : MonoBehaviour
{
    public static SocialService Instance;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    // isScoreShare: the score text, else the download text. isLastScore: the last run's score, else the best.
    public void Share(bool isScoreShare, bool isLastScore)
    {
        // The best score is the larger of the saved high score and the last run, because the last
        // run may not be saved as the high score yet. For example, high score 40 and last run 55
        // give 55.
        int score = isLastScore ? ScoreManager.GetLastScore() : Mathf.Max(ScoreManager.highScore, ScoreManager.GetLastScore());
        string message = isScoreShare ? ScoreText(score) : Localized(() => Messages.download_this_amazing_game);
        StartCoroutine(ShareScreen(message));
    }

    // The screen can be read only once the frame is drawn.
    IEnumerator ShareScreen(string message)
    {
        yield return new WaitForEndOfFrame();

        // Copies the whole screen into a new texture; Apply uploads those pixels before the
        // texture is shared.
        Texture2D texture = new Texture2D(Screen.width, Screen.height);
        texture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        texture.Apply();

        Services.API.ShareAPI.ShareImage(Localized(() => Messages.shared_title), message, texture);
    }

    public static void ShareOnFacebook(Action<bool> callback)
    {
        ShareScoreLink(Mathf.Max(ScoreManager.highScore, ScoreManager.GetLastScore()), callback);
    }

    public static void ShareScoreLink(int score, Action<bool> callback)
    {
        if (!FB.IsInitialized)
        {
            FB.Init();
        }
        FB.ShareLink(new Uri(CONSTANT.FB_APP_LINK), Localized(() => Messages.shared_title), ScoreText(score), new Uri(CONSTANT.FB_IMAGE),
                     result => callback?.Invoke(IsSuccess(result)));
    }

    public static void InviteOnFacebook(Action<bool> callback)
    {
        if (!FB.IsInitialized)
        {
            FB.Init();
        }
        FB.AppRequest(Localized(() => Messages.download_this_amazing_game), null, "", Localized(() => Messages.shared_title),
                      result => callback?.Invoke(IsSuccess(result)));
    }

    public static void ShowLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            ReportAndShowLeaderBoard();
        }
        else
        {
            // A player who is not signed in is asked to authenticate first. The score is reported
            // and the board shown only if that succeeds; a failure does nothing.
            Social.localUser.Authenticate(success => { if (success) ReportAndShowLeaderBoard(); });
        }
    }

    static void ReportAndShowLeaderBoard()
    {
        // Reports the stored high score, not the current run, and then opens the board at once;
        // the report's result is ignored.
        Social.ReportScore(ScoreManager.highScore, CONSTANT.LEADERBOARD_ID, success => { });
        Social.ShowLeaderboardUI();
    }

    public static void ShowAchievement()
    {
        Social.ShowAchievementsUI();
    }

    public static string ScoreText(int score)
    {
        // Replaces every "100" in the localized sentence with the score, so a score of 57 puts
        // "57" wherever "100" stood.
        return Localized(() => Messages.just_managed_a_score).Replace("100", score.ToString());
    }

    public static string Localized(Expression<Func<string>> key)
    {
        return Localize.Instance.GetTextValue(Localize.GetMemberName(key));
    }

    static bool IsSuccess(IResult result)
    {
        return !result.Cancelled && string.IsNullOrEmpty(result.Error);
    }
}
