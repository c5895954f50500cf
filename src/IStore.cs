/*
 * Static wrapper over the store inventory for buying, granting, taking, checking balances and
 * restoring purchases. The read methods answer false or 0 until the store is initialized, while
 * Give and Take call the inventory without that check.
 */
using System;
using UnityEngine;
using Soomla.Store;

public class IStore : MonoBehaviour
{
    public static bool IsPurchased(string id)
    {
        if (!SoomlaStore.Initialized)
        {
            return false;
        }

        var balance = StoreInventory.GetItemBalance(id);
        // Only a balance of exactly 1 counts as purchased; 0 or any other count gives false.
        return balance == 1 ? true : false;
    }

    public static void Buy(string id)
    {
        try
        {
            StoreInventory.BuyItem(id);
        }
        catch (Exception)
        {
            // When the purchase call throws, the progress bar is hidden before the localized error
            // popup is shown.
            Notification.Notify.HideProgressBar();
            Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.oops)),
                                          Localize.Instance.GetTextValue(Localize.GetMemberName<string>(() => Messages.there_was_a_problem_during_purchase)),
                                          Notification.TYPE.ERROR);
        }
    }

    public static void Give(string id, int amount)
    {
        StoreInventory.GiveItem(id, amount);
    }

    public static void Take(string id, int amount)
    {
        StoreInventory.TakeItem(id, amount);
    }

    public static int GetBalance(string id)
    {
        return SoomlaStore.Initialized ? StoreInventory.GetItemBalance(id) : 0;
    }

    public static void Restore()
    {
        // Restore event handling is set up before the restore starts, so its results are received.
        Singleton<IStoreEvents>.Instance.InitializeRestoreTransactionEvents();
        SoomlaStore.RestoreTransactions();
    }
}
