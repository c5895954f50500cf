/*
 * Shows the reward popup for a push notification whose data the handler has stored in static
 * fields. On start it hides everything, then after 0.8 s shows any pending notification if the
 * scene allows it. ShowNotification grants the currency, fills in the texts and scales the box to
 * 1.2 and back to 1 while the overlay images fade in over 0.3 s. HideNotification plays the
 * reverse, deactivating objects only in completion callbacks, and then clears the handler's static
 * data.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Soomla.Store;

namespace com.ralvetro.services.PushNotificationService
{
    public class PushNotification : MonoBehaviour
    {
        public static PushNotification Instance = null;
        [SerializeField]
        private Text UITitle,UIMessage;
        [SerializeField]
        private GameObject components;
        [SerializeField]
        private RectTransform componentRect;
        [SerializeField]
        private GameObject giftBox;
        [SerializeField]
        private GameObject background;
        [SerializeField]
        private Image blackLayerRend, lightRend;
        private Color invisibleColor = new Color(0, 0, 0, 0);
        private Color visibleColor = new Color(1, 1, 1, 1);
        private Vector3 zeroScale = Vector3.zero;
        private Vector3 oneScale = Vector3.one;
        /// <summary>
        /// Static flag that is set while the popup is open and cleared on hide.
        /// </summary>
        public static bool isNotificationPopUpOpen;
        void Awake()
        {
            // A later instance leaves Instance pointing at the first one.
            Instance = (Instance == null) ? this : Instance;
        }
        void Start()
        {
            DisableComponent();
            // Invoke by name calls the private CheckToShow after 0.8 s.
            Invoke("CheckToShow", 0.8f);
        }
        private void DisableComponent()
        {
            components.SetActive(false);
            giftBox.SetActive(false);
            componentRect.transform.localScale = Vector3.zero;
            background.SetActive(false);
            blackLayerRend.color = invisibleColor;
            lightRend.color = invisibleColor;
        }
        private void CheckToShow()
        {
            if (PushNotificationHandler.isPushNotificationPending && PushNotificationHandler.IsToShowNow())
            {
                // Cleared before showing, so the pending notification is shown only once.
                PushNotificationHandler.isPushNotificationPending = false;
                ShowNotification();
            }
        }
        public void ShowNotification()
        {
            components.SetActive(true);
            giftBox.SetActive(false);
            background.SetActive(true);
            giftBox.SetActive(true);

            // Currency is granted as soon as the popup opens, not when it is closed.
            GiveVirtualCurrency();
            UITitle.text = PushNotificationHandler.title;
            UIMessage.text = PushNotificationHandler.message;

            OpenPopUpBox();
            isNotificationPopUpOpen = true;
        }
        public void HideNotification()
        {
            ClosePopUpBox();
            PushNotificationHandler.ResetVariables();
            isNotificationPopUpOpen = false;
        }
        private void OpenPopUpBox()
        {
            // The box grows from zero to 1.2 in 0.2 s, then settles to 1 in 0.1 s from the first
            // tween's callback. The 0.3 s fade runs alongside, so both end together.
            DoPopUp(componentRect, zeroScale, oneScale * 1.2f, 0.2f, delegate ()
            {
                DoPopUp(componentRect, oneScale * 1.2f, oneScale, 0.1f);
            });
            DoFade(invisibleColor,visibleColor,0.3f);
        }
        private void ClosePopUpBox()
        {
            // Reverse order: the box grows from 1 to 1.2 in 0.1 s, then shrinks to zero in 0.2 s.
            // The objects are deactivated only after the shrink, so it stays visible.
            DoPopUp(componentRect, oneScale, oneScale * 1.2f, 0.1f, delegate ()
            {
                DoPopUp(componentRect, oneScale * 1.2f, zeroScale, 0.2f, delegate ()
                {
                    components.SetActive(false);
                    giftBox.SetActive(false);
                });
            });
            // The background is turned off only after the fade reaches fully invisible.
            DoFade(visibleColor, invisibleColor, 0.3f,delegate() {
                background.SetActive(false);
            });
        }
        private void DoPopUp(RectTransform rect, Vector3 from, Vector3 to, float time, Action callback = null)
        {
            StartCoroutine(DoingPopUp(rect, from, to, time, callback));
        }
        private IEnumerator DoingPopUp(RectTransform rect, Vector3 from, Vector3 to, float time, Action callback = null)
        {
            rect.transform.localScale = from;
            float t = 0f;
            // Time advances after the yield, so the first frame uses t = 0. With time 0.2 at 60
            // fps, about 13 frames run and the last percentage stays at or below 1, so the exact
            // end scale is set after the loop.
            while (t <= time)
            {
                float percentage = t / time;

                rect.transform.localScale = Vector3.Lerp(from, to, percentage);

                yield return null;

                t = t + Time.deltaTime;
            }

            rect.transform.localScale = to;

            if (callback != null)
            {
                callback();
            }
        }
        private void DoFade(Color startColor, Color endColor, float time, Action callback = null)
        {
            StartCoroutine(DoingFade(startColor, endColor, time, callback));
        }
        private IEnumerator DoingFade(Color startColor, Color endColor, float time, Action callback = null)
        {
            float t = 0f;
            while (t <= time)
            {
                float percentage = t / time;

                // Both overlay images get the same colour each frame. Nothing is set before the
                // loop, so the first frame applies startColor through t = 0.
                blackLayerRend.color = Color.Lerp(startColor, endColor, percentage);
                lightRend.color = Color.Lerp(startColor, endColor, percentage);

                yield return null;

                t = t + Time.deltaTime;
            }

            blackLayerRend.color = endColor;
            lightRend.color = endColor;

            if (callback != null)
            {
                callback();
            }
        }
        void GiveVirtualCurrency()
        {
            // A zero or negative amount, including the 0 left by ResetVariables, grants nothing.
            if (PushNotificationHandler.amount > 0)
            {
                CurrencyManager.instance.GiveVirtualCurrency(PushNotificationHandler.amount);
            }
        }
    }
}
