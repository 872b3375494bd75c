// Stand-in for the Soomla Store and Profile plug-ins: billing answers unpaid, the local user signs in.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Soomla.Store
{
    public interface IStoreAssets
    {
        int GetVersion();
        VirtualCurrency[] GetCurrencies();
        VirtualGood[] GetGoods();
        VirtualCurrencyPack[] GetCurrencyPacks();
        VirtualCategory[] GetCategories();
    }

    public abstract class VirtualItem
    {
        public string Name;
        public string Description;
        public string ItemId;

        protected VirtualItem(string name, string description, string itemId)
        {
            Name = name;
            Description = description;
            ItemId = itemId;
        }
    }

    public class VirtualCurrency : VirtualItem
    {
        public VirtualCurrency(string name, string description, string itemId)
            : base(name, description, itemId)
        {
        }
    }

    public class VirtualCategory
    {
    }

    public abstract class PurchaseType
    {
    }

    public class PurchaseWithMarket : PurchaseType
    {
        public MarketItem MarketItem;

        public PurchaseWithMarket(string productId, double price)
        {
            MarketItem = new MarketItem { ProductId = productId, Price = price };
        }
    }

    /// <summary>
    /// The market details (MarketPriceAndCurrency, MarketPriceMicros, MarketCurrencyCode) are
    /// filled in by SoomlaStore.RefreshMarketItemsDetails.
    /// </summary>
    public class MarketItem
    {
        public string ProductId;
        public double Price;
        public string MarketPriceAndCurrency;
        public long MarketPriceMicros;
        public string MarketCurrencyCode;
    }

    public abstract class PurchasableVirtualItem : VirtualItem
    {
        public PurchaseType PurchaseType;

        protected PurchasableVirtualItem(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId)
        {
            PurchaseType = purchaseType;
        }
    }

    public class VirtualCurrencyPack : PurchasableVirtualItem
    {
        public int CurrencyAmount;
        public string CurrencyItemId;

        public VirtualCurrencyPack(string name, string description, string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
            CurrencyAmount = currencyAmount;
            CurrencyItemId = currencyItemId;
        }
    }

    public abstract class VirtualGood : PurchasableVirtualItem
    {
        protected VirtualGood(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public class LifetimeVG : VirtualGood
    {
        public LifetimeVG(string name, string description, string itemId, PurchaseType purchaseType)
            : base(name, description, itemId, purchaseType)
        {
        }
    }

    public static class StoreEvents
    {
        public static Action<PurchasableVirtualItem> OnMarketPurchaseStarted;
        public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
        public static Action<PurchasableVirtualItem> OnMarketPurchaseCancelled;
        public static Action<List<MarketItem>> OnMarketItemsRefreshFinished;
        public static Action<int> OnUnexpectedStoreError;
        public static Action OnRestoreTransactionsStarted;
        public static Action<bool> OnRestoreTransactionsFinished;
    }

    /// <summary>
    /// The store answers as a market does: on a later frame, not inside the call.
    /// </summary>
    public static class SoomlaStore
    {
        /// <summary>Test-only: when true a purchase is paid instead of cancelled. Nothing in the game sets it.</summary>
        public static bool payForTests;

        static IStoreAssets assets;
        static readonly List<Action> answers = new List<Action>();
        static bool hooked;

        public static void Initialize(IStoreAssets storeAssets)
        {
            assets = storeAssets;
            Debug.Log("SoomlaStore: initialized (assets version " + storeAssets.GetVersion() + ")");
        }

        public static void RefreshMarketItemsDetails()
        {
            Answer(() =>
            {
                List<MarketItem> marketItems = new List<MarketItem>();
                foreach (PurchasableVirtualItem item in MarketItems())
                {
                    MarketItem marketItem = ((PurchaseWithMarket)item.PurchaseType).MarketItem;
                    // The price text and micros come from the asset's own Price, always in US
                    // dollars, unlike Soomla, which fills these from the store's localized
                    // listing.
                    marketItem.MarketPriceAndCurrency = marketItem.Price.ToString("$0.00", CultureInfo.InvariantCulture);
                    marketItem.MarketPriceMicros = (long)Math.Round(marketItem.Price * 1000000);
                    marketItem.MarketCurrencyCode = "USD";
                    marketItems.Add(marketItem);
                }
                Raise(StoreEvents.OnMarketItemsRefreshFinished, marketItems);
            });
        }

        public static void RestoreTransactions()
        {
            Debug.Log("SoomlaStore: restoring transactions");
            Answer(() =>
            {
                if (StoreEvents.OnRestoreTransactionsStarted != null)
                {
                    StoreEvents.OnRestoreTransactionsStarted();
                }
                // Restoring always reports success and gives back no items in this stub, unlike
                // Soomla, which restores earlier purchases from the market.
                Raise(StoreEvents.OnRestoreTransactionsFinished, true);
            });
        }

        public static void BuyMarketItem(string productId, string payload)
        {
            Debug.Log("SoomlaStore: asked to buy " + productId + " (payload \"" + payload + "\")");
            PurchasableVirtualItem item = null;
            foreach (PurchasableVirtualItem candidate in MarketItems())
            {
                if (((PurchaseWithMarket)candidate.PurchaseType).MarketItem.ProductId == productId)
                {
                    item = candidate;
                }
            }
            if (item == null)
            {
                Debug.LogError("SoomlaStore: no item with product id " + productId);
                return;
            }
            Answer(() =>
            {
                Raise(StoreEvents.OnMarketPurchaseStarted, item);
                if (payForTests)
                {
                    // A paid purchase sets the bought item's own balance to 1, also for a currency
                    // pack; Soomla instead credits CurrencyAmount to the pack's CurrencyItemId.
                    StoreInventory.GiveItemForTests(item.ItemId, 1);
                    if (StoreEvents.OnMarketPurchase != null)
                    {
                        StoreEvents.OnMarketPurchase(item, payload, new Dictionary<string, string>());
                    }
                }
                else
                {
                    Debug.Log("SoomlaStore: purchase of " + productId + " not paid, cancelled");
                    Raise(StoreEvents.OnMarketPurchaseCancelled, item);
                }
            });
        }

        static IEnumerable<PurchasableVirtualItem> MarketItems()
        {
            foreach (VirtualCurrencyPack pack in assets.GetCurrencyPacks())
            {
                yield return pack;
            }
            foreach (VirtualGood good in assets.GetGoods())
            {
                yield return good;
            }
        }

        static void Raise<T>(Action<T> handler, T arg)
        {
            if (handler != null)
            {
                handler(arg);
            }
        }

        static void Answer(Action answer)
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.onUpdate += Deliver;
            }
            answers.Add(answer);
        }

        static void Deliver()
        {
            Action[] due = answers.ToArray();
            answers.Clear();
            foreach (Action answer in due)
            {
                answer();
            }
        }
    }

    public static class StoreInventory
    {
        static readonly Dictionary<string, int> balances = new Dictionary<string, int>();

        public static int GetItemBalance(string itemId)
        {
            int balance;
            // An unknown item id gives 0 in this stub, unlike Soomla, which throws
            // VirtualItemNotFoundException.
            return balances.TryGetValue(itemId, out balance) ? balance : 0;
        }

        /// <summary>Test-only: sets an item's balance, as if it had been bought. Nothing in the game calls it.</summary>
        public static void GiveItemForTests(string itemId, int amount)
        {
            balances[itemId] = amount;
        }
    }
}

namespace Soomla.Profile
{
    public enum Provider
    {
        FACEBOOK,
        TWITTER,
    }

    public class UserProfile
    {
        public Provider Provider;

        public UserProfile(Provider provider)
        {
            Provider = provider;
        }
    }

    public static class ProfileEvents
    {
        /// <summary>Arguments: the signed-in profile, whether it was an automatic login, the payload.</summary>
        public static Action<UserProfile, bool, string> OnLoginFinished;
    }

    public static class SoomlaProfile
    {
        static readonly HashSet<Provider> loggedIn = new HashSet<Provider>();

        public static void Initialize()
        {
            Debug.Log("SoomlaProfile: initialized");
        }

        public static void Login(Provider provider)
        {
            loggedIn.Add(provider);
            Debug.Log("SoomlaProfile: local user signed in to " + provider);
            if (ProfileEvents.OnLoginFinished != null)
            {
                ProfileEvents.OnLoginFinished(new UserProfile(provider), false, string.Empty);
            }
        }

        public static bool IsLoggedIn(Provider provider)
        {
            return loggedIn.Contains(provider);
        }

        public static void UpdateStory(Provider provider, string message, string name, string caption, string description, string link)
        {
            Debug.Log("SoomlaProfile: would post to " + provider + ": \"" + message + "\" [" + name + " / " + caption + " / " + description + "] " + link);
        }
    }
}
