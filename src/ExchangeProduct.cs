/*
 * Editor-creatable asset for an exchange offer: its item, display name, icon, and most-popular and
 * best-value flags.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Settings/" + "Exchange Product")]
public class ExchangeProduct : ScriptableObject
{
    public ItemSetting ItemSetting;

    public string Name;

    public bool MostPopular;

    public bool BestValue;

    public Sprite Icon;
}
