// Stands in for the Facebook Unity SDK's result types (plain values, no JSON).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    /// <summary>
    /// In this stub IResult has only Error and Cancelled; the SDK's results also expose the raw
    /// response and its parsed dictionary.
    /// </summary>
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
    }

    public interface IScoresResult : IResult
    {
        IList<FBScore> Scores { get; }
    }

    public interface IAppRequestsResult : IResult
    {
        IList<AppRequest> Requests { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    public class FBScore
    {
        public string UserId;
        public string Name;
        public int Score;
    }

    public class AppRequest
    {
        public string Id;
        public string From;
        public string Message;
        public string Data;
    }

    class Result : ILoginResult, IShareResult, IAppRequestResult, IScoresResult, IAppRequestsResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
        public string PostId { get; set; }
        public string RequestID { get; set; }
        public IList<FBScore> Scores { get; set; }
        public IList<AppRequest> Requests { get; set; }
    }
}
