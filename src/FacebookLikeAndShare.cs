/*
 * Shows a Facebook like button until it is used once, then keeps it hidden through a PlayerPrefs
 * flag and moves the share button into its place. Liking closes the menus, plays the celebration,
 * credits the like offer and opens the page a second later.
 */
using UnityEngine;

public class FacebookLikeAndShare : MonoBehaviour
{
    const string KEY_FB_LIKE = "keyFBLike";

    public GameObject fbLikeButton;
    public RectTransform fbShareRect;
    Vector3 fbShareButtonPos = new Vector3(0f, -101.3f, 0f);

    void Start()
    {
        CheckToHideFBLike();
    }

    void CheckToHideFBLike()
    {
        if(PlayerPrefs.HasKey(KEY_FB_LIKE))
        {
            HideFBLike();
        }
    }

    void HideFBLike()
    {
        fbLikeButton.SetActive(false);
        PlayerPrefs.SetInt(KEY_FB_LIKE, 1);
        fbShareRect.anchoredPosition = fbShareButtonPos;
    }

    public void FacebookLike()
    {
        HideFBLike();
        StartCoroutine(ContextMenu.Instance.HideMoreButtonsPopUp());
        SoundManager.Instance.PlaySound(SoundManager.Instance.celebrate);
        IncentiveService.Instance.CURRENT_OFFER = IncentiveService.OFFERS.FACEBOOK_LIKE;
        IncentiveService.Instance.DoCelebration();
        // Invoke finds the method by its name, so renaming OPEN_URL would quietly stop the page
        // from opening.
        Invoke("OPEN_URL", 1f);
        Notification.Notify.ClosePopUp();
    }

    void OPEN_URL()
    {
        Application.OpenURL("https://www.facebook.com/RalveTro/");
    }

    public void FacebookShare()
    {
        FBActionHandler.Instance.ShareScoreOnFB(ScoreManager.highScore);
    }
}
