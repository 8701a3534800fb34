/*
 * Fills the pre-match versus screen. On app initialization it sets the map name and a random
 * background for the selected level, shows the local Photon player name and clears the player tank
 * list. It also records a match entry. A coroutine waits until a room exists. It then takes the
 * enemy name from the first other player, or "Bot" when there is none, and calls MakeBet with the
 * "PR" property of that player or of the local player. Last, it rebuilds enemy tank data from
 * custom properties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using SeltaRia.Core;
using TMPro;
using SeltaRia.Attributes;
using UnityEngine;

public class VersusScreen : BaseDialogController
{
    [SerializeField]
    private TextMeshProUGUI _mapName;
    [SerializeField]
    private TextMeshProUGUI _arenaName;
    [SerializeField]
    private TextMeshProUGUI _youName;
    [SerializeField]
    private TextMeshProUGUI _enemyName;
    [SerializeField]
    private TextMeshProUGUI _youClanName;
    [SerializeField]
    private TextMeshProUGUI _enemyClanName;
    [SerializeField]
    private TextMeshProUGUI _descriptionText;
    [SerializeField]
    private Image _bgImage;

    [SerializeField]
    private HangarTanksListItem _tanksListItemPrefab;
    [SerializeField]
    private Transform _playerTankListContainer;
    [SerializeField]
    private Transform _enemyTankListContainer;

    [SerializeField]
    private float _timeToHide = 0.2f;

    private System.Random _random = new System.Random();

    [Inject]
    private IPlayerDataService _playerDataService;

    protected override void onAppInitialized()
    {
        // Level data is set before the base initialization runs.
        SetLevelData(_playerDataService.SelectedIdLevel);

        base.onAppInitialized();
        _youName.text = PhotonNetwork.playerName;
        DrawPlayerTankList();

        StartCoroutine(WaitRoom());

        MetricController.instance.AddEnterMatch();
    }

    private IEnumerator WaitRoom()
    {
        // Polls once per frame with no timeout until the client is in a room.
        while (PhotonNetwork.room == null)
        {
            yield return null;
        }
        if (PhotonNetwork.otherPlayers.Length > 0)
        {
            _enemyName.text = PhotonNetwork.otherPlayers[0].NickName;
            // The custom property must hold an int for the cast to succeed.
            UserDBManager.user.MakeBet(
                (int)PhotonNetwork.otherPlayers[0].CustomProperties["PR"]
                );
        }
        else
        {
            // With no other player, the bet uses the local player's own value.
            _enemyName.text = "Bot";
            UserDBManager.user.MakeBet(
                (int)PhotonNetwork.player.CustomProperties["PR"]
                );
        }
        DrawEnemyTankList();
    }

    private void SetLevelData(int sceneId)
    {
        foreach (bl_GameData.LoadLevelType item in bl_GameData.Instance.LevelSettings)
        {
            // The first matching level wins; with no match the map text stays as it is.
            if (sceneId == (int)item.Scene)
            {
                _mapName.text = item.LevelRealName;
                _arenaName.text = string.Empty;
                break;
            }
        }

        // Next excludes its upper bound, so any sprite index is valid; an empty list makes the
        // indexing throw.
        int spriteIndex = _random.Next(0, bl_GameData.Instance.LoadTutorSprites.Count);
        Sprite sprite = Resources.Load<Sprite>(bl_GameData.Instance.LoadTutorSprites[spriteIndex]);
        if (sprite != null)
        {
            _bgImage.sprite = sprite;
            // A missing sprite leaves the image unchanged; a loaded one is shown with a white
            // tint.
            _bgImage.color = Color.white;
        }
    }

    private void DrawEnemyTankList()
    {
        foreach (Transform child in _enemyTankListContainer)
        {
            // Destroy is deferred to the end of the frame, so the child enumeration is not
            // disturbed.
            Destroy(child.gameObject);
        }

        List<int> tankCardIdList = new List<int>();
        if (PhotonNetwork.otherPlayers.Length == 0)
        {
            int count = (int)PhotonNetwork.player.CustomProperties["TC"];
            for (int i = 0; i < count; i++)
            {
            }
        }
        else
        {
            int count = (int)PhotonNetwork.otherPlayers[0].CustomProperties["TC"];
            for (int i = 0; i < count; i++)
            {
                // Keys are "ITUS" plus an index, e.g. a "TC" of 2 reads ITUS0 and ITUS1.
                tankCardIdList.Add((int)PhotonNetwork.otherPlayers[0].CustomProperties["ITUS" + i]);
            }
        }

        List<WeaponRecord> tankRecords = new List<WeaponRecord>();

        foreach (int tankCardId in tankCardIdList)
        {
            // Each card id is an upgrade record id, mapped to its weapon id and then its weapon
            // record.
            int weaponId = DBManager.weaponUpgradeTable.GetRecordById<WeaponUpgradeRecord>(tankCardId).idWeapon;
            tankRecords.Add(DBManager.weaponTable.GetRecordById<WeaponRecord>(weaponId));
        }
    }

    private void DrawPlayerTankList()
    {
        foreach (Transform child in _playerTankListContainer)
        {
            Destroy(child.gameObject);
        }
    }    

    private IEnumerator WaitForSecondsCo()
    {
        yield return new WaitForSeconds(_timeToHide);
        // The integer Range excludes its maximum, so the side is 0 or 1, sent after _timeToHide
        // seconds.
        dispatch(NotificationType.StartGameWithSide, Random.Range(0, 2));
        StartCoroutine(close(false));
    }
}
