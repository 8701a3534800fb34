/*
 * Lists the player's weapons as tank items for picking within a countdown. An item is enabled only
 * if its upgrade id matches one of the "ITUS"+i properties for i below "TC"; others are greyed,
 * disabled and marked destroyed. Update shows the seconds left against PhotonNetwork.time and
 * clicks a random enabled item at zero. A click maps the weapon back to an upgrade id, locks every
 * item and sets "WT", then one second later sets "ITUC" and closes the dialog. GameScreen reads
 * "WT" back as its waiting countdown.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class TankChooseScreen : BaseDialogController
{
    [SerializeField]
    private HangarTanksListItem _tanksListItemPrefab;

    [SerializeField]
    private GridLayoutGroup _gridLayoutGroup;

    private List<HangarTanksListItem> _itemsList;

    [Inject]
    private IPlayerDataService _playerDataService;

    [SerializeField]
    private TextMeshProUGUI _timer;

    /// <summary>
    /// Network time when the countdown started. Zero turns off both the timer display and the
    /// automatic pick.
    /// </summary>
    private float _startTimer;

    public float firstWaitingTime = 10f;

    public override void InitWithData(object data)
    {
        base.InitWithData(data);
        // A non-null payload must be a boxed float, or the cast throws.
        if (data != null)
            _startTimer = (float)data;
    }

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        _itemsList = new List<HangarTanksListItem>();
        List<int> weaponList = _playerDataService.WeaponList;
        foreach (int weaponUpgradeId in weaponList)
        {
            bool launched = false;

            // These properties must hold boxed ints.
            for (int i = 0; i < (int)PhotonNetwork.player.CustomProperties["TC"]; i++)
            {
                if ((int)PhotonNetwork.player.CustomProperties["ITUS" + i] == weaponUpgradeId)
                {
                    launched = true;
                    break;
                }
            }

            WeaponUpgradeRecord record = DBManager.weaponUpgradeTable.GetRecordById<WeaponUpgradeRecord>(weaponUpgradeId);
            WeaponRecord weaponRecord = DBManager.weaponTable.GetRecordById<WeaponRecord>(record.idWeapon);
            HangarTanksListItem item = Instantiate(_tanksListItemPrefab, _gridLayoutGroup.transform);
            item.InitData(weaponRecord);
            item.SetOnlyView();
            item.OnItemClick = OnTankItemClick;
            if (!launched)
            {
                item.SetGreyscale();
                item._button.enabled = false;
                item.SetDestroyed(true);
            }
            _itemsList.Add(item);
        }
    }

    private void Update()
    {
        if (_startTimer > 0f)
        {
            // With a start of 100, a wait of 10 and network time 104.3, 5.7 remains and "6" is
            // shown.
            _timer.text = string.Format("{0:0}", _startTimer + firstWaitingTime - PhotonNetwork.time);
            // When time runs out, a random launched item is clicked; items not launched have their
            // button disabled and are left out.
            if (_startTimer + firstWaitingTime - PhotonNetwork.time <= 0 && _itemsList != null && _itemsList.Count > 0)
            {
                List<HangarTanksListItem> launched = _itemsList.FindAll(item => item._button.enabled);
                int index = URandom.core.Range(0, launched.Count);
                // When the click reaches OnTankItemClick, the coroutine runs up to its first yield
                // and sets _startTimer to 0 in the same frame, so the automatic pick does not
                // repeat.
                launched[index].GetComponent<HangarTanksListItem>().OnButtonClick();
            }
        }
        _timer.alpha = _startTimer > 0f ? 1f : 0f;
    }

    private void OnTankItemClick(WeaponRecord weaponRecord)
    {
        // The first upgrade in the list whose weapon matches is taken; 0 means none matched, and
        // the click does nothing.
        int weaponUpgradeId = 0;

        List<int> weaponList = _playerDataService.WeaponList;
        foreach (int weaponUpgradeIdToCheck in weaponList)
        {
            WeaponUpgradeRecord record = DBManager.weaponUpgradeTable.GetRecordById<WeaponUpgradeRecord>(weaponUpgradeIdToCheck);
            if (record.idWeapon == weaponRecord.id)
            {
                weaponUpgradeId = record.id;
                break;
            }
        }
        if (weaponUpgradeId == 0)
        {
            return;
        }

        foreach (HangarTanksListItem item in _itemsList)
        {
            // Every button is disabled so no second pick can happen, and the other items fade to
            // 0.1 over 0.5 s.
            item.gameObject.GetComponent<Button>().enabled = false;
            if (item.WeaponRecord.id != weaponRecord.id)
            {
                item.gameObject.GetComponent<CanvasGroup>().DOFade(0.1f, 0.5f);
            }
        }

        StartCoroutine(SelectTankWithDelay(weaponUpgradeId));
    }

    private IEnumerator SelectTankWithDelay(int idTankUpgrade)
    {
        // The time left minus the one-second delay below, floored at 0. For example, 6.5 s left
        // stores "WT" = 5.5.
        float time = Mathf.Max((float)(_startTimer + firstWaitingTime - PhotonNetwork.time) - 1f, 0f);
        ExitGames.Client.Photon.Hashtable customPlayerProperties = new ExitGames.Client.Photon.Hashtable();
        customPlayerProperties.Add("WT", time);
        PhotonNetwork.player.SetCustomProperties(customPlayerProperties, null, true);

        _startTimer = 0f;

        yield return new WaitForSeconds(1f);

        customPlayerProperties = new ExitGames.Client.Photon.Hashtable();
        customPlayerProperties.Add("ITUC", idTankUpgrade);
        PhotonNetwork.player.SetCustomProperties(customPlayerProperties, null, true);

        dispatch(NotificationType.CloseDialog, Notifications.CloseDialogNotificationParams.Get(ViewName.TankChooseScreen, true));
    }
}
