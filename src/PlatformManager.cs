/*
 * Builds the tunnel ahead of the camera from pooled platform sets. Update spawns a new set
 * whenever the camera comes within minDistanceToSpawn of lastPosition. Each set is placed at
 * lastPosition, turned by a random Z rotation, and then lastPosition.z moves forward by the set's
 * size. Every active PlatformObstacleSet is updated each frame and removes itself from
 * activePlatformObstacleSets once it falls behind. GetObstacleRound picks which prefab to spawn,
 * using the round flags and totalRound, which ResetPlatforms clears.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PlatformManager : MonoBehaviour {

	public static PlatformManager instance;
	public GameObject[] platformSetPrefabs;
	private int rotationIndex;
	public Texture[] textures;
	private bool isToShowCircleRound;
	private bool isToShowPillerRound;
	private bool isToShowRocketRound;
	private bool isToShowCrossRound;
	private bool isToShowSingleTilesRound;
	private bool isToShowFixedCircleObstacle;
	private bool isToShowEmptyTilesObstacle;
	public List<GameObject> activePlatformSets = new List<GameObject>();
	public List<PlatformObstacleSet> activePlatformObstacleSets = new List<PlatformObstacleSet>();
	public float minDistanceToSpawn = 10f;
	public int totalRound;
    public Material platformMaterial;
    public Material coinMaterial;
    public Material otherMaterial;
    public Material skullMaterial;
    private float initialMinVisibleDistance;
    private float initialMaxVisibleDistance;
    /// <summary>
    /// Each vector is written to the shaders' _QOffset property; SetRandomMaterials picks one of
    /// them.
    /// </summary>
    public Vector4[] curveDirections = new Vector4[2] { new Vector4(950, 500, 2000, 0), new Vector4(-950, 100, 2000, 0) };
    public float minTimeToChangeNextCurveDirection = 1f;
    public float minTimeToChangeCurveDirection = 1f;
    public float deltaTimeForCurveDirection;
    public float lastZRotation;
    public Dictionary<int, int[]> serialMaterialRotationKeyValue = new Dictionary<int, int[]>(){{90, new int[]{8, 9}}, {45, new int[]{0, 1}}};
    public static bool isToChangeCurveDirection;
    public Vector4 lastPosition;
    public Vector4 currentDirection;
    public Vector4 lastDirection;
    public Vector4 targetDirection;
    private float gamePLayMinVisibleDistance = 80f;
    private float gamePLayMaxVisibleDistance = 90f;
    /// <summary>
    /// Each spawned set is turned by -90 or -45 degrees about Z, picked at random.
    /// </summary>
    private int[] rotations = new int[2] { -90, -45};

	void Awake() {

		if(instance == null) {

			instance = this;

		}

	}

	void Start () {
        
		// Registers this manager on GamePlay.current; PlatformObstacleSet reaches
		// activePlatformObstacleSets through that reference.
		GamePlay.current.platformManager = this;
		LoadPlatforms();
		
	}

    public void ResetPlatforms() {

        totalRound = 0;
        isToShowEmptyTilesObstacle = false;
        isToShowCircleRound = false;
        isToShowPillerRound = false;
        isToShowRocketRound = false;
        isToShowCrossRound = false;
        isToShowSingleTilesRound = false;
        isToShowFixedCircleObstacle = false;

        // Picks a new bend at every reset, so each run can curve the other way.
        SetRandomMaterials();

    }

    void SetRandomMaterials() {

        // A single index is used for every material, so the player and all four tunnel materials
        // bend the same way.
        int randomIndex = Random.Range(0, curveDirections.Length);
        Player.Instance.meshRenderer.sharedMaterial.SetVector("_QOffset", curveDirections[randomIndex]);
        platformMaterial.SetVector("_QOffset", curveDirections[randomIndex]);
        coinMaterial.SetVector("_QOffset", curveDirections[randomIndex]);
        otherMaterial.SetVector("_QOffset", curveDirections[randomIndex]);
        skullMaterial.SetVector("_QOffset", curveDirections[randomIndex]);

    }

	void Update () {

		if(IsToActivePlatformSet()) {

			Active();

		}

        UpdatePlatformObstacleSets();

	}

    public IEnumerator SetAlphaToMaterial() {

        float minVisDistance = 0f;
        float maxVisDistance = 0f;
        float t = 0f;

        while(t < 1) {

            // t reaches 1 after about 0.3 seconds of frames, which moves the visible range from
            // its initial values to 80–90 units; Mathf.Lerp clamps any overshoot.
            t += Time.deltaTime / 0.3f;
            minVisDistance = Mathf.Lerp(initialMinVisibleDistance, gamePLayMinVisibleDistance, t);
            maxVisDistance = Mathf.Lerp(initialMaxVisibleDistance, gamePLayMaxVisibleDistance, t);
            platformMaterial.SetFloat("_MinVisDistance", minVisDistance);
            platformMaterial.SetFloat("_MaxVisDistance", maxVisDistance);
            yield return null;

        }

    }

    public void ResetMaterialVisibleDistance() {

        platformMaterial.SetFloat("_MinVisDistance", initialMinVisibleDistance);
        platformMaterial.SetFloat("_MaxVisDistance", initialMaxVisibleDistance);

    }

    void UpdatePlatformObstacleSets() {

        for(int i = 0; i < activePlatformObstacleSets.Count; i++) {

            activePlatformObstacleSets[i].UpdatePlatformObstacleSet();

        }

    }

	public void LoadPlatforms() {
		
		for(int i = 0; i < platformSetPrefabs.Length; i++) {
			
			// Preloads two pooled copies of every prefab under this transform.
			ObjectPool.PreloadObjects(2, platformSetPrefabs[i], transform, activePlatformSets);
			
		}
		
	}
	
	void Active() {
		
		GameObject newPlatform;
        // Before the main game starts, only prefab 0 is spawned; GetObstacleRound is used only
        // once it has started.
        if (GlobalData.isInGamePlay && GlobalData.isToStartMainGame) {

            newPlatform = ObjectPool.Get.Object(platformSetPrefabs[GetObstacleRound()], transform, activePlatformSets);
            
        } else {

            newPlatform = ObjectPool.Get.Object(platformSetPrefabs[0], transform, activePlatformSets);
            
        }

        lastZRotation = rotations[Random.Range(0, rotations.Length)];
        newPlatform.transform.position = lastPosition;
        newPlatform.transform.rotation = Quaternion.Euler(new Vector3(0, 0, lastZRotation));
		PlatformObstacleSet platformObstacleSet = newPlatform.GetComponent<PlatformObstacleSet>();
		activePlatformObstacleSets.Add(platformObstacleSet);
        newPlatform.SetActive(true);
		// The next set starts where this one ends along Z, so sets are laid out end to end.
		lastPosition.z += platformObstacleSet.size;
		
	}
	
	bool IsToActivePlatformSet() {
		
		// Checked every frame, so a fast camera can make the next frames spawn more sets until
		// lastPosition is at least minDistanceToSpawn away.
		return GlobalData.isInGamePlay && Vector3.Distance(CameraService.Instance.camTransform.position
		                                    	 , lastPosition) < minDistanceToSpawn;
	}

    int GetObstacleRound() {

        // Random.Range with integers excludes the upper bound, so the result lies between 0 and
        // Length - 1.
        int randomIndex = Random.Range(0, platformSetPrefabs.Length);

        // The seven checks below start a round only when no round flag is already set, and only
        // one can match randomIndex, so at most one round is active at a time.
        if(randomIndex == 0 && !isToShowCircleRound && !isToShowPillerRound && !isToShowRocketRound && !isToShowCrossRound && !isToShowSingleTilesRound && !isToShowFixedCircleObstacle && !isToShowEmptyTilesObstacle) {

            isToShowCircleRound = true;

        }

        if(randomIndex == 1 && !isToShowCircleRound && !isToShowPillerRound && !isToShowRocketRound && !isToShowCrossRound && !isToShowSingleTilesRound && !isToShowFixedCircleObstacle && !isToShowEmptyTilesObstacle) {

            isToShowPillerRound = true;

        }

        if(randomIndex == 2 && !isToShowCircleRound && !isToShowPillerRound && !isToShowRocketRound && !isToShowCrossRound && !isToShowSingleTilesRound && !isToShowFixedCircleObstacle && !isToShowEmptyTilesObstacle) {

            isToShowRocketRound = true;
            
        }

        if(randomIndex == 3 && !isToShowCircleRound && !isToShowPillerRound && !isToShowRocketRound && !isToShowCrossRound && !isToShowSingleTilesRound && !isToShowFixedCircleObstacle && !isToShowEmptyTilesObstacle) {

            isToShowCrossRound = true;
            
        }

        if(randomIndex == 4 && !isToShowCircleRound && !isToShowPillerRound && !isToShowRocketRound && !isToShowCrossRound && !isToShowSingleTilesRound && !isToShowFixedCircleObstacle && !isToShowEmptyTilesObstacle) {

            isToShowSingleTilesRound = true;

        }

        if(randomIndex == 5 && !isToShowCircleRound && !isToShowPillerRound && !isToShowRocketRound && !isToShowCrossRound && !isToShowSingleTilesRound && !isToShowFixedCircleObstacle && !isToShowEmptyTilesObstacle) {

            isToShowFixedCircleObstacle = true;

        }

        if(randomIndex == 6 && !isToShowCircleRound && !isToShowPillerRound && !isToShowRocketRound && !isToShowCrossRound && !isToShowSingleTilesRound && !isToShowFixedCircleObstacle && !isToShowEmptyTilesObstacle) {

            isToShowEmptyTilesObstacle = true;

        }

        // Every active round counts spawns in totalRound, including the call that starts it. Empty
        // tiles returns prefab 2 for counts 1–9, single tiles 8 for 1–3, circle 9 for 1–3, piller
        // 8 for 1–4, rocket 7 for 1–2 and cross 10 for 1–3. On the next call the round ends.
        if(isToShowEmptyTilesObstacle) {

            totalRound++;

            if(totalRound < 10) {

                return 2;

            }

            isToShowEmptyTilesObstacle = false;
            totalRound = 0;
            // Only the end of the empty-tiles round sets isToShowOtherObstacle on GamePlay.
            GamePlay.current.isToShowOtherObstacle = true;

        }

        if(isToShowSingleTilesRound) {

            totalRound++;

            if(totalRound < 4) {

                return 8;

            }

            isToShowSingleTilesRound = false;
            totalRound = 0;

        }

        if(isToShowCircleRound) {

            totalRound++;

            if(totalRound < 4) {

                return 9;

            }

            isToShowCircleRound = false;
            totalRound = 0;

        }

        if(isToShowPillerRound) {

            totalRound++;

            if(totalRound < 5) {

                return 8;

            }

            isToShowPillerRound = false;
            totalRound = 0;

        }

        if(isToShowRocketRound) {

            totalRound++;

            if(totalRound < 3) {

                return 7;

            }

            isToShowRocketRound = false;
            totalRound = 0;

        }

        if(isToShowCrossRound) {

            totalRound++;

            if(totalRound < 4) {

                return 10;

            }

            isToShowCrossRound = false;
            totalRound = 0;

        }

        // Reached when no round is active or a round has just ended; prefab 0 is never picked
        // here.
        return Random.Range(1, platformSetPrefabs.Length);

    }

    /// <summary>
    /// Switches between two phases. In the first, deltaTimeForCurveDirection rises for about
    /// minTimeToChangeNextCurveDirection seconds, then a target is picked. In the second,
    /// currentDirection blends from lastDirection to the target over about
    /// minTimeToChangeCurveDirection seconds.
    /// </summary>
    void UpdateCurve() {

        if(!isToChangeCurveDirection) {

            if(deltaTimeForCurveDirection < 1) {

                deltaTimeForCurveDirection += Time.deltaTime / minTimeToChangeNextCurveDirection;

            } else {

                targetDirection = curveDirections[Random.Range(0, curveDirections.Length)];
                isToChangeCurveDirection = true;
                deltaTimeForCurveDirection = 0;

            }

        }

        if(isToChangeCurveDirection) {


            if(deltaTimeForCurveDirection < 1) {

                deltaTimeForCurveDirection += Time.deltaTime / minTimeToChangeCurveDirection;
                currentDirection = Vector4.Lerp(lastDirection, targetDirection, deltaTimeForCurveDirection);

            } else {

                // The finished blend becomes the starting point of the next one.
                lastDirection = currentDirection;
                isToChangeCurveDirection = false;
                deltaTimeForCurveDirection = 0;
                
            }

        }

    }

}
