/*
 * Editor-creatable list of purchase and exchange products; GetIAPProductById returns the first
 * product with the given id and throws when none matches.
 */
using System.Linq;
using UnityEngine;
using SeltaRia.Core;

[CreateAssetMenu(menuName = "Settings/" + "IAP Products Settings")]
public class IAPProductsSettings : ScriptableObject, ISettings
{
    public IAPProduct[] IAPProductsList;
    public ExchangeProduct[] ExchangeProductsList;

    public IAPProduct GetIAPProductById(string productId)
    {
        return IAPProductsList.First(p => p.ProductId == productId);
    }
}
