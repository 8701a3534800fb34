// Stand-in for the MFPS shooter kit's mobile fire button: it aims the local player's weapon along the battle camera,
// spread at random within the weapon's current spread angle, fires it every frame while pressed and shows the rounds
// left in the clip (RELOAD while the empty clip reloads).
using SeltaRia.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class bl_FireButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Text AmmoText;
    private bool _pressed;

    public void OnPointerDown(PointerEventData eventData)
    {
        _pressed = true;
        Update();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        _pressed = false;
    }

    private void Update()
    {
        var manager = FindObjectOfType<bl_GameManager>();
        var weapon = manager != null && manager.OurPlayer != null ? manager.OurPlayer.GetComponent<BaseWeaponController>() : null;
        if (weapon == null || !weapon.canControl) return;

        var mainCamera = FindObjectOfType<RTC_MainCamera>();
        var spread = weapon.GetCurrentSpread();
        var aim = (mainCamera != null ? mainCamera.transform.rotation : weapon.transform.rotation) *
                  Quaternion.Euler(Random.Range(-spread, spread), Random.Range(-spread, spread), 0f);
        var dispatcher = (INotificationDispatcher)DIContainer.Resolve(typeof(INotificationDispatcher));
        dispatcher.dispatch(NotificationType.SetTargetSpreadRandomRotation, aim);

        if (_pressed) weapon.Fire();
        var ammo = weapon.GetAmmoCount(weapon.CurrentSlotIndex);
        if (AmmoText != null) AmmoText.text = ammo > 0 || !weapon.IsReloading() ? ammo.ToString() : "RELOAD";
    }
}
