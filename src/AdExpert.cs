/*
 * Chooses what happens after each game over: the expert revival popup, a queued interstitial, a
 * queued periodic revival video, or a plain reload of the gameplay level. Update adds unpaused,
 * non-tutorial play time to a counter, and each call to ShowFullScreenAdIfAppropriate adds one to
 * a game counter. Together these decide when an interstitial is due. Queued ads are only recorded
 * in static flags before ReturnToMenu reloads the level. AdServer reads those flags on Start,
 * shows the ad, then calls ResetFlags and ResetCounter.
 */
using UnityEngine;
using com.ralvetro.services.Analytics;
using com.ralvetro.services.AdManager;

public class AdExpert : MonoBehaviour {

    /// <summary>
    /// Set by the first Awake that runs; AdServer calls ResetFlags and ResetCounter through it.
    /// </summary>
    public static AdExpert instance;

    private const string KEY_FIRST_AD = "keyFirstAd";
    /// <summary>
    /// The first full-screen ad needs at least 70 seconds of counted play, which is checked only
    /// until KEY_FIRST_AD is stored.
    /// </summary>
    private const int MINIMUM_SECONDS_TO_SHOW_AD = 70;
    /// <summary>
    /// With a best score of 300, the expert revival needs at least 240 points, because 300 * 0.8 =
    /// 240 is higher than the 200 minimum below.
    /// </summary>
    private const float PERCENTAGE_FOR_EXPERT_REVIVAL = 0.8f;
    private const int MINIMUM_SCORE_FOR_EXPERT_REVIVAL = 200;
    /// <summary>
    /// IsAdTime uses these three limits: at least 30 seconds together with at least 3 games, or 60
    /// seconds on their own.
    /// </summary>
    private const float MINIMUM_TIME_WAIT_FOR_AD = 30;
    private const int MINIMUM_GAME_WAIT_FOR_AD = 3;
    private const float MAXIMUM_TIME_WAIT_FOR_AD = 60;
    private const int MINIMUM_SCORE_FOR_PERIODIC_REVIVAL = 150;

    /// <summary>
    /// Both counters grow from zero after ResetCounter and are never cleared anywhere else here.
    /// </summary>
    private float LAST_AD_TIME_COUNTER;
    private int LAST_AD_GAME_COUNTER;
    private FullScreenAdType LAST_AD_TYPE = FullScreenAdType.NONE;
    private string gameName = "Tunnel - ";
    
    public static bool debug = false;
    /// <summary>
    /// These flags are static, so they survive the level reload that ReturnToMenu starts and can be
    /// read by AdServer.Start.
    /// </summary>
    public static bool IsPeriodicVideoRevivalPending; //for the periodic revival
    public static bool IsInterstitialAdPending;
    public static bool isVideoAdPending; //for the expert revival
    public static bool alreadyInRevival;


    /// <summary>
    /// AdServer calls this after it shows a queued ad, so the interstitial timing in IsAdTime
    /// starts again from zero.
    /// </summary>
    public void ResetCounter() {

        if(debug) {

            Debug.Log(gameName + " Reset Counter");

        }

        LAST_AD_TIME_COUNTER = 0;
        LAST_AD_GAME_COUNTER = 0;
        
    }
    private void OnEnable() {

    }

    private void OnDisable() {
        
    }

    private void OnWatchedEntireVideo(bool isFinished, VideoType CURRENT_TYPE) {

    }

    private void Awake() {
        
        // An AdExpert created later keeps the existing instance instead of replacing it.
        instance = instance == null ? this : instance;

    }

    private void Update() {

        CountSeconds();

    }

    private void CountSeconds() {

        // Time spent in menus, the tutorial or pause does not count toward the ad thresholds.
        if(GlobalData.isInGamePlay && !GlobalData.isInTutorial && !GlobalData.isInPause) {

            LAST_AD_TIME_COUNTER += Time.deltaTime;

        }

    }

    public void ResetFlags() {

        IsPeriodicVideoRevivalPending = false;
        IsInterstitialAdPending = false;
        isVideoAdPending = false;

    }
    public void ShowFullScreenAdIfAppropriate() {

        //For Debug
        if (debug) {
            Debug.Log(gameName + "ShowFullScreenAdIfAppropriate");
        }

        // A game over that follows a revival only clears the revival state and reloads the level,
        // without counting the game or offering any ad.
        if(alreadyInRevival) {

            if (debug) {
                Debug.Log(gameName + "alreadyInRevival...");
            }

            alreadyInRevival = false;
            IsPeriodicVideoRevivalPending = false;
            ReturnToMenu();
            return;
        }

        // Pending flags from an earlier game over are cleared, so AdServer never acts on a stale
        // request.
        ResetFlags();
        LAST_AD_GAME_COUNTER++;

        //Step 0: Show Ad first times
        if (!IsFirstAdServed()) {

            if (debug) {

                Debug.Log(gameName + "First Ad Not Served...");
                Debug.Log(gameName + "Last Ad : " + LAST_AD_TIME_COUNTER + ">=" + MINIMUM_SECONDS_TO_SHOW_AD 
                    + " ?:" + (LAST_AD_TIME_COUNTER >= MINIMUM_SECONDS_TO_SHOW_AD));

            }

            // Once the 70 seconds are reached the flag is saved and the call goes on, so the same
            // game over can already offer an ad; below 70 seconds no ad is ever shown.
            if (LAST_AD_TIME_COUNTER >= MINIMUM_SECONDS_TO_SHOW_AD) {

                if (debug) {

                    Debug.Log(gameName + "More than 60 Seconds passed. We'll serve First Ad");

                }
                PlayerPrefs.SetInt(KEY_FIRST_AD, 1);

            } else {

                ReturnToMenu();
                return;

            }

        }

        //Step 1: Check Remove_Ad
        if (IsRemovedAd()) {

            //For Debug
            if (debug) {
                Debug.Log(gameName + "Removed Ad");
            }

            // A purchased ad removal skips every later step, including both revival offers.
            ReturnToMenu();
            return;

        }

        //Step 2: Check First Ad by boolean for expert revival and other ads
        if (IsFirstAdServed()) {

            //For Debug
            if (debug) {
                Debug.Log(gameName + "First AdServed");

            }
            
            //if true: 
            // conditions: score >= MINIMUM_1 && score >= playerBest * PERCENTAGE_FOR_REVI
            //             Video Available
            if (IsToOfferExpertRevival() && IsVideoAvailable()) {

                //For Debug
                if (debug) {
                    Debug.Log(gameName + "Time for Expert Revival & Video Available");
                }
                
                // Returns without ReturnToMenu, so the game-over scene stays loaded while the
                // revival popup is open.
                OfferExpertRevivalForVideo();
                return;

            //else:
            } else {

                if (debug) {
                    Debug.Log(gameName + "No Expert Revival. Try For A Interstitial Ad");
                }
                // When no interstitial is due or available, control falls through to the periodic
                // revival check below.
                if (IsAdTime()) {


                    if (debug) {

                        Debug.Log(gameName + "Interstitial Ad Time");

                    }
                    if (IsInterstitialAvailable()) {

                        if (debug) {
                            Debug.Log(gameName + "Interstitial Available");
                        }
                        // The flag has to be set before ReturnToMenu, because the interstitial
                        // itself is only shown by AdServer.Start.
                        ShowInterstitialAd();
                        ReturnToMenu();
                        return;

                    } else {

                        if (debug) {
                            Debug.Log(gameName + "Interstitial Not Available");
                        }

                    }

                } 
                    if(debug) {
                        Debug.Log(gameName + "Not Interstitial Time.");
                    }

                
                //conditions:   Video Available
                //              CurrentGamePlay Score >= MINIMUM_2 for Periodic Revival
                if (IsVideoAvailable() && CurrentScore() >= MINIMUM_SCORE_FOR_PERIODIC_REVIVAL ) {

                    if(debug) {
                        Debug.Log(gameName + "Vdo Av. and Score>=MIN_PERIO_REVI. OfferPeriodicRevivalForVideo");
                    }

                    // Records the offer in IsPeriodicVideoRevivalPending; AdServer then activates
                    // the resume-video button instead of playing a video.
                    OfferPeriodicRevivalForVideo();
                    ReturnToMenu();
                    return;

                }

            }

            //else Return to Game Over panel
            ReturnToMenu();
            return;

        }
    }

    private bool IsFirstAdServed() {

        // PlayerPrefs.GetInt returns 0 for a missing key, so a fresh install counts as not yet
        // served.
        return PlayerPrefs.GetInt(KEY_FIRST_AD) == 1 ? true : false;

    }

    private bool IsToOfferExpertRevival() {

        if(debug) {
            Debug.Log(gameName + "Score:" + CurrentScore() + ">" + MINIMUM_SCORE_FOR_EXPERT_REVIVAL 
                + " ?:" + ((CurrentScore() >= MINIMUM_SCORE_FOR_EXPERT_REVIVAL
                    )) 
                + " and Score:" + CurrentScore() + ">=" + (BestScore()*PERCENTAGE_FOR_EXPERT_REVIVAL) + " ?:" 
                + (CurrentScore() >= (BestScore()*PERCENTAGE_FOR_EXPERT_REVIVAL)));
            Debug.Log(gameName + "OfferExpertRevival: " + (CurrentScore() > (MINIMUM_SCORE_FOR_EXPERT_REVIVAL )
                    && CurrentScore() >= (BestScore() * PERCENTAGE_FOR_EXPERT_REVIVAL
                )));
            Debug.Log(gameName + "Video Available ? : " + IsVideoAvailable());
        }

        // Both limits must hold: a score of 220 with a best of 300 clears 200 but fails 240, so no
        // offer is made.
        return (CurrentScore() >= (MINIMUM_SCORE_FOR_EXPERT_REVIVAL 
            ) 
            && CurrentScore() >= (BestScore() *PERCENTAGE_FOR_EXPERT_REVIVAL
                )) ? true : false;

    }  

    private bool IsToOfferPeriodicRevival() {

        return IsAdTime();

    }

    private void OfferExpertRevivalForVideo() {

        if(debug) {
            Debug.Log(gameName + "Showing PopUp for ExpertRevival-Video");
        }

        AnalyticsService.Report("Expert_Revival_Offered_By_Video");
        ShowRevivalPopUp_Video();
        LAST_AD_TYPE = FullScreenAdType.REVIVAL;

    }

    private void OfferPeriodicRevivalForVideo() {

        if(debug) {
            Debug.Log(gameName + "Setting Button for PeriodicRevival-Video");
        }

        AnalyticsService.Report("Periodic_Revival_Offered_By_Video");
        IsPeriodicVideoRevivalPending = true;
        LAST_AD_TYPE = FullScreenAdType.REVIVAL;

    }

    private void ShowInterstitialAd() {

        if(debug) {
            Debug.Log(gameName + "Setting Flag For ShowInterstitialAd");
        }



        IsInterstitialAdPending = true;
        LAST_AD_TYPE = FullScreenAdType.INTERSTITIAL;

    }

    private void ShowRevivalPopUp_Video() {

        // Opens the popup of type REVIVAL, with its two texts looked up through Localize.
        Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.resume))
                                      , Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.resume_game)),
                                      Notification.TYPE.REVIVAL);

    }
    
    private bool IsAdTime() {

        if(debug) {
            Debug.Log(gameName + "C1:Game_Counter: " + LAST_AD_GAME_COUNTER + ">=" + MINIMUM_GAME_WAIT_FOR_AD +
                      " && Last Ad: " + LAST_AD_TIME_COUNTER + ">=" + MINIMUM_TIME_WAIT_FOR_AD +
                      ":" + (LAST_AD_GAME_COUNTER >= MINIMUM_GAME_WAIT_FOR_AD && LAST_AD_TIME_COUNTER >= MINIMUM_TIME_WAIT_FOR_AD));
            Debug.Log(gameName + "C2:Ad_Counter: " + LAST_AD_TIME_COUNTER + ">=" + MAXIMUM_TIME_WAIT_FOR_AD +
                      ":" + (LAST_AD_TIME_COUNTER >= MAXIMUM_TIME_WAIT_FOR_AD));
        }

        // Examples: 2 games and 45 s gives false; 3 games and 35 s gives true; 1 game and 61 s
        // gives true through the 60-second rule.
        return
                ((LAST_AD_GAME_COUNTER >= MINIMUM_GAME_WAIT_FOR_AD && LAST_AD_TIME_COUNTER >= MINIMUM_TIME_WAIT_FOR_AD)
                || LAST_AD_TIME_COUNTER >= MAXIMUM_TIME_WAIT_FOR_AD);
                    

    }

    private bool IsVideoAvailable() {

        return AdManager.IsAvailableRewardVideo();
        
    }

    private bool IsInterstitialAvailable() {

        return AdManager.IsAvailableInterstitial();
    }

    private bool IsRemovedAd() {

        return IStore.IsPurchased(".removead");

    }

    private int CurrentScore() {

        return ScoreManager.score;

    }

    private int BestScore() {

        // int.Parse throws a FormatException if the stored best score is not an integer string.
        return int.Parse(Stat.GetBestScore());

    }

    private void ReturnToMenu() {

        if(debug) {

            Debug.Log(gameName + "Returning to Menu.");

        }

        // Loading GAMEPLAY rebuilds the scene; only static state, such as the pending flags,
        // carries over to the next load.
        Navigation.Instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
    }

    public static void CheckToRemoveAd() {

        // Hides the banner and lets PurchaseManager update its remove-ad option, but only once the
        // purchase is recorded.
        if (IStore.IsPurchased(".removead")) {

            AdManager.HideBannerAd();
            PurchaseManager.Instance.CheckToHideRemoveAd();

        }

    }


}
