/*
 * Controls the player: moves it forward, rolls it around the tunnel while input is held, and ends
 * the run on a fall or a hit. FixedUpdate moves the rigidbody and applies the roll, and Update
 * reads the input and raycasts for the platform and circle obstacles. The shared GlobalData flags
 * isInGamePlay and isInGameOver control each step. Triggers collect coins or destroy the player,
 * and game over is always reached after a one-second delay through
 * GameManager.Instance.DoGameOver.
 */
using UnityEngine;

public class Player : MonoBehaviour {

    public static Player Instance;
    public LayerMask platformLayerMask;
    public LayerMask circleObstacleMask;
    public LayerMask circleObstacleBodyLayerMask;
    public int coinLayerMask = 11;
    public int circleObstacleLayerMask = 12;
    public float rotationDirection = 1;
    public float inverseRotationSpeed = 3;
    public float rotationSpeed = 10f;
    public float forwardSpeed = 10f;
    public float minRangeToDetach = 15f;
    public float maxRangeToDetach = 20f;
    public float minDistanceToFadeInPlatform = 10f;
    public int renderQueue;
    public Transform destroyParticleTransform;
    public ParticleSystem destroyParticleSystem;
    public GameObject mesh;
    public Rigidbody rb;
    public TrailRenderer trailRenderer;
    public MeshRenderer meshRenderer;
    public MeshFilter meshFilter;
    private RaycastHit hit;
    private RaycastHit circleHit;
    public Vector3 rotationAngle;
    public Vector3 initialeRotationAngle;
    public Vector3 gamePlayRotationAngle;
    public float angle;
    public float rotationAngleSpeed = 3f;
    public float currentRotationAngle;
    
    void Awake() {

        if(Instance == null) {

            Instance = this;
            
        }

    }

    void Start() {

        meshRenderer.sharedMaterial.renderQueue = renderQueue;
        trailRenderer.enabled = false;
        
    }

    void Update() {

        CheckInput();

        CheckCollisionWithPlatform();

        RotateTowards();

        if(GlobalData.isInGamePlay) {

            if(!trailRenderer.enabled) {

                if(mesh.transform.localPosition.z < 6.5f) {

                    trailRenderer.enabled = true;

                }

            }

        }

    }

    void CheckInput() {

        if(Input.GetMouseButtonDown(0)) {
            
            // While the button is held, the roll reverses and speeds up by inverseRotationSpeed:
            // with the defaults it goes from +1 to -3, and the release sets it back to 1.
            rotationDirection = -1 * inverseRotationSpeed;
            
        }
        
        if(Input.GetMouseButtonUp(0)) {
            
            rotationDirection = 1;
            
        }

    }

    void CheckCollisionWithPlatform() {

        if(!GlobalData.isInGamePlay) {

            return;

        }

        // A platformLayerMask hit within 2 units below the mesh ends the run.
        if(Physics.Raycast(mesh.transform.position, -transform.up, out hit, 2f, platformLayerMask)) {

            if(hit.collider != null) {

				if (!GlobalData.isInGameOver)
				{

					// The isInGameOver check lets only the first hit schedule CallGameOver and
					// play the fall sound, because the flag is set right after.
					Invoke("CallGameOver", 1f);

					if(SoundManager.Instance != null && SoundManager.Instance.fall != null) {

						SoundManager.Instance.PlaySound(SoundManager.Instance.fall);

					}

                }

                GlobalData.isInGameOver = true;
                
            }

        }

        // A circle obstacle body within 3.5 units ahead lowers the camera; on every frame without
        // such a hit the camera position is reset.
        if(Physics.Raycast(mesh.transform.position, transform.forward, out circleHit, 3.5f, circleObstacleBodyLayerMask)) {

            if(circleHit.collider != null) {

                CameraService.Instance.MoveDown();

            }

        } else {

            CameraService.Instance.ResetPosition();

        }

    }

    void CallGameOver() {

        GameManager.Instance.DoGameOver();

    }

    void CheckOutOfScreen() {

        if(IsOutOfScreen() && GlobalData.isInGamePlay) {

            GameManager.Instance.DoGameOver();

        }

    }

    void FixedUpdate() {

        if(GlobalData.isInGamePlay) {

            MoveForward();

        }
        
        Rotate();
        
    }

    void OnLevelWasLoaded() {

        // Scene index 0 shows the mesh and its trail; any other scene hides the mesh.
        if(Application.loadedLevel == 0) {

            EnableTrailRenderer();
            mesh.SetActive(true);
        
        } else {

            mesh.SetActive(false);

        }

    }

	void MoveForward() {

        if(!GlobalData.isInGameOver) {

            // Unity returns the fixed step for Time.deltaTime inside FixedUpdate, so this moves
            // forwardSpeed units per second; the mesh eases toward its play offset at the same
            // time.
            rb.MovePosition(transform.position + transform.forward * forwardSpeed * Time.deltaTime);
            mesh.transform.localPosition = Vector3.Lerp(mesh.transform.localPosition, new Vector3(0, -1.978f, 2.0f), Time.deltaTime / 2f);
            
        } else {
            
            // After game over the body moves along forward minus up at a speed of 10, so it drops
            // out of the tunnel.
            rb.MovePosition(transform.position + (transform.forward - transform.up) * 10 * Time.deltaTime);
            
        }

	}

    void EnableTrailRenderer() {

        trailRenderer.enabled = true;

    }
    
    void DisableTrailRenderer() {

        if(trailRenderer.enabled) {

            trailRenderer.Clear();
            trailRenderer.enabled = false;

        }

    }

    void RotateTowards() {

        rotationAngle = GlobalData.isInGamePlay ? gamePlayRotationAngle : initialeRotationAngle;

        if(GlobalData.isInGamePlay) {

            // The spin axis tilts one way while the button is held and the other way when it is
            // released.
            rotationAngle.x = rotationDirection < 0 ? 1 : -1;
            rotationAngle.y = rotationDirection < 0 ? 1 : 1;

        }
        
        currentRotationAngle = rotationDirection < 0 ? rotationAngleSpeed : -rotationAngleSpeed;
        // With the defaults, 10 * 10 * 3 gives 300 degrees per second of spin on the mesh; the
        // sign follows the input.
        mesh.transform.localRotation = Quaternion.AngleAxis(forwardSpeed * rotationSpeed * currentRotationAngle * Time.deltaTime, rotationAngle) * mesh.transform.localRotation;
        
    }

    void Rotate() {

        if(GlobalData.isInGamePlay && !GlobalData.isInGameOver) {

            // With the defaults the body rolls at 10 degrees per second, or -30 while the button
            // is held; rolling stops after game over.
            rb.MoveRotation(transform.rotation * Quaternion.Euler(Vector3.forward * rotationSpeed * rotationDirection * Time.deltaTime));

        }

    }

    bool IsOutOfScreen() {

        if(CameraService.mainCamera.WorldToScreenPoint(transform.position).y < 0) {

            return true;

        }

        return false;
    }

    public bool IsPlayerNear(Vector3 platformPosition) {
        
        Vector3 diffrence = CameraService.Instance.camTransform.position - platformPosition;
        // Measured from the camera, not from the player: with the camera at z 0, a platform at z
        // 17 is near, since -17 lies between -20 and -15.
        return diffrence.z < -minRangeToDetach && diffrence.z > -maxRangeToDetach;
        
    }

    public bool IsPlayerNear(Vector3 platformPosition, float minRange, float maxRange) {

        Vector3 diffrence = CameraService.Instance.camTransform.position - platformPosition;
        return diffrence.z < -minRange && diffrence.z > -maxRange;

    }

    void OnTriggerEnter(Collider colliderInfo) {

        // Once isInGameOver is set, no further coins or obstacles are handled.
        if(GlobalData.isInGameOver) {

            return;

        }

        // coinLayerMask and circleObstacleLayerMask hold layer indices, compared directly with
        // gameObject.layer.
        if(colliderInfo.gameObject.layer == coinLayerMask) {

            colliderInfo.gameObject.SetActive(false);
            SoundManager.Instance.PlaySound(SoundManager.Instance.ruby);

            if(CoinEffects.Instance != null) {

                CoinEffects.Instance.StartEffect();

            }

            
        }

        if(colliderInfo.gameObject.layer == circleObstacleLayerMask) {

            destroyParticleTransform.transform.position = gameObject.transform.position;
            destroyParticleTransform.transform.rotation = gameObject.transform.rotation;
            destroyParticleSystem.Play();


            // The player object is disabled at once and the game-over flag is set before the
            // effects run, so no further triggers are handled.
            gameObject.SetActive(false);
            GlobalData.isInGameOver = true;

            CameraService.Instance.ShowShakeEffect();
            CameraService.Instance.Shake();
            SoundManager.Instance.PlaySound(SoundManager.Instance.destroy);
            // The delayed call is started on GameManager.Instance rather than on this object,
            // which has just been deactivated.
            TransformService.Delay(GameManager.Instance, 1f, (isDone) => {

                GameManager.Instance.DoGameOver();

            });

        }

    }

}
