/*
 * Drives Facebook sign-in and what follows it: FBLogin requests read permissions, and OnLogin, on
 * success, pays the first-login reward, posts the best score, reloads the friends' scores and
 * handles pending app requests. LoadScore rebuilds the list from scratch, then
 * RepositionFriendList orders it by score and UpdateScoreLocalization relabels the player's own
 * row. items and scores are parallel lists that the later two methods index together.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Facebook sign-in, the friends' score list (best first), pending app requests and score sharing.
/// </summary>
public class FBActionHandler : MonoBehaviour
{
    /// <summary>
    /// The first Awake sets it; later instances leave it unchanged.
    /// </summary>
    public static FBActionHandler Instance;

    public GameObject fbButton;
    public GameObject connect;
    // Each entry is a copy of friendItemPrefab under friendList, with child Texts "Name" and "Score".
    public Transform friendList;
    public GameObject friendItemPrefab;
    public Text scoreLabel;

    /// <summary>
    /// Entry i of items displays scores[i]; both lists are cleared and filled together in
    /// LoadScore.
    /// </summary>
    readonly List<GameObject> items = new List<GameObject>();
    readonly List<FBScore> scores = new List<FBScore>();

    public bool IsLoggedIn
    {
        get { return FB.IsInitialized && FB.IsLoggedIn; }
    }

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        if (!FB.IsInitialized)
        {
            FB.Init();
        }
    }

    public void FBLogin()
    {
        if (!FB.IsInitialized)
        {
            FB.Init();
        }
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, OnLogin);
    }

    void OnLogin(ILoginResult result)
    {
        // Success is judged by FB.IsLoggedIn, not by the result object.
        if (!FB.IsLoggedIn)
        {
            Debug.Log("Facebook login failed: " + result.Error);
            return;
        }

        // Pays only on the first login ever.
        if (IncentiveService.Instance != null)
        {
            IncentiveService.Instance.Give20RubyForFirstTimeFBLogin();
        }

        SendScore(ScoreManager.highScore);
        LoadScore();
        GetRequests();
    }

    // The player's entry keeps the best score posted so far.
    public void SendScore(int score)
    {
        if (IsLoggedIn)
        {
            // Posts the larger value: with score 40 and highScore 120, 120 is posted.
            FB.PostScore(Mathf.Max(score, ScoreManager.highScore));
        }
    }

    public void LoadScore()
    {
        if (!IsLoggedIn)
        {
            return;
        }
        FB.GetScores(result =>
        {
            // Old rows are removed before the error check, so a failed request leaves an empty
            // list.
            foreach (GameObject item in items)
            {
                Destroy(item);
            }
            items.Clear();
            scores.Clear();

            if (!string.IsNullOrEmpty(result.Error) || friendList == null || friendItemPrefab == null)
            {
                return;
            }
            foreach (FBScore score in result.Scores)
            {
                GameObject item = Instantiate(friendItemPrefab);
                item.transform.SetParent(friendList, false);
                item.SetActive(true);
                item.transform.Find("Name").GetComponent<Text>().text = score.Name;
                item.transform.Find("Score").GetComponent<Text>().text = score.Score.ToString();
                items.Add(item);
                scores.Add(score);
            }
            RepositionFriendList();
            UpdateScoreLocalization();
        });
    }

    public void RepositionFriendList()
    {
        // Indices are sorted by descending score; scores 5, 20 and 10 give order 1, 2, 0, so item
        // 1 becomes the first sibling. OrderByDescending is stable, so ties keep their load order.
        int[] order = Enumerable.Range(0, items.Count).OrderByDescending(i => scores[i].Score).ToArray();
        for (int i = 0; i < order.Length; i++)
        {
            items[order[i]].transform.SetSiblingIndex(i);
        }
    }

    public void UpdateScoreLocalization()
    {
        for (int i = 0; i < items.Count; i++)
        {
            // Without a current access token the right side is null, and no row with a non-null
            // UserId matches.
            if (scores[i].UserId == AccessToken.CurrentAccessToken?.UserId)
            {
                items[i].transform.Find("Name").GetComponent<Text>().text = SocialService.Localized(() => Messages.you);
            }
        }
        if (scoreLabel != null)
        {
            scoreLabel.text = SocialService.Localized(() => Messages.score);
        }
    }

    // A request carrying CONSTANT.giftID is a gift; each one is logged, then deleted.
    public void GetRequests()
    {
        if (!IsLoggedIn)
        {
            return;
        }
        FB.GetAppRequests(result =>
        {
            foreach (AppRequest request in result.Requests)
            {
                Debug.Log((request.Data == CONSTANT.giftID ? "Facebook gift from " : "Facebook request from ") + request.From + ": " + request.Message);
                // Every request is deleted after logging, gift or not.
                FB.DeleteAppRequest(request.Id);
            }
        });
    }

    public void ShareScoreOnFB(int score)
    {
        SocialService.ShareScoreLink(score, success => Debug.Log("Facebook share " + (success ? "done" : "failed")));
    }
}
