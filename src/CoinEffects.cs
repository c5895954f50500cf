/*
 * Flies a pooled coin from a start position to a target position. When the coin arrives, it grants
 * one unit of the vc currency and hides the coin again for reuse.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CoinEffects : MonoBehaviour
{
    public static CoinEffects Instance;
    public GameObject coinPrefab;
    private List<GameObject> coinLists = new List<GameObject>();

    public float moveDuration;

    public Vector3 targetCoinPosition;
    public Vector3 initialCoinPosition;

    private void Awake()
    {
        if(Instance == null)
        {
            Instance = this;
        }
    }

    private void Start()
    {
        // Four coins are preloaded under this transform into coinLists, the same list that
        // StartEffect draws from.
        ObjectPool.PreloadObjects(4, coinPrefab, transform, coinLists);
    }

    public void StartEffect()
    {
        GameObject coinGameObject = ObjectPool.Get.Object(coinPrefab, transform, coinLists);
        
        // When the pool yields nothing, no coin flies and no currency is given.
        if (coinGameObject != null)
        {
            coinGameObject.transform.localPosition = initialCoinPosition;
            coinGameObject.transform.localScale = PV.V_1_1_1;
            coinGameObject.SetActive(true);

            TransformService.Move(coinGameObject.transform, targetCoinPosition, moveDuration,delegate (bool isDone){

                // The reward is given when the move ends, not when it starts.
                coinGameObject.transform.localPosition = initialCoinPosition;
                IStore.Give("vc", 1);
                coinGameObject.SetActive(false);
            });
        }
    }
}
