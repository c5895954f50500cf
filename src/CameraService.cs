/*
 * Keeps a single persistent camera rig that follows the player every frame except during game
 * over, easing an inner camera toward a target offset. MoveDown switches that target to the
 * lowered position at once. ResetPosition must be called repeatedly until resetPositionDuration
 * has passed before the target returns to the initial position. Shake and the flash panels give
 * hit feedback through TransformService tweens.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class CameraService : MonoBehaviour
{
    public static CameraService Instance;

    public Transform camTransform;
    public Transform mainCamTransform;
    /// <summary>
    /// Static and filled only when empty, so it keeps the first Camera.main found, even across
    /// scenes.
    /// </summary>
    public static Camera mainCamera;

    public float changePositionDuration = 0.5f;
    public float resetPositionDuration = 0.5f;
    public float shakeDuration = 0.2f;

    public Vector3 initialPosition;
    public Vector3 moveDownPosition;
    public Vector3 currentPosition;

    public SpriteRenderer bg;

    public Image flashPanel, redFlashPanel;

    public float deltaTime;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            // The first instance survives scene loads; any later one destroys its own object.
            DontDestroyOnLoad(this.transform.gameObject);
        }
        else
        {
            Destroy(this.transform.gameObject);
        }

        if (mainCamera == null)
        {
            mainCamera = Camera.main;
        }
        
        camTransform = transform;
        currentPosition = initialPosition;
    }

    void LateUpdate()
    {
        if (!GlobalData.isInGameOver && GamePlay.current != null)
        {
            camTransform.position = GamePlay.current.player.transform.position;
            camTransform.rotation = GamePlay.current.player.transform.rotation;
            // The factor deltaTime/changePositionDuration moves the camera a fraction of the
            // remaining distance each frame, giving an ease-out that nears the target without
            // reaching it exactly. At 60 fps and 0.5 s that fraction is about 3.3% per frame.
            mainCamTransform.localPosition = Vector3.Lerp(mainCamTransform.localPosition, currentPosition, Time.deltaTime/ changePositionDuration);
        }
    }

    public void MoveDown()
    {
        deltaTime = 0;
        currentPosition = moveDownPosition;
    }

    public void ResetPosition()
    {
        // With a 0.5 s duration at 60 fps, each call adds about 0.033, so about 30 calls are
        // needed before the target resets. A MoveDown in between restarts the count.
        if (deltaTime < 1)
        {
            deltaTime += Time.deltaTime / resetPositionDuration;
        }
        else
        {
            deltaTime = 0;
            currentPosition = initialPosition;
        }
    }

    public void ShowShakeEffect()
    {
        flashPanel.gameObject.SetActive(true);
        redFlashPanel.gameObject.SetActive(true);
        // Only flashPanel is faded; redFlashPanel stays shown until HideEffect.
        TransformService.Fade(flashPanel,0,0.8f);
    }

    public void HideEffect()
    {
        flashPanel.gameObject.SetActive(false);
        redFlashPanel.gameObject.SetActive(false);
    }

    public void Shake()
    {
        // Each leg starts from the previous leg's callback, so x goes to +0.3, -0.3, +0.3, -0.3
        // and back to 0. That is five legs of shakeDuration each, 1 s at the default 0.2 s, and y
        // and z are read when each leg starts.
        TransformService.Move(mainCamTransform, new Vector3(0.3f, mainCamTransform.localPosition.y, mainCamTransform.localPosition.z), shakeDuration, delegate(bool isDone1) {
            TransformService.Move(mainCamTransform, new Vector3(-0.3f, mainCamTransform.localPosition.y, mainCamTransform.localPosition.z), shakeDuration, delegate (bool isDone2) {
                TransformService.Move(mainCamTransform, new Vector3(0.3f, mainCamTransform.localPosition.y, mainCamTransform.localPosition.z), shakeDuration, delegate (bool isDone3) {
                    TransformService.Move(mainCamTransform, new Vector3(-0.3f, mainCamTransform.localPosition.y, mainCamTransform.localPosition.z), shakeDuration, delegate(bool isDone4) {
                        TransformService.Move(mainCamTransform, new Vector3(0, mainCamTransform.localPosition.y, mainCamTransform.localPosition.z), shakeDuration);
                    });
                });
            });
        });
    }
}
