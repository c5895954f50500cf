/*
 * Connects game-state, scene-load and Halloween-mode events to UI and theme changes. It subscribes
 * in OnEnable and unsubscribes in OnDisable, so the handlers never outlive the component. Loading
 * build index 0 refreshes the Facebook data, shows the Facebook button, restores the previous
 * theme and may show a house ad. Other scenes, and game start or revival, hide that button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameEventManager : MonoBehaviour
{
    private void OnEnable()
    {
        GameManager.OnGameStart += onGameStart;
        GameManager.OnGameOver += onGameOver;
        GameManager.OnGameRevival += onGameRevival;

        SceneManager.sceneLoaded += onSceneLoaded;

        Buttons.OnHalloweenModeSelected += onHalloweenModeSelected;
    }

    private void OnDisable()
    {
        GameManager.OnGameStart -= onGameStart;
        GameManager.OnGameOver -= onGameOver;
        GameManager.OnGameRevival -= onGameRevival;

        SceneManager.sceneLoaded -= onSceneLoaded;
        Buttons.OnHalloweenModeSelected -= onHalloweenModeSelected;
    }

    void onGameStart()
    {
        FBActionHandler.Instance.fbButton.SetActive(false);
    }

    void onGameOver()
    {
        
    }

    void onGameRevival()
    {
        FBActionHandler.Instance.fbButton.SetActive(false);

        if (GlobalData.isHalloween)
        {
            HalloweenManager.instance.SetHalloweenTheme();
        }
    }

    void onSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.buildIndex == 0)
        {
            ReloadFacebook();
            FBActionHandler.Instance.fbButton.SetActive(true);
            HalloweenManager.instance.ResetToPreviousTheme();

            // Decided once the store has started, so a remove-ads purchase counts.
            Invoke("CheckToShowHouseAd", 0.2f);
        }
        else
        {
            FBActionHandler.Instance.fbButton.SetActive(false);
        }
    }

    void ReloadFacebook()
    {
        // Every Facebook refresh is skipped when the handler is missing or the player is not
        // logged in.
        if (FBActionHandler.Instance && FBActionHandler.Instance.IsLoggedIn)
        {
            FBActionHandler.Instance.LoadScore();
            FBActionHandler.Instance.GetRequests();
            FBActionHandler.Instance.RepositionFriendList();
            FBActionHandler.Instance.UpdateScoreLocalization();
        }
    }

    /// <summary>
    /// This flag is static, so it survives scene reloads and the house ad is considered at most
    /// once per app run.
    /// </summary>
    static bool isHouseAdChecked = false; //to avoid calling multiple times

    void CheckToShowHouseAd()
    {
        if (isHouseAdChecked)
        {
            return;
        }

        isHouseAdChecked = true;

        // The integer Range excludes 4, so turn is 0 to 3. The ad therefore shows with one chance
        // in four, and only when the remove-ads item has not been bought.
        int turn = Random.Range(0, 4);

        if (turn == 0 && !IStore.IsPurchased(".removead"))
        {
            FeaturedAdUi.Show(0, true, 0f);
        }
    }

    void onHalloweenModeSelected()
    {
        HalloweenManager.instance.SetHalloweenTheme();
        GameManager.Instance.DoPlay(0);
        GlobalData.isHalloween = true;
    }
}
