/*
 * Store contract that joins the service lifecycle with Unity Purchasing's IStoreListener and adds
 * purchase setup, buying by product id with completion and error callbacks, restore, and product
 * lookup.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Purchasing;
using SeltaRia.Core;

namespace SeltaRia.Native
{
    public interface IStoreService : IService, IStoreListener
    {
        void InitializePurchasing();
        void BuyProduct(string productId, Action<string> onCompleteHandler, Action<string> onErrorHandler);
        void RestorePurchases();
        List<Product> ProductList { get; }
        Product GetProductById(string productId);
    }
}
