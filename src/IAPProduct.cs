/*
 * Editor-creatable asset for one in-app purchase: its store product id, the name, money type and
 * count used to create its item, and display data.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/" + "IAP Product")]
public class IAPProduct : ScriptableObject
{
    public string ProductId;

    #region Item create

    public string Name;

    public MoneyType MoneyType;

    public int Count;

    #endregion

    public bool MostPopular;

    public bool BestValue;

    public Sprite Icon;
}
