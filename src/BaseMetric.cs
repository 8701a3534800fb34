/*
 * Base for analytics reporters. Every hook is an empty virtual method, so a subclass overrides
 * only the events its service tracks and the rest do nothing. Subclasses such as AmplitudeMetric
 * need Init called before the other hooks.
 */
using UnityEngine;

public class BaseMetric : MonoBehaviour
{
    public virtual void Init()
    {
    }

    public virtual void BuyChestInShop(string chestName)
    {
    }

    public virtual void Revenue(string productId, int count, float cost)
    {
    }

    public virtual void GetNewWeapon(string weaponName)
    {
    }

    public virtual void UpgradeWeapon(string weaponName, int levelUpgrade)
    {
    }

    public virtual void SetUserFirstLoginDate()
    {
    }

    public virtual void SetUserLastLoginDate()
    {
    }

    public virtual void SetUserLevel(int level)
    {
    }

    public virtual void SetUserExp(int exp)
    {
    }

    public virtual void SetUserRaiting(int raiting)
    {
    }

    public virtual void SetUserRank(int rank)
    {
    }

    public virtual void AddMatch(int count)
    {
    }

    public virtual void AddEnterMatch(int count)
    {
    }

    public virtual void AddVictory(string arena, int count)
    {
    }

    public virtual void SetCoins(int count)
    {
    }

    public virtual void SetGems(int count)
    {
    }

    public virtual void SpentCoins(int count)
    {
    }

    public virtual void SpentGems(int count)
    {
    }
}
