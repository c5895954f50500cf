/*
 * Sets up OneSignal push handling and turns notifications that carry a virtualCurrency value into
 * a reward popup. Received and opened notifications both go through ProcessNotification, which
 * stores the title, body and amount in static fields that PushNotification reads. The popup is
 * shown right away when IsToShowNow allows it and an instance exists. Otherwise the notification
 * is marked pending, for PushNotification to show on its next start. SetPlayerExpertise tags the
 * player by high score.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.ralvetro.services.PushNotificationService
{
    public class PushNotificationHandler : MonoBehaviour
    {
        private const string KEY_VIRTUAL_CURRENCY = "virtualCurrency";
        private const string KEY_COME_BACK = "comeback";
        private const string KEY_TITLE = "title";

        private const string playerType = "playerType";
        private const string beginner = "beginner";
        private const string average = "average";
        private const string expert = "expert";

        /// <summary>
        /// Refers to the payload's own dictionary, which is cleared after processing.
        /// </summary>
        private Dictionary<string, object> additionalData;

        public const string defaultNotificationTitle = "CONGRATULATIONS !";

        public static PushNotificationHandler Instance;

        [SerializeField]
        private string oneSignalId_Android;
        [SerializeField]
        private string oneSignalId_Iphone;
        [SerializeField]
        private string googleAppId;
        [SerializeField]
        private string SCENE_TO_SHOW_PN;
        [SerializeField]
        private int averageScoreThreshold;
        [SerializeField]
        private int expertScoreThreshold;

        /// <summary>
        /// Static, so the popup can read them without a handler reference. ResetVariables clears
        /// them after the popup closes.
        /// </summary>
        public static string message = string.Empty;
        public static string title = string.Empty;
        public static int amount;
        public static bool titleFromServerAvailable;

        public static bool isPushNotificationPending;
        void Awake()
        {
            Instance = (Instance == null) ? this : Instance;
        }

        void Start()
        {
            Init();
        }

        private void Init()
        {
            // With in-focus display set to None, a notification that arrives while the app is in
            // focus shows no OneSignal alert and is handled in code.
            OneSignal.StartInit(oneSignalId_Android, googleAppId)
                    .HandleNotificationOpened(HandleNotificationOpened)
                    .HandleNotificationReceived(HandleNotificationReceived)
                    .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None)
                    .Settings(new Dictionary<string, bool>() { { "kOSSettingsAutoPrompt", true } })
                    .EndInit();
        }

        void HandleNotificationReceived(OSNotification notification)
        {
            OSNotificationPayload payload = notification.payload;
            ProcessNotification(payload);
        }

    void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            OSNotificationPayload payload = result.notification.payload;
            ProcessNotification(payload);
        }

        private void ProcessNotification(OSNotificationPayload payload)
        {
            additionalData = payload.additionalData;

            if (additionalData != null)
            {
                // Only notifications with a parsable virtualCurrency value set the statics. Others
                // leave the previous title, message and amount as they were.
                if (additionalData.ContainsKey(KEY_VIRTUAL_CURRENCY) && int.TryParse(System.Convert.ToString(additionalData[KEY_VIRTUAL_CURRENCY]), out int currency))
                {
                    title = !string.IsNullOrEmpty(payload.title) ? payload.title : defaultNotificationTitle;
                    message = payload.body;
                    // The amount arrives as a number or a numeric string; anything else gives no reward.
                    amount = currency;

                    // Otherwise the pending flag lets PushNotification.CheckToShow show it 0.8 s
                    // after a popup object starts in the allowed scene.
                    if (IsToShowNow() && PushNotification.Instance!=null)
                    {
                        PushNotification.Instance.ShowNotification();
                    }
                    else
                    {
                        isPushNotificationPending = true;
                    }
                }
                // Clears the payload's dictionary, the same object held in additionalData.
                additionalData.Clear();
            }
        }

        public void SetPlayerExpertise(int highScore)
        {
            // Checked from the top. With thresholds of 1000 and 300, a score of 1000 is tagged
            // expert, 500 average and 299 beginner. The expert and average branches delete the tag
            // before sending the new one.
            if (highScore >= expertScoreThreshold)
            {
                OneSignal.DeleteTag(playerType);
                OneSignal.SendTag(playerType, expert);
            }
            else if (highScore >= averageScoreThreshold)
            {
                OneSignal.DeleteTag(playerType);
                OneSignal.SendTag(playerType, average);
            }
            else
            {
                OneSignal.SendTag(playerType, beginner);
            }
        }

        private void DebugForError()
        {
            OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.DEBUG, OneSignal.LOG_LEVEL.DEBUG);
        }

        public static void ResetVariables()
        {
            // Called when the popup closes. Setting amount to 0 stops GiveVirtualCurrency from
            // granting again.
            message = string.Empty;
            title = string.Empty;
            amount = 0;
        }

        public static bool IsToShowNow()
        {
            // True only in the scene named by SCENE_TO_SHOW_PN, and only while neither the
            // tutorial nor gameplay is running.
            if (Application.loadedLevelName == Instance.SCENE_TO_SHOW_PN && !GlobalData.isInTutorial && !GlobalData.isInGamePlay)
            {
                return true;

            }
            return false;
        }
    }
}
