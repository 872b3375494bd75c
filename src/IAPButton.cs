/*
 * Purchase button for one product type: a click reports an analytics event and starts the
 * purchase. The price label is refreshed at start and whenever IAPController reports new market
 * info. The listener is removed in OnDestroy so a destroyed button is not called back.
 */
using UnityEngine;
using Soomla.Store;

public class IAPButton : MonoBehaviour
{
	public IAPAssets.IAPProductType iapProductType;

	public UILabel priceLabel;

	void Start ()
	{
		AddListener();
		UpdatePrice();
	}

	void OnDestroy()
	{
		RemoveListener();
	}

	public void OnClick()
	{
		AnalyticController.ReportEvent("IAP_" + IAPAssets.GetProductID(iapProductType));
		IAPController.Purchase(IAPAssets.GetProductID(iapProductType));
	}

	void AddListener()
	{
		IAPController.onIAPMarketInfoUpdated += OnIAPMarketInfoUpdated;
	}

	void RemoveListener()
	{
		IAPController.onIAPMarketInfoUpdated -= OnIAPMarketInfoUpdated;
	}

	void OnIAPMarketInfoUpdated()
	{
		UpdatePrice();
	}

	void UpdatePrice()
	{
		// No market data for this product yet leaves the label unchanged.
		if(!IAPController.iapMarketItemDict.ContainsKey(IAPAssets.GetProductID(iapProductType)))
			return;
		
		MarketItem marketItem = IAPController.iapMarketItemDict[IAPAssets.GetProductID(iapProductType)];
		string price = marketItem.MarketPriceAndCurrency;

		if(string.IsNullOrEmpty(price))
		{
			// Fallback when the store gives no localised price: 0.99 becomes "$0.99".
			price = marketItem.Price.ToString("$0.00");
		}

		priceLabel.text = price;
	}
}
