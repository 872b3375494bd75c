/*
 * Connects the Soomla store to the game's coins and premium flag. Start builds the store assets,
 * fills iapMarketItemDict from their definitions, initializes the store, requests live market
 * details, subscribes to store events and then restores past transactions; OnDestroy removes the
 * same handlers. A currency pack purchase adds coins and a good purchase grants premium plus a
 * bonus, and both purchases and restores raise onIAPPurchased, while refreshed market details
 * raise onIAPMarketInfoUpdated. The loading menu appears when a purchase starts and hides on
 * success, cancel, store error or restore.
 */
using UnityEngine;
using System.Collections.Generic;
using Soomla.Store;
using System;

public class IAPController : MonoBehaviour
{
    public static System.Action onIAPMarketInfoUpdated;
    public static System.Action onIAPPurchased;

    /// <summary>
    /// Keyed by product ID; it starts with the locally defined items, and entries are overwritten
    /// with those the store returns when a refresh finishes.
    /// </summary>
    public static Dictionary<string, MarketItem> iapMarketItemDict;

    public LoadingMenuController loadingMenu;
    public GameMenuController gameMenuController;

    static IAPController instance;

    static IAPAssets iapAssets;

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        iapAssets = new IAPAssets();
        InitIAP();
        SoomlaStore.Initialize(iapAssets);
        SoomlaStore.RefreshMarketItemsDetails();
        AddListener();

        SoomlaStore.RestoreTransactions();
    }

    void OnDestroy()
    {
        RemoveListener();
    }

    void AddListener()
    {
        StoreEvents.OnMarketPurchaseStarted += OnMarketPurchaseStarted;
        StoreEvents.OnMarketPurchase += OnMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled += OnMarketPurchaseCancelled;
        StoreEvents.OnMarketItemsRefreshFinished += OnMarketItemsRefreshFinished;
        StoreEvents.OnUnexpectedStoreError += OnUnexpectedStoreError;
        StoreEvents.OnRestoreTransactionsFinished += OnRestoreTransactionsFinished;
        StoreEvents.OnRestoreTransactionsStarted += OnRestoreTransactionsStarted;
    }

    void RemoveListener()
    {
        StoreEvents.OnMarketPurchaseStarted -= OnMarketPurchaseStarted;
        StoreEvents.OnMarketPurchase -= OnMarketPurchase;
        StoreEvents.OnMarketPurchaseCancelled -= OnMarketPurchaseCancelled;
        StoreEvents.OnMarketItemsRefreshFinished -= OnMarketItemsRefreshFinished;
        StoreEvents.OnUnexpectedStoreError -= OnUnexpectedStoreError;
        StoreEvents.OnRestoreTransactionsFinished -= OnRestoreTransactionsFinished;
        StoreEvents.OnRestoreTransactionsStarted -= OnRestoreTransactionsStarted;
    }

    void InitIAP()
    {
        iapMarketItemDict = new Dictionary<string, MarketItem>();

        VirtualCurrencyPack[] items1 = iapAssets.GetCurrencyPacks();
        for(int i=0; i<items1.Length; i++)
        {
            // Every pack and good is expected to be bought through the market; for any other
            // purchase type the as-cast gives null and this line throws.
            MarketItem marketItem = (items1[i].PurchaseType as PurchaseWithMarket).MarketItem;
            // Add throws if two items share a product ID, whether they are packs or goods.
            iapMarketItemDict.Add(marketItem.ProductId, marketItem);
        }

        VirtualGood[] items2 = iapAssets.GetGoods();

        for (int i = 0; i < items2.Length; i++)
        {
            MarketItem marketItem = (items2[i].PurchaseType as PurchaseWithMarket).MarketItem;
            iapMarketItemDict.Add(marketItem.ProductId, marketItem);
        }
    }

    public void OnMarketPurchaseStarted(PurchasableVirtualItem pvi)
    {
        Debug.Log("OnMarketPurchaseStarted: " + pvi.ItemId);
        loadingMenu.ShowLoading(true, true);
    }

    public void OnMarketPurchase(PurchasableVirtualItem pvi, string payload, Dictionary<string, string> extra)
    {
        loadingMenu.ShowLoading(false, false);
        Debug.Log("OnMarketPurchase "+pvi.ItemId);

        MarketItem mi = (pvi.PurchaseType as PurchaseWithMarket).MarketItem;
        string productID = mi.ProductId;
        AnalyticController.ReportEvent("IAP_"+productID+"_SUCCESS");
        AnalyticController.ReportTransaction(productID, mi.MarketPriceMicros, mi.MarketCurrencyCode);

        // A currency pack adds its CurrencyAmount to the coins; any VirtualGood is treated as the
        // premium item and grants premium plus removeAdBonus coins on each such purchase.
        if (pvi is VirtualCurrencyPack)
        {
            VirtualCurrencyPack pack = pvi as VirtualCurrencyPack;
            GameData.currentCoin += pack.CurrencyAmount;
        }
        else if(pvi is VirtualGood)
        {
            GameData.isPremium = true;
            GameData.currentCoin += GameConfig.instance.removeAdBonus;
        }
        if(onIAPPurchased != null)
        {
            onIAPPurchased();
        }
    }

    public void OnMarketPurchaseCancelled(PurchasableVirtualItem pvi)
    {
        loadingMenu.ShowLoading(false, false);
        Debug.Log("OnMarketPurchaseCancelled: " + pvi.ItemId);
    }

    public void OnMarketItemsRefreshFinished(List<MarketItem> marketItemList)
    {
        Debug.Log("OnMarketItemsRefreshFinished");
        for (int i = 0; i < marketItemList.Count; i++)
        {
            // The indexer replaces known entries and also adds product IDs that are not in the
            // local definitions.
            iapMarketItemDict[marketItemList[i].ProductId] = marketItemList[i];
            Debug.Log("market item:  " + marketItemList[i].ProductId + " "+marketItemList[i].MarketPriceAndCurrency);
        }

        if (onIAPMarketInfoUpdated != null)
            onIAPMarketInfoUpdated();
    }

    public void OnUnexpectedStoreError(int code)
    {
        loadingMenu.ShowLoading(false, false);
        Debug.Log("OnUnexpectedStoreError " + code);
    }

    public void OnRestoreTransactionsFinished(bool isSuccess)
    {
        Debug.Log("OnRestoreTransactionsFinished " + isSuccess);

        loadingMenu.ShowLoading(false, false);
        VirtualGood[] goods = iapAssets.GetGoods();
        foreach(VirtualGood good in goods)
        {
            // A positive inventory balance means the good is owned on this account.
            int balance = StoreInventory.GetItemBalance(good.ItemId);
            if(balance > 0)
            {
                MarketItem mi = (good.PurchaseType as PurchaseWithMarket).MarketItem;
                string productID = mi.ProductId;

                // The isPremium guard keeps the bonus from being paid again when a restore runs at
                // each launch or more than once, but the dialog and onIAPPurchased still fire for
                // every owned good on every restore.
                if(GameData.isPremium == false)
                {
                    GameData.isPremium = true;
                    GameData.currentCoin += GameConfig.instance.removeAdBonus;
                }

                gameMenuController.ShowOKDialog("Restore Success!");
                if(onIAPPurchased != null)
                {
                    onIAPPurchased();
                }
            }
        }
    }

    public void OnRestoreTransactionsStarted()
    {
        // Hides the loading screen rather than showing it, so a restore runs with no blocking
        // overlay.
        loadingMenu.ShowLoading(false, false);
        Debug.Log("OnRestoreTransactionsStarted ");
    }

    public static void Purchase(string packageID)
    {
        Debug.Log("OnPurchaseButtonPressed " + packageID);
        // Buys with an empty developer payload; the result comes back through OnMarketPurchase or
        // OnMarketPurchaseCancelled.
        SoomlaStore.BuyMarketItem(packageID, string.Empty);
    }

    public static void Restore()
    {
        SoomlaStore.RestoreTransactions();
    }
}
