/*
 * Shows the weapon in slot slotIndex and marks whether it is the current gun. Start reads the
 * slot's "ITUS" upgrade id, hides the button if that id is 0, and loads its icon. Update waits
 * until the local player's gun manager is found, then shows exactly one of the selected and
 * unselected groups.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeaponSwitchButton : MonoBehaviour
{
    public int slotIndex;
    public Image image;

    private bl_GunManager GunManager;
    private bl_GameManager _manager;
    private int _idWeaponUpgrade;

    public CanvasGroup selected;
    public CanvasGroup unselected;

    private void Start()
    {
        _idWeaponUpgrade = (int)PhotonNetwork.player.CustomProperties["ITUS" + slotIndex];
        if (_idWeaponUpgrade == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        WeaponUpgradeRecord record = DBManager.weaponUpgradeTable.GetRecordById<WeaponUpgradeRecord>(_idWeaponUpgrade);
        // The icon path repeats weaponPrefab as both folder and file name, as in "Weapons/X/X".
        image.sprite = Resources.Load<Sprite>("Weapons/" + record.weaponPrefab + "/" + record.weaponPrefab);
        // Both groups stay hidden until a current gun is known.
        selected.alpha = 0f;
        unselected.alpha = 0f;
        _manager = FindObjectOfType<bl_GameManager>();
    }

    private void Update()
    {
        if (GunManager == null || GunManager.CurrentGun == null)
        {
            if (GunManager == null && _manager != null && _manager.OurPlayer != null)
            {
                GunManager = _manager.OurPlayer.GetComponentInChildren<bl_GunManager>();
            }
            return;
        }
        selected.alpha = GunManager.CurrentGun.WeaponUpgradeRecord.id == _idWeaponUpgrade ? 1f : 0f;
        unselected.alpha = GunManager.CurrentGun.WeaponUpgradeRecord.id != _idWeaponUpgrade ? 1f : 0f;
    }
}
