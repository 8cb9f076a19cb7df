/*
 * Wraps Unity IAP in one lazily created instance: the first read of Instance runs the private
 * constructor, which registers every listed product with its per-store names and starts
 * initialization with this object as listener. BuyProduct takes effect only once OnInitialized has
 * stored the controller. A failed purchase is only logged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Torvotor.Purchasing {
    /// <summary>
    /// Created on first use; sets up Unity IAP with the game's products and reports each approved
    /// purchase through PurchaseSuccess.
    /// </summary>
    public class PurchasingManager : IStoreListener {

        private static PurchasingManager instance;
        public static PurchasingManager Instance {
            get {
                if (instance == null) {
                    instance = new PurchasingManager();
                }
                return instance;
            }
        }

        public event Action<Product> PurchaseSuccess;

        /// <summary>
        /// ID is the key used by BuyProduct and by the store callbacks; the per-store names are
        /// passed only to the builder.
        /// </summary>
        private readonly List<Product> products = new List<Product> {
            new Product { ID = "NoAds", ProductNameApple = "com.cards.noads", ProductNameGooglePlay = "com.cards.noads", Type = ProductType.NonConsumable }
        };
        private IStoreController storeController;

        private PurchasingManager() {
            ConfigurationBuilder builder = new ConfigurationBuilder();
            foreach (Product product in products) {
                builder.AddProduct(product.ID, product.Type, new Dictionary<string, string> {
                    { AppleAppStore.Name, product.ProductNameApple },
                    { GooglePlay.Name, product.ProductNameGooglePlay }
                });
            }
            UnityPurchasing.Initialize(this, builder);
        }

        public void BuyProduct(string productId) {
            // Before OnInitialized has run, a purchase request is dropped with no callback.
            if (storeController != null) {
                storeController.InitiatePurchase(productId);
            }
        }

        public void OnInitialized(IStoreController controller) {
            storeController = controller;
        }

        public void OnPurchaseSucceeded(string productId) {
            // With no subscriber, a success goes unreported.
            if (PurchaseSuccess != null) {
                // Find gives null for an ID missing from the list, and that null is passed on to
                // subscribers.
                PurchaseSuccess(products.Find(p => p.ID == productId));
            }
        }

        public void OnPurchaseFailed(string productId, string reason) {
            Debug.Log("Purchase of " + productId + " failed: " + reason);
        }
    }
}
