/*
 * A pooled platform segment that chooses its coin lane each time it is enabled. Each frame
 * PlatformManager asks it to check its distance from the camera; when too far away it removes
 * itself from the manager's list and deactivates.
 */
using UnityEngine;

public class PlatformObstacleSet : MonoBehaviour {

    public CoinLane[] coinLanes;
    public float size;

    void OnEnable() {

        ActiveRandomCoins();

    }

    public void UpdatePlatformObstacleSet() {

        if(IsToDeactivePlatformSet()) {

            Deactive();

        }       
    }

    void ActiveRandomCoins() {

        if(coinLanes.Length > 0) {
        
            int coinLaneArrayLength = coinLanes.Length;
            int randomLaneIndex = Random.Range(0, coinLaneArrayLength);
        
            for(int i = 0; i < coinLaneArrayLength; i++) {

                // All lanes are hidden first, so a reused segment never keeps the coins from its
                // last use.
                coinLanes[i].gameObject.SetActive(false);

            }


            // Random.Range(0, 5) gives 0–4, so about one enabled segment in five shows a single
            // coin lane, and only during gameplay.
            if(Random.Range(0, 5) == 0 && GlobalData.isInGamePlay) {

                coinLanes[randomLaneIndex].gameObject.SetActive(true);
            
            }

        }

    }

    bool IsToDeactivePlatformSet() {

        // With a size of 20, the segment is deactivated once the camera is more than 25 units from
        // its position.
        return Vector3.Distance(CameraService.Instance.camTransform.position, transform.position) > size + 5f;

    }

    void Deactive() {

        GamePlay.current.platformManager.activePlatformObstacleSets.Remove(this);
        gameObject.SetActive(false);

    }


}
