using System;
using System.Collections.Generic;
using SeltaRia.Attributes;
using SeltaRia.Core;
using UnityEngine;
using UnityEngine.Purchasing;

namespace SeltaRia.Native
{
    /// <summary>
    /// In-app purchases through Unity IAP: the products of IAPProductsSettings, bought one at a
    /// time; the outcome comes back through the handlers given to BuyProduct.
    /// </summary>
    public class StoreService : Service, IStoreService
    {
        [Inject] private IAPProductsSettings _iapProductsSettings;

        private IStoreController _storeController;

        // The purchase under way; Unity IAP answers one purchase at a time.
        private Action<string> _onPurchaseComplete;
        private Action<string> _onPurchaseError;

        /// <summary>
        /// Empty until Unity IAP has initialized.
        /// </summary>
        public List<Product> ProductList =>
            _storeController == null ? new List<Product>() : new List<Product>(_storeController.products.all);

        public override void run()
        {
            base.run();
            InitializePurchasing();
        }

        public void InitializePurchasing()
        {
            if (_storeController != null)
                return;

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (var iapProduct in _iapProductsSettings.IAPProductsList)
                builder.AddProduct(iapProduct.ProductId, ProductType.Consumable);
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// A product the store does not know or cannot sell now fails at once.
        /// </summary>
        public void BuyProduct(string productId, Action<string> onCompleteHandler, Action<string> onErrorHandler)
        {
            var product = GetProductById(productId);
            if (product == null || !product.availableToPurchase)
            {
                Debug.LogError("Product not available for purchase: " + productId);
                onErrorHandler?.Invoke(productId);
                return;
            }

            _onPurchaseComplete = onCompleteHandler;
            _onPurchaseError = onErrorHandler;
            _storeController.InitiatePurchase(product);
        }

        /// <summary>
        /// The products are consumables, which stores do not restore.
        /// </summary>
        public void RestorePurchases()
        {
            Debug.Log("RestorePurchases: consumable products have nothing to restore");
        }

        public Product GetProductById(string productId)
        {
            return _storeController?.products.WithID(productId);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.LogError("Purchasing failed to initialize: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            endPurchase(args.purchasedProduct.definition.id, _onPurchaseComplete);
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
            endPurchase(product.definition.id, _onPurchaseError);
        }

        private void endPurchase(string productId, Action<string> handler)
        {
            _onPurchaseComplete = null;
            _onPurchaseError = null;
            handler?.Invoke(productId);
        }
    }
}
