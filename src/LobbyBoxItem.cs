using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;

/// <summary>
/// One of BattleScreen's four chest slots: shows the chest and its state (waiting to be unlocked,
/// the time left, or ready). Tapping a waiting chest opens CasePreviewScreen for the slot; tapping a
/// ready one opens it.
/// </summary>
public class LobbyBoxItem : DIBehaviour
{
    [Inject] private IPlayerDataService _playerDataService;

    [SerializeField] private int _slot;
    [SerializeField] private GameObject _chestContainer;
    [SerializeField] private TextMeshProUGUI _nameText;
    [SerializeField] private TextMeshProUGUI _stateText;

    public Image _caseImage;

    private ChestRecord _chestRecord;

    /// <summary>
    /// 0 empties the slot.
    /// </summary>
    public void SetChest(int idChest)
    {
        _chestRecord = DBManager.chestTable.GetRecordById<ChestRecord>(idChest);
        _chestContainer.SetActive(_chestRecord != null);
        if (_chestRecord == null)
            return;

        _caseImage.sprite = Resources.Load<Sprite>("Chests/" + _chestRecord.prefabName);
        _nameText.text = _chestRecord.name;
        UpdateState();
    }

    private void Update()
    {
        if (_chestRecord != null)
            UpdateState();
    }

    private void UpdateState()
    {
        int secondsLeft = Mathf.CeilToInt(UserDBManager.user.GetChestTimerInSlot(_slot));
        if (UserDBManager.user.IsChestReadyInSlot(_slot))
            _stateText.text = "OPEN";
        else if (secondsLeft > 0)
            _stateText.text = string.Format("{0}:{1:00}", secondsLeft / 60, secondsLeft % 60);
        else
            _stateText.text = "TAP TO UNLOCK";
    }

    public void OnClick()
    {
        if (_chestRecord == null)
            return;

        if (!UserDBManager.user.IsChestReadyInSlot(_slot))
        {
            var showParams = Notifications.ShowDialogNotificationParams.Get(ViewName.CasePreviewScreen);
            showParams.Data = _slot;
            dispatch(NotificationType.ShowDialog, showParams);
            return;
        }

        // As CasePreviewScreen does for a bought chest: the rewards are granted, then shown.
        var chestRecord = _chestRecord;
        var items = UserDBManager.user.GetItemsFromChestInSlot(_slot);
        _playerDataService.BoxOpenRewardList = items;
        _playerDataService.BoxOpenNewTanksList.Clear();
        foreach (var itemData in items)
        {
            if (itemData.idItem > 0)
                _playerDataService.AddItemToInventory(itemData.idItem, itemData.count);
            else
                _playerDataService.AddResource(itemData.moneyType, itemData.count);
        }
        SetChest(0);
        dispatch(NotificationType.OpenContainerFromLobby, chestRecord);
    }
}
