/*
 * Runs on Start after the gameplay level loads and carries out whatever AdExpert queued in its
 * static flags: it shows the resume-video button, a reward video, or an interstitial.
 */
using UnityEngine;
using com.ralvetro.services.AdManager;


public class AdServer : MonoBehaviour {

	void Start () {

        if(AdExpert.IsPeriodicVideoRevivalPending) {

            ContextMenu.Instance.ActiveResumeButton(ContextMenu.Instance.resumeVideoButton);
        
        }

        if(AdExpert.isVideoAdPending) {

            if(AdExpert.debug) {
                Debug.Log("Tunnel - AdServer - Video Ad Pending.. Showing Video Ad");
            }

            if (AdManager.IsAvailableRewardVideo()) {

                AdManager.Show(AdType.RewardVideo, VideoType.REVIVAL_OFFER);

            }

            // Clearing the flags here means the interstitial check below fails whenever a video
            // was also pending.
            AdExpert.instance.ResetFlags();
            AdExpert.instance.ResetCounter();

        }

        if(AdExpert.IsInterstitialAdPending) {

            if(AdExpert.debug) {
                Debug.Log("Tunnel - AdServer - Interstitial Ad Pending.. Showing Interstitial Ad");  
            }
            AdManager.Show(AdType.Interstitial);

            AdExpert.instance.ResetFlags();
            AdExpert.instance.ResetCounter();

        }

    }

}
