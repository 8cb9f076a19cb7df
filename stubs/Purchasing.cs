// Stand-in for Unity IAP (UnityEngine.Purchasing): a store without payments that answers every purchase as not paid, unless a test approves one.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public interface IStoreController
    {
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller);
        void OnPurchaseSucceeded(string productId);
        void OnPurchaseFailed(string productId, string reason);
    }

    public static class AppleAppStore { public const string Name = "AppleAppStore"; }
    public static class GooglePlay { public const string Name = "GooglePlay"; }

    /// <summary>The store's products: each ID with its type and its product name in each store.</summary>
    public class ConfigurationBuilder
    {
        internal readonly Dictionary<string, Dictionary<string, string>> storeNames = new Dictionary<string, Dictionary<string, string>>();

        public ConfigurationBuilder AddProduct(string id, ProductType type, Dictionary<string, string> namesByStore)
        {
            storeNames[id] = namesByStore;
            return this;
        }
    }

    public static class UnityPurchasing
    {
        static bool approveNext;

        /// <summary>Only for a test's own call: the next purchase is answered as paid.</summary>
        public static void ApproveNextPurchase() { approveNext = true; }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) { listener.OnInitialized(new Store(listener, builder)); }

        class Store : IStoreController
        {
            readonly IStoreListener listener;
            readonly ConfigurationBuilder builder;

            public Store(IStoreListener listener, ConfigurationBuilder builder)
            {
                this.listener = listener;
                this.builder = builder;
            }

            public void InitiatePurchase(string productId)
            {
                bool paid = approveNext && builder.storeNames.ContainsKey(productId);
                approveNext = false;
                if (paid)
                {
                    listener.OnPurchaseSucceeded(productId);
                }
                else
                {
                    listener.OnPurchaseFailed(productId, builder.storeNames.ContainsKey(productId)
                        ? "not paid in " + GooglePlay.Name + " for " + builder.storeNames[productId][GooglePlay.Name] : "unknown product");
                }
            }
        }
    }
}
