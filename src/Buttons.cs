/*
 * Holds the handlers that UI buttons call; most forward a tap to a shared service. Scene loads go
 * through Navigation, purchases through IStore, social actions through SocialService, rewards
 * through IncentiveService and ads through AdManager. On start it sets the alpha of whichever
 * panel is assigned to the shared fade value, then asks Navigation to apply the day or night look
 * to that panel. Facebook invite and share give a celebration only from their success callback,
 * while Like gives it before opening the page.
 */
using com.ralvetro.services.AdManager;
using com.ralvetro.services.Analytics;
using Notification;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class Buttons : MonoBehaviour {
    /// <summary>
    /// Alpha given to the panel in Start. Because it is static, a change here affects every Buttons
    /// instance that starts afterwards.
    /// </summary>
    public static float fade = 0.7f;
    /// <summary>
    /// Raised by HalloweenMode for whatever has subscribed. Buttons itself does nothing else for
    /// that mode.
    /// </summary>
    public static event Action OnHalloweenModeSelected;
    public SpriteRenderer UIPanelSprite;
    public Image UIPanel;
    void Start ()
    {
        // Only one panel is styled. When both are assigned, the Image wins and the SpriteRenderer
        // keeps its colour.
        if (UIPanel != null)
        {
            // Color is a struct, so a copy is edited and written back. Assigning UIPanel.color.a
            // directly would not compile.
            Color panelColor = UIPanel.color;
            panelColor.a = fade;
            UIPanel.color = panelColor;
            Navigation.Instance.CheckDayNight(UIPanel);
        }
        else if (UIPanelSprite != null)
        {
            Color panelColor = UIPanelSprite.color;
            panelColor.a = fade;
            UIPanelSprite.color = panelColor;
            Navigation.Instance.CheckDayNight(UIPanelSprite);
        }

        // Runs even when neither panel is assigned.
        ContextMenu.Instance.CheckToSetDayNightModeSelectors();
    }

    public void Achievement()
    {
        SocialService.ShowAchievement();
    }

	public void Back()
	{
        Navigation.Instance.Back ();                
	}

    public void CancelTutorial()
    {
        // The play flag is cleared before loading, so code that reads GlobalData.isInGamePlay
        // during the load sees false.
        GlobalData.isInGamePlay = false;
        Navigation.Instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
    }

    public void FreeGift()
    {
        IncentiveService.Instance.DoCelebration();
    }

    public void Facebook()
    {
        // The event is reported before FBLogin is called, so it is logged whether or not the login
        // succeeds.
        AnalyticsService.Report("Facebook_Logged_In");
        FBActionHandler.Instance.FBLogin();
    }

    public void Buy1000Gold()
    {
        IStore.Buy(".gold1000");
    }

    public void HalloweenMode()
    {
        if (OnHalloweenModeSelected != null)
        {
            OnHalloweenModeSelected();
        }
    }

    public void Help()
    {
        GameManager.Instance.DoTutorial();
    }

    public void HideMoreBUttons()
    {
        StartCoroutine(ContextMenu.Instance.HideMoreButtonsPopUp());
    }

    public void IncentiveWheel()
    {
        Navigation.Instance.LoadLevel(Navigation.LEVEL.INCENTIVE_WHEEL);
    }

    public void Invite()
    {
        // The offer is set only on success, just before the celebration, so DoCelebration sees it
        // as the current offer. A failed invite grants nothing.
        SocialService.InviteOnFacebook(delegate (bool success) {
            if (success)
            {
                IncentiveService.Instance.CURRENT_OFFER = IncentiveService.OFFERS.FACEBOOK_INVITE;
                IncentiveService.Instance.DoCelebration();
            }
        });
        // Closes the popup without waiting for the invite callback.
        Notify.ClosePopUp();
    }

    public void Language()
    {
        Navigation.Instance.LoadLevel(Navigation.LEVEL.LANGUAGE);
    }

    public void Leaderboard()
    {
        SocialService.ShowLeaderBoard();
    }

    public void Like()
    {
        // Unlike Invite and ShareOnFacebook, this reward does not depend on any result. The offer
        // is set and celebrated before the page opens.
        IncentiveService.Instance.CURRENT_OFFER = IncentiveService.OFFERS.FACEBOOK_LIKE;
        IncentiveService.Instance.DoCelebration();
        Application.OpenURL("https://www.facebook.com/RalveTro/");
        Notify.ClosePopUp();
    }

    public void MoreGames()
    {
        Navigation.Instance.LoadLevel(Navigation.LEVEL.MORE);
    }

    public void PurchasePage()
    {
        Navigation.Instance.LoadLevel(Navigation.LEVEL.PURCHASE);
    }

    public void Play()
    {
        // Clears the Halloween flag so that a normal run starts even after a Halloween one.
        GlobalData.isHalloween = false;
        GameManager.Instance.DoPlay(0);        
    }

    public void PlaySound()
    {
        SoundManager.Instance.PlaySound(SoundManager.Instance.button);
    }

    public void Rate()
    {
        AnalyticsService.Report("Rated");
        RateApp.Rate();
    }

    public void RemoveAd()
    {
        IStore.Buy(".removead");
    }

    public void RestorePurchase()
    {
        IStore.Restore();
    }

    public void ShowMoreButtons()
    {
        StartCoroutine(ContextMenu.Instance.ShowMoreBUttonsPopUp());
    }

    public void Share()
    {
        // The more-buttons popup is hidden first if it is open, then sharing proceeds through the
        // Sharing coroutine.
        if (ContextMenu.Instance.isMoreButtonsPopedUp)
        {
            StartCoroutine(ContextMenu.Instance.HideMoreButtonsPopUp());
        }
        StartCoroutine(Sharing());
    }

    private IEnumerator Sharing()
    {
        // Yields PV.P5 first, so the permission request is not made in the same step as the hide
        // started by Share.
        yield return PV.P5;
        Permission.Instance.AskWritePermission();      
    }

    public void ShareStat()
    {
        // Makes the same permission request as Share, but immediately and with no popup handling.
        Permission.Instance.AskWritePermission();
    }

    public void ShareOnFacebook()
    {
        SocialService.ShareOnFacebook(delegate (bool success) {
            if (success)
            {
                IncentiveService.Instance.CURRENT_OFFER = IncentiveService.OFFERS.FACEBOOK_SHARE;
                IncentiveService.Instance.DoCelebration();
            }
        });
        Notify.ClosePopUp();
    }

    public void Stat()
    {
        Navigation.Instance.LoadLevel(Navigation.LEVEL.STAT);
    }

    public void ToggleSound()
    {
        // ToggleSound reports the new state through the callback. The icon is switched to match,
        // and the click sound plays only when sound is now on.
        SoundManager.Instance.ToggleSound(delegate (bool isSound) {
            if(isSound)
            {
                SoundManager.Instance.PlaySound(SoundManager.Instance.button);
                ContextMenu.Instance.UISound.sprite = SoundManager.Instance.soundOnSprite;
            }
            else
            {
                ContextMenu.Instance.UISound.sprite = SoundManager.Instance.soundOffSprite;
            }
        });
    }

    public void UnloackCharacter()
    {
        IncentiveService.Instance.UnlockCharacter();
    }

    public void WatchAd()
    {
        // Ad flags and counters are reset before showing. With a video ready, the celebration
        // starts right after the Show call, without waiting for the video to finish.
        AdExpert.instance.ResetFlags();
        AdExpert.instance.ResetCounter();
        if (AdManager.IsAvailableRewardVideo())
        {
            AdManager.Show(AdType.RewardVideo,VideoType.INCENTIVE_BONUS);
            IncentiveService.Instance.DoCelebration();
        }
    }

    public void PeriodicVideoRevival()
    {
        // Reported before DoRevive, so the event is logged ahead of the revive itself.
        AnalyticsService.Report("Periodic_Revival_Took_By_Video");
        GameManager.Instance.DoRevive();
    }

	public void DayNightMode() {
		ContextMenu.Instance.ToggleDayNightMode ();
	}

    public void InterstitialCheck()
    {
        // Only logs whether an interstitial is ready; nothing is shown.
        Debug.Log("tester - Interstitial Available ? :"+com.ralvetro.services.AdManager.AdManager.IsAvailableInterstitial());
    }
    public void InterstitialShow()
    {
        Debug.Log("tester - Interstitial Show");
        // Shows without checking availability, unlike WatchAd.
        AdManager.Show(AdType.Interstitial);      
    }
}
