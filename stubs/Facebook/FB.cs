// Stands in for the Facebook Unity SDK's FB class: one local player, scores, app requests, dialogs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public static class FB
    {
        public const string LocalPlayerId = "local";
        public const string LocalPlayerName = "You";

        static int playerScore;
        static readonly List<FBScore> friends = new List<FBScore>();
        static readonly List<AppRequest> requests = new List<AppRequest>();
        static int idCount;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// Sets IsInitialized and runs the callback at once; the SDK initializes asynchronously and
        /// calls back later.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Always logs in at once as the local player, with no dialog and no cancel, unlike the
        /// SDK's login dialog.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            CheckInit();
            AccessToken.CurrentAccessToken = new AccessToken { UserId = LocalPlayerId, Permissions = permissions ?? Enumerable.Empty<string>() };
            UnityEngine.Debug.Log("[Facebook] Logged in as " + LocalPlayerName);
            callback?.Invoke(new Result { AccessToken = AccessToken.CurrentAccessToken });
        }

        public static void PostScore(int score, FacebookDelegate<IResult> callback = null)
        {
            CheckInit();
            if (IsLoggedIn)
            {
                playerScore = score;
            }
            callback?.Invoke(new Result { Error = IsLoggedIn ? null : "Not logged in" });
        }

        // The player's entry first, then the friends in the order added (not sorted).
        public static void GetScores(FacebookDelegate<IScoresResult> callback)
        {
            CheckInit();
            if (!IsLoggedIn)
            {
                callback(new Result { Error = "Not logged in", Scores = new List<FBScore>() });
                return;
            }
            List<FBScore> scores = new List<FBScore> { new FBScore { UserId = LocalPlayerId, Name = LocalPlayerName, Score = playerScore } };
            scores.AddRange(friends.Select(f => new FBScore { UserId = f.UserId, Name = f.Name, Score = f.Score }));
            callback(new Result { Scores = scores });
        }

        public static void GetAppRequests(FacebookDelegate<IAppRequestsResult> callback)
        {
            CheckInit();
            callback(new Result { Error = IsLoggedIn ? null : "Not logged in", Requests = IsLoggedIn ? requests.ToList() : new List<AppRequest>() });
        }

        public static void DeleteAppRequest(string requestId, FacebookDelegate<IResult> callback = null)
        {
            CheckInit();
            requests.RemoveAll(r => r.Id == requestId);
            callback?.Invoke(new Result());
        }

        /// <summary>
        /// Only logs the share and reports success with a new post id; the SDK opens a share dialog
        /// that the user can cancel.
        /// </summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            CheckInit();
            UnityEngine.Debug.Log("[Facebook] Shared \"" + contentTitle + "\": " + contentDescription + " " + contentURL);
            callback?.Invoke(new Result { PostId = "post" + (++idCount) });
        }

        /// <summary>
        /// Logs the invite and always succeeds, ignoring to, data and title; the SDK shows a
        /// request dialog instead.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            CheckInit();
            UnityEngine.Debug.Log("[Facebook] Invite sent: " + message);
            callback?.Invoke(new Result { RequestID = "request" + (++idCount) });
        }

        // Host hooks.
        public static int PlayerScore
        {
            get { return playerScore; }
        }

        public static IReadOnlyList<AppRequest> PendingAppRequests
        {
            get { return requests; }
        }

        public static void AddFriendScore(string name, int score)
        {
            friends.Add(new FBScore { UserId = "friend" + friends.Count, Name = name, Score = score });
        }

        public static AppRequest AddAppRequest(string from, string message, string data = "")
        {
            AppRequest request = new AppRequest { Id = "request" + (++idCount), From = from, Message = message, Data = data };
            requests.Add(request);
            return request;
        }

        // Logged out, not initialized, no score, friends or requests.
        public static void Reset()
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
            playerScore = 0;
            friends.Clear();
            requests.Clear();
        }

        static void CheckInit()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("FB.Init() has not been called.");
            }
        }
    }
}
