/*
 * Connects the store library's events to the game's popups, progress bar, ad handling and
 * analytics. Start subscribes the handlers to StoreEvents and only then initializes SoomlaStore
 * with an IStoreCredits economy, so the initialization handler is already attached when the store
 * reports readiness. A market purchase of the remove-ad item or the gold pack shows a progress bar
 * when it starts. Success, cancellation or error hides the bar and opens a localized popup.
 * Restore handlers are attached only on request, and IStoreIDS keeps the item ID strings that the
 * handlers compare against.
 */
using UnityEngine;
using Soomla.Store;
using System.Linq.Expressions;
using com.ralvetro.services.Analytics;
using com.ralvetro.services.AdManager;

/// <summary>
/// For more information, see
/// http://wiki.soom.la/Unity_Store_Basics
/// </summary>
public class IStoreEvents : MonoBehaviour {

    /// <summary>
    /// Static, so it is shared by every instance of this component; once set, later calls to
    /// InitializeRestoreTransactionEvents add nothing, which keeps each restore handler from being
    /// attached twice.
    /// </summary>
    private static bool isRestoreTransactionInitialized = false;
	// Use this for initialization
	void Start () {
        //Subscribing events
		StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;

		StoreEvents.OnItemPurchaseStarted += OnItemPurchaseStarted;

		StoreEvents.OnItemPurchased += OnItemPurchased;

		StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;

		StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;

		StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;

		// Handlers are attached before this call. If a second instance starts after the store is
		// initialized, it subscribes its handlers but does not initialize the store again.
		if (!SoomlaStore.Initialized) {
            //Loading the applications store's controller
            SoomlaStore.Initialize(new IStoreCredits());
        }
    }

    void OnDestroy()
    {
        // Removes the six handlers added in Start, so the static events stop calling into this
        // destroyed component.
        StoreEvents.OnSoomlaStoreInitialized -= OnSoomlaStoreInitialized;
        StoreEvents.OnItemPurchaseStarted -= OnItemPurchaseStarted;
        StoreEvents.OnItemPurchased -= OnItemPurchased;
        StoreEvents.OnCurrencyBalanceChanged -= OnCurrencyBalanceChanged;
        StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
        StoreEvents.OnUnexpectedStoreError -= OnUnexpectedStoreError;
    }

    /// <summary>
    /// Call before starting a restore. The first call attaches both restore handlers, and any later
    /// call does nothing.
    /// </summary>
    public void InitializeRestoreTransactionEvents()
    {
        if (!isRestoreTransactionInitialized)
        {
            isRestoreTransactionInitialized = true;
            StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
            StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
        }
    }

    /// <summary>
    /// when store initialized, load items for balance.
    /// </summary>
    private void OnSoomlaStoreInitialized()
    {
        // The ad manager is told whether the remove-ad lifetime item is already owned.
        AdManager.Initialize(IStore.IsPurchased(IStoreIDS.REMOVE_AD));

        ContextMenu.Instance.UIRubyBalance.text = IStore.GetBalance(IStoreIDS.VIRTUAL_CURRENCY).ToString();
        // Runs on every store initialization, but the ownership check means the first character is
        // given only while it is not owned. Repeated starts therefore never grant it twice; the
        // same applies to the first platform below.
        if (!IStore.IsPurchased(IStoreIDS.CHARACTER_1))
        {
            IStore.Give(IStoreIDS.CHARACTER_1, 1);
        }
        if (!IStore.IsPurchased(IStoreIDS.PLATFORM_1))
        {
            IStore.Give(IStoreIDS.PLATFORM_1, 1);
        }

        // The incentive service may be absent from the scene, so it is checked for null before
        // use.
        if (IncentiveService.Instance != null)
        {
            IncentiveService.Instance.CheckToUnlockCharacter();
        }
    }

    /// <summary>
    /// this function called when purchase is started.
    /// </summary>
    /// <param name="pv">selected virtual item</param>
    private void OnItemPurchaseStarted(PurchasableVirtualItem pv)
    {
        // Only the two market-bought items show a progress bar. Characters and platforms are
        // bought with virtual currency and show none; the callback passed here ignores its
        // argument.
        if (pv.ID == IStoreIDS.REMOVE_AD)
        {
            Notification.Notify.ShowProgressBar(delegate (bool isShowing) { });
        }

        if (pv.ID == IStoreIDS.GOLD_1000)
        {
            Notification.Notify.ShowProgressBar(delegate (bool isShowing) { });
        }
       

    }


    /// <summary>
    /// this function called when item is purchased.
    /// </summary>
    private void OnItemPurchased(PurchasableVirtualItem pv, string s)
    {
        // Hides the bar for every purchase, including currency purchases that never showed one.
        Notification.Notify.HideProgressBar();

        if (pv.ID == IStoreIDS.REMOVE_AD)
        {
            // Runs before the popup, so ads are re-checked right after the remove-ad item is
            // bought.
            AdExpert.CheckToRemoveAd();

            com.ralvetro.services.Analytics.AnalyticsService.Report("Ad_Remove_Purchased");
            Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.congratulation)),
                                           Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.removed_all_ad)),Notification.TYPE.SUCCESS);
        }

        if (pv.ID == IStoreIDS.GOLD_1000)
        {
            AnalyticsService.Report("Gold_Purchased");
            Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.congratulation)),
                                           Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.successfully_purchased)),Notification.TYPE.SUCCESS);
        }
    }

    /// <summary>
    /// Accoumulate currency balance
    /// </summary>
    private void OnCurrencyBalanceChanged(Soomla.Store.VirtualCurrency vc, int amount, int am)
    {
        // Every currency change refreshes the purchase manager; the currency and both amount
        // arguments are not read.
        PurchaseManager.Instance.UpdateBalance();

        // A balance change can make a character unlockable, so the incentive checks run again;
        // both singletons are null-checked because they may be missing.
        if (IncentiveService.Instance != null)
        {
            IncentiveService.Instance.CheckToUnlockCharacter();
        }
        if (IncentiveWheel.Instance != null)
        {
            IncentiveWheel.Instance.UpdateBalance();
        }
    }
    /// <summary>
    /// when operation started.
    /// </summary>
    private void OnRestoreTransactionsStarted()
    {
        Notification.Notify.ShowProgressBar(delegate (bool isShowing) { });
    }

    private void OnMarketPurchaseCancelled(PurchasableVirtualItem pv)
    {
        // Cancellation closes the bar opened in OnItemPurchaseStarted and shows the same error
        // popup used for unexpected store errors.
        Notification.Notify.HideProgressBar();
        Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)), Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_during_purchase)), Notification.TYPE.ERROR);
    }

    /// <summary>
    /// Called unexpected store error.
    /// </summary>
    /// <param name="error">Error.</param>
    private void OnUnexpectedStoreError(int error)
    {
        // The error code is not read; every store error leads to the same hide-and-popup path.
        Notification.Notify.HideProgressBar();
        Notification.Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)), Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_during_purchase)), Notification.TYPE.ERROR);
    }

    private void OnRestoreTransactionsFinished(bool success)
    {
        // Closes the bar opened by OnRestoreTransactionsStarted before either result popup
        // appears.
        Notification.Notify.HideProgressBar();

        if (success)
        {
            Notification.Notify.OpenPopUp(
                Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.congratulation)),
                Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.restored_all_items)),
                Notification.TYPE.SUCCESS);
        }
        else
        {
            Notification.Notify.OpenPopUp(
                Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.oops)),
                Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.there_was_a_problem_during_restore_purchase)),
                Notification.TYPE.ERROR);
        }
        // Runs whether the restore succeeded or not, so ads are re-checked after every restore
        // attempt.
        AdExpert.CheckToRemoveAd();
    }
}

/// <summary>
/// Store IDs
/// </summary>
public class IStoreIDS
{
    /// <summary>
    /// Joining BUILD_ID with REMOVE_AD or GOLD_1000 yields exactly the market product ID passed to
    /// PurchaseWithMarket for that item in IStoreCredits.
    /// </summary>
    public const string BUILD_ID = "com.ralvetro.tunnel";

    /// <summary>
    /// The leading dot is part of the item ID. These values equal the item IDs of the lifetime good
    /// and the currency pack, and they are what the handlers compare against pv.ID.
    /// </summary>
    public const string REMOVE_AD = ".removead";
    public const string GOLD_1000 = ".gold1000";

    /// <summary>
    /// Equals the currency item ID used by the gold pack and by every PurchaseWithVirtualItem price
    /// in IStoreCredits.
    /// </summary>
    public const string VIRTUAL_CURRENCY = "vc";

    /// <summary>
    /// Each CHARACTER_n equals the item ID charn of CHAR_n in IStoreCredits, for n from 1 to 39.
    /// Renaming one on only one side would make ownership lookups miss that item.
    /// </summary>
    public const string CHARACTER_1 = "char1";
    public const string CHARACTER_2 = "char2";
    public const string CHARACTER_3 = "char3";
    public const string CHARACTER_4 = "char4";
    public const string CHARACTER_5 = "char5";
    public const string CHARACTER_6 = "char6";
    public const string CHARACTER_7 = "char7";
    public const string CHARACTER_8 = "char8";
    public const string CHARACTER_9 = "char9";
    public const string CHARACTER_10 = "char10";
    public const string CHARACTER_11 = "char11";
    public const string CHARACTER_12 = "char12";
    public const string CHARACTER_13 = "char13";
    public const string CHARACTER_14 = "char14";
    public const string CHARACTER_15 = "char15";
    public const string CHARACTER_16 = "char16";
    public const string CHARACTER_17 = "char17";
    public const string CHARACTER_18 = "char18";
    public const string CHARACTER_19 = "char19";
    public const string CHARACTER_20 = "char20";
    public const string CHARACTER_21 = "char21";
    public const string CHARACTER_22 = "char22";
    public const string CHARACTER_23 = "char23";
    public const string CHARACTER_24 = "char24";
    public const string CHARACTER_25 = "char25";
    public const string CHARACTER_26 = "char26";
    public const string CHARACTER_27 = "char27";
    public const string CHARACTER_28 = "char28";
    public const string CHARACTER_29 = "char29";
    public const string CHARACTER_30 = "char30";
    public const string CHARACTER_31 = "char31";
    public const string CHARACTER_32 = "char32";
    public const string CHARACTER_33 = "char33";
    public const string CHARACTER_34 = "char34";
    public const string CHARACTER_35 = "char35";
    public const string CHARACTER_36 = "char36";
    public const string CHARACTER_37 = "char37";
    public const string CHARACTER_38 = "char38";
    public const string CHARACTER_39 = "char39";

    /// <summary>
    /// Each PLATFORM_n equals platformn, the item ID of PLATFORM_n in IStoreCredits, for n from 1
    /// to 9.
    /// </summary>
    public const string PLATFORM_1 = "platform1";
    public const string PLATFORM_2 = "platform2";
    public const string PLATFORM_3 = "platform3";
    public const string PLATFORM_4 = "platform4";
    public const string PLATFORM_5 = "platform5";
    public const string PLATFORM_6 = "platform6";
    public const string PLATFORM_7 = "platform7";
    public const string PLATFORM_8 = "platform8";
    public const string PLATFORM_9 = "platform9";
}
