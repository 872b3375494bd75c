using Soomla;
using Soomla.Store;

/// <summary>
/// I ap assets.
/// </summary>
public class IAPAssets : IStoreAssets {
	
	#region Virtual Currency-related
	//
	// Virtual Currency
	//
	/// <summary>
	/// The CURRENC y_ I.
	/// </summary>
	public const string CURRENCY_ID = "Coin";
	/// <summary>
	/// The Currency
	/// </summary>
	public static VirtualCurrency Currency = new VirtualCurrency(
		"Coin",						// Name
		"",							// Description
		"Coin"						// Item ID
		);
	#endregion
	
	#region IAP-related
	//
	// IAP Products
	//
	/// <summary>
	/// The I a p_ I d_ 100coins.
	/// </summary>
	public const string IAP_ID_100coins	= "roloc.100coins";
	/// <summary>
	/// The I a p_ I d_removeads.
	/// </summary>
	public const string IAP_ID_removeads	= "roloc.removeads";
	
	/// <summary>
	/// The I a p_100 coins.
	/// </summary>
	public static VirtualCurrencyPack IAP_100Coins = new VirtualCurrencyPack(
		"100 Coins",									// name
		"100 Coisn",													// description
		"100coins",														// item id
		100,														// number of units
		"Coin",								// currency id
		new PurchaseWithMarket(IAP_ID_100coins, 0.99)			// purchase type (with real money)
		);
	
	/// <summary>
	/// The IA p_ remov e_ ads.
	/// </summary>
	public static VirtualGood IAP_RemoveAds = new LifetimeVG(
		"Remove Ads",									// name
		"Remove Ads",		// description
		"removeads",			// item id
		new PurchaseWithMarket(IAP_ID_removeads, 0.99)			// purchase type (with real money)
		);
	#endregion

	/// <summary>
	/// Gets the version.
	/// </summary>
	/// <returns>The version.</returns>
	public int GetVersion() {
		// Soomla uses this number to decide whether saved store data is replaced, so raise it when
		// items change.
		return 0;
	}
	
	/// <summary>
	/// Gets the currencies.
	/// </summary>
	/// <returns>The currencies.</returns>
	public VirtualCurrency[] GetCurrencies() {
		// Currency's item ID "Coin" must match CURRENCY_ID and the currency ID given to
		// IAP_100Coins, because the pack refers to the currency by that ID.
		return new VirtualCurrency[]{ Currency };
	}
	
	/// <summary>
	/// Gets the goods.
	/// </summary>
	/// <returns>The goods.</returns>
	public VirtualGood[] GetGoods() {
		// Ad removal is a LifetimeVG, so a single purchase is kept permanently.
		return new VirtualGood[]{ IAP_RemoveAds };
	}

	/// <summary>
	/// Gets the currency packs.
	/// </summary>
	/// <returns>The currency packs.</returns>
	public VirtualCurrencyPack[] GetCurrencyPacks() {
		return new VirtualCurrencyPack[]{ IAP_100Coins };
	}

	/// <summary>
	/// Gets the categories.
	/// </summary>
	/// <returns>The categories.</returns>
	public VirtualCategory[] GetCategories() {
		return new VirtualCategory[]{ };
	}


	public enum IAPProductType: int {
		RemoveAd, Coin100
	}

	/// <summary>
	/// Maps the enum to the market product IDs above; an unmatched value gives an empty string.
	/// </summary>
	public static string GetProductID(IAPProductType type) {
		switch (type) {
			case IAPProductType.RemoveAd :
				return IAP_ID_removeads;
			case IAPProductType.Coin100 :
				return IAP_ID_100coins;
			default :
				return string.Empty;
		}
	}
}
