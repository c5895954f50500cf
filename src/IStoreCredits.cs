using System;
using Soomla.Store;
using System.Linq;

/// <summary>
/// Soomla store definition: one gold currency, one real-money gold pack, and lifetime goods for ad
/// removal, characters and platforms. Every item id used here must match a constant in IStoreIDS,
/// because the event handlers compare purchased item ids against those constants.
/// </summary>
public class IStoreCredits : IStoreAssets {
	
	/// <summary>
	/// Gets the version of the static economy.
	///
	/// When adding/removing virtual items to/from the static economy, make sure to increment this version number.
	/// This way, the initial balances of those items will be added to the local storage automatically.
	/// </summary>
	/// <returns>The version of the static economy.</returns>
	public int GetVersion() {
		// Raise this number whenever a currency, good or pack is added or removed. Soomla only
		// applies initial balances for new items when the number is higher than the one stored on
		// the device.
		return 12;
	}


	/// <summary>
	/// Gets the virtual currencies that are available in this economy.
	/// </summary>
	/// <returns>Array of available virtual currencies.</returns>
	public VirtualCurrency[] GetCurrencies() {
		// This is the only currency. Its id "vc" is the currency named in BUY_GOLD and in every
		// PurchaseWithVirtualItem below. Renaming it here alone would leave those prices and the
		// pack pointing at an unknown currency.
		return new VirtualCurrency[]{VIRTUAL_CURRENCY};
	}

    /// <summary>
    /// The item id "vc" must equal IStoreIDS.VIRTUAL_CURRENCY, which the balance label and balance
    /// lookups use.
    /// </summary>
    public static VirtualCurrency VIRTUAL_CURRENCY = new VirtualCurrency(
		"Crrency",
		"",
		"vc"
	);

	/// <summary>
	/// Gets the virtual goods that are available in this economy.
	/// </summary>
	/// <returns>The virtual goods.</returns>
	public VirtualGood[] GetGoods() {
		// Only goods listed here are registered with the store, so a new CHAR_ or PLATFORM_ field
		// is unusable until it is added to this array. BUY_GOLD is not listed because it is a
		// currency pack and is returned by GetCurrencyPacks instead.
		return new VirtualGood[]{NO_ADS_LTVG,CHAR_1,CHAR_2,CHAR_3,CHAR_4,CHAR_5,CHAR_6,CHAR_7,CHAR_8,CHAR_9,CHAR_10,CHAR_11,CHAR_12,CHAR_13,CHAR_14,CHAR_15,CHAR_16,CHAR_17,CHAR_18,CHAR_19,CHAR_20,CHAR_21,CHAR_22,CHAR_23,CHAR_24,CHAR_25,CHAR_26,CHAR_27,CHAR_28,CHAR_29,CHAR_30,CHAR_31,CHAR_32,CHAR_33,CHAR_34,CHAR_35,CHAR_36,CHAR_37,CHAR_38,CHAR_39,PLATFORM_1,PLATFORM_2,PLATFORM_3,PLATFORM_4,PLATFORM_5,PLATFORM_6,PLATFORM_7,PLATFORM_8,PLATFORM_9};
	}

    //Goods

    public static VirtualGood NO_ADS_LTVG = new LifetimeVG(
            "No Ads",  							// name
            "No More Ads!",				        // description
            ".removead",                        // item id
            new PurchaseWithMarket("com.ralvetro.tunnel.removead",0.99)        // the way this virtual good is purchased
    );

    /// <summary>
    /// This pack is bought with real money and adds 1000 "vc" per purchase. Its item id must equal
    /// IStoreIDS.GOLD_1000, or the purchase popup and progress bar never show. With goods priced at
    /// 100, one pack buys 10 characters or platforms.
    /// </summary>
    public static VirtualCurrencyPack BUY_GOLD = new VirtualCurrencyPack(
            "1000 Gold",                                   // name
            "You got 1000 Gold !",                              // description
            ".gold1000",                                       // item id
            1000,                                         // number of currencies in the pack
            "vc",                                     // the currency associated with this pack
            new PurchaseWithMarket("com.ralvetro.tunnel.gold1000", 0.99))  // purchase type
    ;

    //Character

    public static VirtualGood CHAR_1 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"char1",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    /// <summary>
    /// Every character is a lifetime good costing 100 "vc", so each one can be owned at most once.
    /// For example, a balance of 250 covers two unlocks and leaves 50. CHAR_1 is also granted free
    /// on store initialization.
    /// </summary>
    public static VirtualGood CHAR_2 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"char2",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood CHAR_3 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"char3",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood CHAR_4 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"char4",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood CHAR_5 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"char5",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood CHAR_6 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"char6",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood CHAR_7 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"char7",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood CHAR_8 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"char8",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood CHAR_9 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"char9",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood CHAR_10 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"char10",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood CHAR_11 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"char11",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood CHAR_12 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"char12",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);
    /// <summary>
    /// Entries from here down must keep the pattern "charN" to stay in step with
    /// IStoreIDS.CHARACTER_N.
    /// </summary>
    public static VirtualGood CHAR_13 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char13",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_14 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char14",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_15 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char15",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_16 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char16",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_17 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char17",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_18 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char18",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_19 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char19",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_20 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char20",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_21 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char21",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_22 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char22",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_23 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char23",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_24 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char24",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_25 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char25",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_26 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char26",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_27 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char27",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_28 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char28",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_29 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char29",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_30 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char30",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_31 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char31",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_32 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char32",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_33 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char33",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_34 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char34",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_35 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char35",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_36 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char36",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_37 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char37",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    public static VirtualGood CHAR_38 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char38",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );
    /// <summary>
    /// This is the last character. Adding a CHAR_40 requires a matching IStoreIDS constant, a
    /// GetGoods entry and a GetVersion increase.
    /// </summary>
    public static VirtualGood CHAR_39 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "char39",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );

    //Platform

    public static VirtualGood PLATFORM_1 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"platform1",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    /// <summary>
    /// Platforms follow the same lifetime, 100 "vc" pattern as characters, with ids "platformN"
    /// matching IStoreIDS.PLATFORM_N. PLATFORM_1 is granted free on initialization.
    /// </summary>
    public static VirtualGood PLATFORM_2 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"platform2",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood PLATFORM_3 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "platform3",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );

    public static VirtualGood PLATFORM_4 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"platform4",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood PLATFORM_5 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"platform5",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood PLATFORM_6 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"platform6",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood PLATFORM_7 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"platform7",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    public static VirtualGood PLATFORM_8 = new LifetimeVG(
			"Character",  							// name
			"",					                    // description
			"platform8",                                // item id
			new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
	);

    /// <summary>
    /// This is the last platform. A new one needs the same three updates as a new character.
    /// </summary>
    public static VirtualGood PLATFORM_9 = new LifetimeVG(
            "Character",                            // name
            "",                                     // description
            "platform9",                               // item id
            new PurchaseWithVirtualItem("vc", 100)  // the way this virtual good is purchased
    );

    /// <summary>
    /// Gets the virtual currency packs that are available in this economy.
    /// </summary>
    /// <returns>The virtual currency packs.</returns>
    public VirtualCurrencyPack[] GetCurrencyPacks() {
		// BUY_GOLD is the only real-money pack. A pack defined as a field but not returned here is
		// not offered by the store.
		return new VirtualCurrencyPack[]{BUY_GOLD};
	}

	/// <summary>
	/// Gets the virtual categories that are available in this economy.
	/// </summary>
	/// <returns>The virtual categories.</returns>
	public VirtualCategory[] GetCategories() {
		// An empty array means no categories are defined. Goods are still registered through
		// GetGoods.
		return new VirtualCategory[]{};
	}
}
