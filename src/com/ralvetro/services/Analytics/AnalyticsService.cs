/*
 * Sends Unity Analytics custom events, all with the same shared, empty parameter dictionary. The
 * Facebook login and rated events are sent only the first time, tracked by PlayerPrefs keys.
 * Scores are reported in buckets of ten.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

namespace com.ralvetro.services.Analytics
{
    public static class AnalyticsService
    {
        private const string KEY_FB_LOGIN = "keyFBLogIn";
        private const string KEY_RATED = "keyRated";

        static Dictionary<string, object> dict = new Dictionary<string, object>();

        public static void Report(string eventName)
        {
            if(eventName == "Facebook_Logged_In")
            {
                SendFacebookLoggedInEvent();
                return;
            }

            if (eventName == "Rated")
            {
                SendRatedEvent();
                return;
            }

            UnityEngine.Analytics.Analytics.CustomEvent(eventName, dict);
        }

        private static void SendFacebookLoggedInEvent()
        {
            if (PlayerPrefs.HasKey(KEY_FB_LOGIN))
            {
                return;
            }

            PlayerPrefs.SetInt(KEY_FB_LOGIN, 1);
            UnityEngine.Analytics.Analytics.CustomEvent("Facebook_Logged_In", dict);
        }

        private static void SendRatedEvent()
        {
            if (PlayerPrefs.HasKey(KEY_RATED))
            {
                return;
            }

            PlayerPrefs.SetInt(KEY_RATED, 1);
            UnityEngine.Analytics.Analytics.CustomEvent("Rated", dict);
        }

        public static void ReportScore(int score)
        {
            // The score is rounded up to the next multiple of 10 strictly above it. For example,
            // 23 gives 10 - 3 + 23 = 30, 30 gives 40, and 0 gives 10, producing event names such
            // as Score_30.
            score = 10 - score % 10 + score;
            string report = "Score_" + score;
            UnityEngine.Analytics.Analytics.CustomEvent(report, dict);
        }
    }
}
