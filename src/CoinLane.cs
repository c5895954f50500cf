/*
 * Reactivates every coin in the lane whenever the lane is enabled, so coins hidden earlier
 * reappear on reuse.
 */
using UnityEngine;

public class CoinLane : MonoBehaviour {
    public GameObject[] coins;
    void OnEnable()
    {
        for (int i = 0; i < coins.Length; i++)
        {
            coins[i].SetActive(true);
        }
    }
}
