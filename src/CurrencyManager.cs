/*
 * Adds or removes the "vc" store item in small steps, so a balance visibly ticks up or down over
 * about 2.6 seconds instead of changing at once. Both coroutines split the amount into at most 260
 * slots, 0.01 s apart, and share one cached wait object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Soomla.Store;
public class CurrencyManager : MonoBehaviour
{
    public static CurrencyManager instance;

    float maxTime = 2.6f;
    float interval = 0.01f;
    float totalSlots = 260f;
    WaitForSeconds wait = new WaitForSeconds(0.01f);

    private void Awake()
    {
        instance = instance == null ? this : instance;
    }

    public void GiveVirtualCurrency(int amount)
    {
        StartCoroutine(GivingVirtualCurrency(amount));
    }

    public void TakeVirtualCurrency(int amount)
    {
        StartCoroutine(TakingVirtualCurrency(amount));
    }

    IEnumerator GivingVirtualCurrency(int amount)
    {
        // The step is roughly amount/260, rounded up. For 25 it is 1, so 25 slots grant 25 and the
        // next pass grants the remaining 0 and stops. For 10000 it is 39, so after 256 slots
        // (9984) the last pass grants 16.
        int vcToGivePerSlot = (int)Mathf.Ceil(amount / maxTime * interval);
        int totalGiven = 0;
        int i = 0;
        while (i < totalSlots)
        {
            if(totalGiven + vcToGivePerSlot > amount)
            {
                StoreInventory.GiveItem("vc", amount - totalGiven);
                break;
            }

            StoreInventory.GiveItem("vc", vcToGivePerSlot);
            totalGiven += vcToGivePerSlot;
            yield return wait;
            i++;
        }
    }

    IEnumerator TakingVirtualCurrency(int amount)
    {
        int vcToTakePerSlot = (int)Mathf.Ceil(amount / maxTime * interval);
        int totalTaken = 0;
        int i = 0;
        while (i < totalSlots)
        {
            if (totalTaken + vcToTakePerSlot > amount)
            {
                StoreInventory.TakeItem("vc", amount - totalTaken);
                break;
            }

            StoreInventory.TakeItem("vc", vcToTakePerSlot);
            totalTaken += vcToTakePerSlot;
            yield return wait;
            i++;
        }
    }
}
