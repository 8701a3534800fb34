/*
 * Shows details for one skill-tree skill and lets the player buy its next rank. The current rank
 * is the number of the skill's item the player owns. At rank zero the dialog shows rank 1 and
 * max-rank values; otherwise it shows the current value, a progress bar and, below max rank, the
 * next rank's value. A player-level requirement can block buying. When nothing blocks it, the
 * skill-point and coin costs are computed, and OnUpgradeButtonClick then spends them through
 * BuyItem. On success it notifies listeners and closes.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia;
using SeltaRia.Attributes;
using SeltaRia.Core;

public class SkillInfoUpgradeScreen : BaseDialogController
{
    [Inject] private IPlayerDataService _playerDataService;
    [Inject] private IDBDataService _dbDataService;
        
    [SerializeField] private GameObject _unlockHolder;
    [SerializeField] private GameObject _rankProgressHolder;

    [SerializeField] private TextMeshProUGUI _nameText;

    [SerializeField] private TextMeshProUGUI _priceSkillPointsText;
    [SerializeField] private TextMeshProUGUI _priceCoinsText;
    [SerializeField] private GameObject _upgradeButton;

    [SerializeField] private TextMeshProUGUI _unlockDescText;

    [SerializeField] private TextMeshProUGUI _unlockRank1Text;
    [SerializeField] private TextMeshProUGUI _unlockRank1AmountText;

    [SerializeField] private TextMeshProUGUI _unlockRankMaxText;
    [SerializeField] private TextMeshProUGUI _unlockRankMaxAmountText;

    [SerializeField] private TextMeshProUGUI _progressProgressText;
    [SerializeField] private TextMeshProUGUI _progressDescText;
    
    [SerializeField] private GameObject _requirementHolder;
    [SerializeField] private Transform _requirementList;
    [SerializeField] private RequirementListItem _requirementItem;

    [SerializeField] private GameObject _progressRankNextHolder;
    [SerializeField] private TextMeshProUGUI _progressRankNextText;
    [SerializeField] private TextMeshProUGUI _progressRankNextAmountText;
    [SerializeField] private Image _progressProgressBar;
    
    [SerializeField] private Transform _iconPosition;
    
    
    private SkillTreeRecord _skillTreeRecord;
    private ItemRecord _skillItemRecord;
    private SkillItem _skillItem;
    private int _skillPointCost;
    private int _moneyCost;
    
    public override void InitWithData(object data)
    {
        base.InitWithData(data);
        // The payload is an object[]: element 0 is the SkillItem, and elements 1 and 2 are
        // GameObjects that are both instantiated under the icon position.
        object[] dataArray = (object[]) data;
        _skillItem = (SkillItem) dataArray[0];
        _skillTreeRecord = _skillItem.SkillTreeRecord;
        _skillItemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(_skillTreeRecord.idItem);

        _nameText.text = _skillItemRecord.name;
        
        Instantiate((GameObject) dataArray[1], _iconPosition);
        Instantiate((GameObject) dataArray[2], _iconPosition);
        
        Init();
    }

    private void Init()
    {
        int maxRank = _skillTreeRecord.maxSkillLevel;
        // The owned count of the skill's item is its current rank.
        int userItemCount = UserDBManager.userInventory.GetItemCount(_skillTreeRecord.idItem); 
        _unlockHolder.SetActive(false);
        _rankProgressHolder.SetActive(false);
        // - Unlock - // 
        SkillRecord skillRecord = DBManager.skillTable.GetRecordsBySkillTree(_skillTreeRecord.id)[0];
        if (userItemCount == 0)
        {
            _unlockHolder.SetActive(true);
            _unlockDescText.text = $"{_skillItemRecord.description}:";
            _unlockRank1Text.text = $"RANK 1 / {maxRank}";
            // GetStringValue takes a rank, so rank 1 and maxRank give the first and last values.
            _unlockRank1AmountText.text = $"{skillRecord.GetStringValue(1)}";
            _unlockRankMaxText.text = $"MAX RANK {maxRank} / {maxRank}";
            _unlockRankMaxAmountText.text = $"{skillRecord.GetStringValue(maxRank)}";

        }
        //- Progress - //
        else
        {
            _rankProgressHolder.SetActive(true);
            _progressDescText.text= $"{_skillItemRecord.description} <color=#F37D00>{skillRecord.GetStringValue(userItemCount)}</color>";
            _progressProgressText.text = $"{userItemCount} / {maxRank}";
            // The cast avoids integer division; for example 3 of 5 ranks fills 0.6 of the bar.
            _progressProgressBar.fillAmount = (float)userItemCount / maxRank;
            // At max rank there is no next value, so that row is hidden.
            if (userItemCount + 1 > maxRank)
            {
                _progressRankNextHolder.gameObject.SetActive(false);
            }
            else
            {
                _progressRankNextHolder.gameObject.SetActive(true);
                _progressRankNextText.text = $"NEXT RANK";
                _progressRankNextAmountText.text = $"{skillRecord.GetStringValue(userItemCount + 1)}";
            }
            
        }
        
        
     
        // - Requirement - //
        _requirementHolder.SetActive(false);
        // Player level is the only requirement checked here, and each unmet requirement adds one
        // list entry.
        bool isRestricted = false;
        if (_skillTreeRecord.playerLevel > _playerDataService.PlayerLevel)
        {
            isRestricted = true;
            CreateRequirementItem($"Player Level {_skillTreeRecord.playerLevel}");
        }
        
        // - Price - //
        _upgradeButton.SetActive(false);
        if (!isRestricted)
        {
            // A skill the tree locks by points spent or by the previous block cannot be bought either.
            if(userItemCount < maxRank && !_skillItem.IsLocked)
            {
                _upgradeButton.SetActive(true);
                // Costs are looked up by current rank, which prices the step to the next rank.
                // They stay at their earlier values when the button is hidden.
                _skillPointCost = _skillTreeRecord.GetSkillPointCost(userItemCount);
                _moneyCost = _skillTreeRecord.GetMoneyCost(userItemCount);
                _priceSkillPointsText.text = $"{_skillPointCost}";
                _priceCoinsText.text = $"{_moneyCost}";
            }
        }
        else
        {
            _requirementHolder.SetActive(true);
        }
    }

    private void CreateRequirementItem(string message)
    {
        // The template is kept inactive and each clone is activated, so only the clones show in
        // the list.
        _requirementItem.gameObject.SetActive(false);
        var item = Instantiate(_requirementItem, _requirementList);
        item.gameObject.SetActive(true);
        item.SetMessageText(message);
    }
    
    public void OnCloseButtonClick()
    {
        StartCoroutine(close());
    }

    public void OnUpgradeButtonClick()
    {
        // Both coins and skill points must be enough; either check failing returns silently.
        if(!_playerDataService.IsEnoughCoins(_moneyCost)){
            return;
        }
        if(!_playerDataService.IsEnoughSkillPoints(_skillPointCost)){
            return;
        }

        bool result = false;
        if (_skillItemRecord != null)
        {
            // The coin and skill-point costs from Init are passed with money type Coins and a
            // count of 1.
            result = UserDBManager.user.BuyItem(_skillTreeRecord.idItem,_moneyCost, _skillPointCost, MoneyType.Coins, 1);
        }

        // On success, skills are refreshed and the effect is requested before closing; a failed
        // purchase leaves the dialog open.
        if (result)
        {
            dispatch(NotificationType.UpdateSkills);
            dispatch(NotificationType.ShowUpdateSkillFx, _skillItem);
            StartCoroutine(close());
        }
    }
}
