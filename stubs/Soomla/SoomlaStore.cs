// Stand-in for the Soomla store SDK: the store, its inventory (balances in PlayerPrefs) and its events.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Soomla.Store
{
    public static class SoomlaStore
    {
        public static bool Initialized { get; private set; }

        static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();
        static readonly HashSet<string> paidProducts = new HashSet<string>();

        public static void Initialize(IStoreAssets assets)
        {
            items.Clear();
            foreach (VirtualItem item in assets.GetCurrencies()) items[item.ID] = item;
            foreach (VirtualItem item in assets.GetGoods()) items[item.ID] = item;
            foreach (VirtualItem item in assets.GetCurrencyPacks()) items[item.ID] = item;
            Initialized = true;
            StoreEvents.RaiseSoomlaStoreInitialized();
        }

        // No market purchases exist to restore here.
        public static void RestoreTransactions()
        {
            // Raises started and then finished(true) at once, with nothing restored; the SDK
            // queries the market and finishes later.
            StoreEvents.RaiseRestoreTransactionsStarted();
            StoreEvents.RaiseRestoreTransactionsFinished(true);
        }

        // Test hook: the market takes payment for the next purchase of this product id (one purchase a mark).
        public static void MarkPaid(string productId)
        {
            paidProducts.Add(productId);
        }

        internal static bool TakePayment(string productId)
        {
            return paidProducts.Remove(productId);
        }

        internal static VirtualItem Find(string itemId)
        {
            VirtualItem item;
            if (itemId == null || !items.TryGetValue(itemId, out item))
            {
                throw new VirtualItemNotFoundException(itemId);
            }
            return item;
        }
    }

    public static class StoreInventory
    {
        const string KEY_BALANCE = "soomla_balance_";

        public static int GetItemBalance(string itemId)
        {
            return Balance(SoomlaStore.Find(itemId));
        }

        public static void GiveItem(string itemId, int amount)
        {
            Change(SoomlaStore.Find(itemId), amount);
        }

        public static void TakeItem(string itemId, int amount)
        {
            Change(SoomlaStore.Find(itemId), -amount);
        }

        public static void BuyItem(string itemId)
        {
            PurchasableVirtualItem pv = SoomlaStore.Find(itemId) as PurchasableVirtualItem;
            if (pv == null)
            {
                throw new VirtualItemNotFoundException(itemId);
            }
            if (pv is LifetimeVG && Balance(pv) >= 1)
            {
                return;
            }

            Debug.Log("Store: purchase of " + pv.ID + " started");
            StoreEvents.RaiseItemPurchaseStarted(pv);

            PurchaseWithMarket market = pv.PurchaseType as PurchaseWithMarket;
            if (market != null)
            {
                // A market purchase completes at once, and only if MarkPaid was called for its
                // product id; otherwise it is cancelled. The SDK instead waits on the billing
                // service and finishes asynchronously.
                if (!SoomlaStore.TakePayment(market.ProductId))
                {
                    Debug.Log("Store: market purchase of " + market.ProductId + " cancelled (no payment)");
                    StoreEvents.RaiseMarketPurchaseCancelled(pv);
                    return;
                }
            }
            else
            {
                PurchaseWithVirtualItem price = (PurchaseWithVirtualItem)pv.PurchaseType;
                VirtualItem payWith = SoomlaStore.Find(price.TargetItemId);
                if (Balance(payWith) < price.Amount)
                {
                    throw new InsufficientFundsException(price.TargetItemId);
                }
                Change(payWith, -price.Amount);
            }

            Change(pv, 1);
            Debug.Log("Store: purchased " + pv.ID);
            StoreEvents.RaiseItemPurchased(pv, "");
        }

        static int Balance(VirtualItem item)
        {
            return item is VirtualCurrencyPack ? 0 : PlayerPrefs.GetInt(KEY_BALANCE + item.ID, 0);
        }

        static void Change(VirtualItem item, int amount)
        {
            VirtualCurrencyPack pack = item as VirtualCurrencyPack;
            if (pack != null)
            {
                Change(SoomlaStore.Find(pack.CurrencyItemId), pack.CurrencyAmount * amount);
                return;
            }

            int old = Balance(item);
            int balance = Math.Max(0, old + amount);
            if (item is LifetimeVG)
            {
                balance = Math.Min(balance, 1);
            }
            PlayerPrefs.SetInt(KEY_BALANCE + item.ID, balance);

            VirtualCurrency currency = item as VirtualCurrency;
            if (currency != null)
            {
                StoreEvents.RaiseCurrencyBalanceChanged(currency, balance, balance - old);
            }
        }
    }

    public static class StoreEvents
    {
        public static event Action OnSoomlaStoreInitialized;
        public static event Action<PurchasableVirtualItem> OnItemPurchaseStarted;
        public static event Action<PurchasableVirtualItem, string> OnItemPurchased;
        public static event Action<VirtualCurrency, int, int> OnCurrencyBalanceChanged;
        public static event Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        /// <summary>
        /// No method in this stub raises OnUnexpectedStoreError, so its handlers never run here;
        /// the SDK raises it on store errors.
        /// </summary>
        public static event Action<int> OnUnexpectedStoreError;
        public static event Action OnRestoreTransactionsStarted;
        public static event Action<bool> OnRestoreTransactionsFinished;

        internal static void RaiseSoomlaStoreInitialized() => OnSoomlaStoreInitialized?.Invoke();
        internal static void RaiseItemPurchaseStarted(PurchasableVirtualItem pv) => OnItemPurchaseStarted?.Invoke(pv);
        internal static void RaiseItemPurchased(PurchasableVirtualItem pv, string payload) => OnItemPurchased?.Invoke(pv, payload);
        internal static void RaiseCurrencyBalanceChanged(VirtualCurrency vc, int balance, int amountAdded) => OnCurrencyBalanceChanged?.Invoke(vc, balance, amountAdded);
        internal static void RaiseMarketPurchaseCancelled(PurchasableVirtualItem pv) => OnMarketPurchaseCancelled?.Invoke(pv);
        internal static void RaiseRestoreTransactionsStarted() => OnRestoreTransactionsStarted?.Invoke();
        internal static void RaiseRestoreTransactionsFinished(bool success) => OnRestoreTransactionsFinished?.Invoke(success);
    }
}
