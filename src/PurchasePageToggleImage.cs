/*
 * Swaps the sprites on the ball and platform toggle images through a static instance that the
 * first object to wake claims and keeps.
 */
using UnityEngine;
using UnityEngine.UI;

public class PurchasePageToggleImage : MonoBehaviour
{
    public static PurchasePageToggleImage instance;

    public Image ballToggle;
    public Image platformToggle;


    private void Awake()
    {
        instance = instance == null ? this : instance;
    }


    public void ChangeBallSprite(Sprite ballSprite)
    {
        ballToggle.sprite = ballSprite;
    }

    public void ChangePlatformSprite(Sprite platformSprite)
    {
        platformToggle.sprite = platformSprite;
    }
}
