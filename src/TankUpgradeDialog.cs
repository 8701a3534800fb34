/*
 * Shows the outcome of a weapon upgrade. InitWithData takes a WeaponRecord and closes the top
 * panel, then loads that weapon's current and previous upgrade records through the DB service.
 * From these it fills the reward, level, title and icon fields and builds eight stat entries. Each
 * entry holds the previous value as its current value, the gain from previous to current as next,
 * and the active skills' share as bySkill. The name and current value of each entry go in order to
 * the _tankParams items. A card counter falls from the upgrade's card cost to zero through
 * StartCardsCountDown and is redrawn every frame. Closing reopens the hangar, and destruction
 * reopens the top panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SeltaRia.Attributes;
using SeltaRia.Core;
using TMPro;
using DG.Tweening;
using System;
using Notifications;
using UI;

public class TankUpgradeDialog : BaseDialogController
{
    [SerializeField]
    private Image _tankIcon;
    private int _currentTankUpgradeId;
    private WeaponUpgradeRecord _currentWeaponUpgradeRecord;
    [SerializeField]
    private HangarTankParamItem[] _tankParams;

    [SerializeField]
    private TextMeshProUGUI _xpText;
    [SerializeField]
    private TextMeshProUGUI _skillText;
    [SerializeField]
    private TextMeshProUGUI _oldLevelText;
    [SerializeField]
    private TextMeshProUGUI _newLevelText;
    [SerializeField]
    private TextMeshProUGUI _cardsCounter;

    [Inject]
    private IPlayerDataService _playerDataService;
    [Inject]
    private IDBDataService _dbDataService;

    private int _prevTankUpgradeId;
    private WeaponUpgradeRecord _prevWeaponUpgradeRecord;
    private WeaponRecord _weaponRecord;
    /// <summary>
    /// Card cost of the current upgrade, shown as the counter's denominator.
    /// </summary>
    private int _maxCardsCount;
    /// <summary>
    /// Animated by StartCardsCountDown and read each frame by Update.
    /// </summary>
    private int _cardsCount;

    [SerializeField]
    private TextMeshProUGUI _titleTankNameText;

    protected override void onAppInitialized()
    {
        base.onAppInitialized();
        Debug.Log("init");
    }

    public override void InitWithData(object data)
    {
        base.InitWithData(data);
        // The top panel stays closed while this dialog is open; OnDestroy shows it again.
        dispatch(NotificationType.CloseDialog, CloseDialogNotificationParams.Get(ViewName.TopPanel));

        // data must be a WeaponRecord or the cast throws.
        _weaponRecord = (WeaponRecord)data;

        _currentWeaponUpgradeRecord = _dbDataService.GetCurrentWeaponUpgradeByWeaponId(_weaponRecord.id);
        _currentTankUpgradeId = _currentWeaponUpgradeRecord.id;

        // The card item's rarity and the upgrade level together select the reward row.
        ItemRecord cardItemRecord = DBManager.itemTable.GetRecordById<ItemRecord>(_currentWeaponUpgradeRecord.idItem);
        WeaponUpgradeRewardRecord lastWeaponUpgradeRewardRecord = DBManager.weaponUpgradeRewardTable.GetRecordByType(cardItemRecord.ItemRarity, _currentWeaponUpgradeRecord.upgradeLevel);
        // XP and skill points granted for the upgrade that just happened.
        _xpText.text = lastWeaponUpgradeRewardRecord.addExp.ToString();
        _skillText.text = lastWeaponUpgradeRewardRecord.addSkillPoints.ToString();

        _prevWeaponUpgradeRecord = _dbDataService.GetPrevWeaponUpgradeByWeaponId(_weaponRecord.id);
        if (_prevWeaponUpgradeRecord != null)
        {
            _prevTankUpgradeId = _prevWeaponUpgradeRecord.id;
        }
        else
        {
            // With no lower level the dialog shows the current level's values and no gains.
            _prevWeaponUpgradeRecord = _currentWeaponUpgradeRecord;
        }

        _titleTankNameText.text = _weaponRecord.weaponName.ToUpper() + " UPGRADED!";

        // Stored levels are shown plus one, e.g. upgradeLevel 2 displays "Level 3".
        _newLevelText.text = $"Level {_currentWeaponUpgradeRecord.upgradeLevel + 1}";
        _oldLevelText.text = $"Level {_prevWeaponUpgradeRecord.upgradeLevel + 1}";

        // Sprite path repeats the prefab name as folder and file, e.g. Weapons/X/X.
        _tankIcon.sprite = Resources.Load<Sprite>($"Weapons/{_currentWeaponUpgradeRecord.weaponPrefab}/{_currentWeaponUpgradeRecord.weaponPrefab}");

        // Active trees first, then the skills inside them; every stat below queries CalcValue with
        // these skills.
        SkillTreeParam[] treeParams = UserDBManager.userInventory.GetActiveSkillTrees();
        SkillParam[] skillParams = UserDBManager.userInventory.GetActiveSkills(treeParams);

        // Keys are unique literals, since Add throws on a duplicate; _tankParams needs at least
        // eight items for the final loop.
        Dictionary<string, InfoUpgradeParams> upgradeParams = new Dictionary<string, InfoUpgradeParams>();
        InfoUpgradeParams iup;

        iup = new InfoUpgradeParams();
        // Damage per shot is damage times bulletsPerShot, e.g. 10 x 3 = 30.
        iup.current = (_prevWeaponUpgradeRecord.damage * _prevWeaponUpgradeRecord.bulletsPerShot).ToString();
        // Next is the gain only when it rises, e.g. 30 to 36 gives "6"; otherwise it is empty.
        iup.next = ((_prevWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord.damage * _currentWeaponUpgradeRecord.bulletsPerShot > _prevWeaponUpgradeRecord.damage * _prevWeaponUpgradeRecord.bulletsPerShot)) ? (_currentWeaponUpgradeRecord.damage * _currentWeaponUpgradeRecord.bulletsPerShot - _prevWeaponUpgradeRecord.damage * _prevWeaponUpgradeRecord.bulletsPerShot).ToString() : string.Empty;
        iup.nextPositive = ((_prevWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord != null) && ((_currentWeaponUpgradeRecord.damage * _currentWeaponUpgradeRecord.bulletsPerShot - _prevWeaponUpgradeRecord.damage * _prevWeaponUpgradeRecord.bulletsPerShot) > 0));
        float sk_value_add;
        float sk_value_mul;
        // CalcValue returns an additive and a multiplicative modifier for one skill type; 0 and 1
        // mean no effect.
        SkillParam.CalcValue(skillParams, (int)SkillType.IncDamage, out sk_value_add, out sk_value_mul);
        float skillBaseValue;
        if (_currentWeaponUpgradeRecord != null)
        {
            // A multiplier below 1 with no addend is treated as no skill effect.
            if ((Mathf.Abs(sk_value_add) > 0) || (Mathf.Abs(sk_value_mul) > 1))
            {
                // The skill share is added plus the multiplier's extra part, per shot; e.g. add 0,
                // mul 1.2, damage 10, 3 bullets gives (0 + 10 x 0.2) x 3 = 6.
                skillBaseValue = (sk_value_add + _currentWeaponUpgradeRecord.damage * (sk_value_mul - 1)) * _currentWeaponUpgradeRecord.bulletsPerShot;
            }
            else
            {
                skillBaseValue = 0;
            }
        }
        else
        {
            skillBaseValue = 0;
        }

        // Only a positive skill share is shown.
        if (skillBaseValue > 0)
        {
            iup.bySkill = skillBaseValue.ToString();
        }
        else
        {
            iup.bySkill = string.Empty;
        }
        upgradeParams.Add("Damage", iup);

        iup = new InfoUpgradeParams();
        // Rate of fire is shots per second, e.g. timeBetweenShots 0.5 shows "2.0"; float division
        // by zero yields infinity.
        iup.current = string.Format("{0:0.0}", 1 / _prevWeaponUpgradeRecord.timeBetweenShots);
        // A shorter delay is a gain, e.g. 0.5 to 0.4 gives 2.5 - 2.0 = "0.5".
        iup.next = ((_prevWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord.timeBetweenShots < _prevWeaponUpgradeRecord.timeBetweenShots)) ? string.Format("{0:0.0}", 1 / _currentWeaponUpgradeRecord.timeBetweenShots - 1 / _prevWeaponUpgradeRecord.timeBetweenShots) : string.Empty;
        iup.nextPositive = ((_prevWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord != null) && ((1 / _currentWeaponUpgradeRecord.timeBetweenShots - 1 / _prevWeaponUpgradeRecord.timeBetweenShots) > 0));
        SkillParam.CalcValue(skillParams, (int)SkillType.DecDelayBetweenShots, out sk_value_add, out sk_value_mul);
        if (_currentWeaponUpgradeRecord != null)
        {
            if ((Mathf.Abs(sk_value_add) > 0) || (Mathf.Abs(sk_value_mul) > 1))
            {
                // The multiplier applies to shots per second, then the addend is added.
                skillBaseValue = 1 / _currentWeaponUpgradeRecord.timeBetweenShots * (sk_value_mul - 1) + sk_value_add;
            }
            else
            {
                skillBaseValue = 0;
            }
        }
        else
        {
            skillBaseValue = 0;
        }

        if (skillBaseValue > 0)
        {
            iup.bySkill = string.Format("{0:0.0}", skillBaseValue);
        }
        else
        {
            iup.bySkill = string.Empty;
        }
        upgradeParams.Add("Rate of Fire", iup);

        iup = new InfoUpgradeParams();
        iup.current = string.Format("{0:0.0}", _prevWeaponUpgradeRecord.headShotMul);
        iup.next = ((_prevWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord.headShotMul > _prevWeaponUpgradeRecord.headShotMul)) ? string.Format("{0:0.0}", _currentWeaponUpgradeRecord.headShotMul - _prevWeaponUpgradeRecord.headShotMul) : string.Empty;
        iup.nextPositive = ((_currentWeaponUpgradeRecord != null) && ((_currentWeaponUpgradeRecord.headShotMul - _prevWeaponUpgradeRecord.headShotMul) > 0));
        SkillParam.CalcValue(skillParams, (int)SkillType.IncHeadShotDamage, out sk_value_add, out sk_value_mul);
        // Unlike damage and rate of fire, this branch reads _currentWeaponUpgradeRecord with no
        // null check.
        if ((Mathf.Abs(sk_value_add) > 0) || (Mathf.Abs(sk_value_mul) > 1))
        {
            skillBaseValue = sk_value_add + _currentWeaponUpgradeRecord.headShotMul * (sk_value_mul - 1);
        }
        else
        {
            skillBaseValue = 0;
        }

        if (skillBaseValue > 0)
        {
            iup.bySkill = string.Format("{0:0.0}", skillBaseValue);
        }
        else
        {
            iup.bySkill = string.Empty;
        }
        upgradeParams.Add("HeadShotMod", iup);

        iup = new InfoUpgradeParams();
        // Range is shown with no decimals.
        iup.current = string.Format("{0:0}", _prevWeaponUpgradeRecord.range);
        iup.next = ((_currentWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord.range > _prevWeaponUpgradeRecord.range)) ? string.Format("{0:0}", _currentWeaponUpgradeRecord.range - _prevWeaponUpgradeRecord.range) : string.Empty;
        iup.nextPositive = ((_currentWeaponUpgradeRecord != null) && ((_currentWeaponUpgradeRecord.range - _prevWeaponUpgradeRecord.range) > 0));
        SkillParam.CalcValue(skillParams, (int)SkillType.IncShotRange, out sk_value_add, out sk_value_mul);
        if ((Mathf.Abs(sk_value_add) > 0) || (Mathf.Abs(sk_value_mul) > 1))
        {
            skillBaseValue = sk_value_add + _currentWeaponUpgradeRecord.range * (sk_value_mul - 1);
        }
        else
        {
            skillBaseValue = 0;
        }

        if (skillBaseValue > 0)
        {
            iup.bySkill = string.Format("{0:0}", skillBaseValue);
        }
        else
        {
            iup.bySkill = string.Empty;
        }
        upgradeParams.Add("Range", iup);

        iup = new InfoUpgradeParams();
        iup.current = string.Format("{0:0.0}", _prevWeaponUpgradeRecord.reloadTime);
        // Next is current minus previous when reload gets shorter, e.g. 2.0 to 1.5 shows "-0.5".
        iup.next = ((_prevWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord.reloadTime < _prevWeaponUpgradeRecord.reloadTime)) ? string.Format("{0:0.0}", _currentWeaponUpgradeRecord.reloadTime - _prevWeaponUpgradeRecord.reloadTime) : string.Empty;
        iup.nextPositive = ((_prevWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord != null) && ((_currentWeaponUpgradeRecord.reloadTime - _prevWeaponUpgradeRecord.reloadTime) > 0));
        SkillParam.CalcValue(skillParams, (int)SkillType.DecReloadTime, out sk_value_add, out sk_value_mul);
        if ((Mathf.Abs(sk_value_add) > 0) || (Mathf.Abs(sk_value_mul) > 1))
        {
            skillBaseValue = sk_value_add + _currentWeaponUpgradeRecord.reloadTime * (sk_value_mul - 1);
        }
        else
        {
            skillBaseValue = 0;
        }

        if (skillBaseValue > 0)
        {
            iup.bySkill = string.Format("{0:0.0}", skillBaseValue);
        }
        else
        {
            iup.bySkill = string.Empty;
        }
        upgradeParams.Add("Reload Time", iup);

        iup = new InfoUpgradeParams();
        iup.current = string.Format("{0:0}", _prevWeaponUpgradeRecord.maxCapacity);
        iup.next = ((_prevWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord.maxCapacity > _prevWeaponUpgradeRecord.maxCapacity)) ? string.Format("{0:0}", _currentWeaponUpgradeRecord.maxCapacity - _prevWeaponUpgradeRecord.maxCapacity) : string.Empty;
        iup.nextPositive = ((_prevWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord != null) && ((_currentWeaponUpgradeRecord.maxCapacity - _prevWeaponUpgradeRecord.maxCapacity) > 0));
        // Capacity has no skill lookup, so bySkill is always empty here.
        skillBaseValue = 0;
        if (skillBaseValue > 0)
        {
            iup.bySkill = string.Format("{0:0}", skillBaseValue);
        }
        else
        {
            iup.bySkill = string.Empty;
        }
        upgradeParams.Add("Capacity", iup);

        iup = new InfoUpgradeParams();
        iup.current = string.Format("{0:0.0}", _prevWeaponUpgradeRecord.delayBeforeFire);
        // Aim time follows the reload pattern: next appears only when the delay shrinks.
        iup.next = ((_prevWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord.delayBeforeFire < _prevWeaponUpgradeRecord.delayBeforeFire)) ? string.Format("{0:0.0}", _currentWeaponUpgradeRecord.delayBeforeFire - _prevWeaponUpgradeRecord.delayBeforeFire) : string.Empty;
        iup.nextPositive = ((_prevWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord != null) && ((_currentWeaponUpgradeRecord.delayBeforeFire - _prevWeaponUpgradeRecord.delayBeforeFire) > 0));
        SkillParam.CalcValue(skillParams, (int)SkillType.DecDelayBeforeFire, out sk_value_add, out sk_value_mul);
        if ((Mathf.Abs(sk_value_add) > 0) || (Mathf.Abs(sk_value_mul) > 1))
        {
            skillBaseValue = sk_value_add + _currentWeaponUpgradeRecord.delayBeforeFire * (sk_value_mul - 1);
        }
        else
        {
            skillBaseValue = 0;
        }

        if (skillBaseValue > 0)
        {
            iup.bySkill = string.Format("{0:0.0}", skillBaseValue);
        }
        else
        {
            iup.bySkill = string.Empty;
        }
        upgradeParams.Add("Aim Time", iup);

        iup = new InfoUpgradeParams();
        iup.current = string.Format("{0:0.0}", _prevWeaponUpgradeRecord.spreadAngleMin);
        // Spread also counts as improved only when it shrinks.
        iup.next = ((_prevWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord.spreadAngleMin < _prevWeaponUpgradeRecord.spreadAngleMin)) ? string.Format("{0:0.0}", _currentWeaponUpgradeRecord.spreadAngleMin - _prevWeaponUpgradeRecord.spreadAngleMin) : string.Empty;
        iup.nextPositive = ((_prevWeaponUpgradeRecord != null) && (_currentWeaponUpgradeRecord != null) && ((_currentWeaponUpgradeRecord.spreadAngleMin - _prevWeaponUpgradeRecord.spreadAngleMin) > 0));
        SkillParam.CalcValue(skillParams, (int)SkillType.DecSpread, out sk_value_add, out sk_value_mul);
        if ((Mathf.Abs(sk_value_add) > 0) || (Mathf.Abs(sk_value_mul) > 1))
        {
            skillBaseValue = sk_value_add + _currentWeaponUpgradeRecord.spreadAngleMin * (sk_value_mul - 1);
        }
        else
        {
            skillBaseValue = 0;
        }

        if (skillBaseValue > 0)
        {
            iup.bySkill = string.Format("{0:0.0}", skillBaseValue);
        }
        else
        {
            iup.bySkill = string.Empty;
        }
        upgradeParams.Add("Start Spread", iup);

        // The third argument is always empty, so each item gets only the stat name, its current
        // value and its index.
        int iupi = 0;
        foreach (KeyValuePair<string, InfoUpgradeParams> up in upgradeParams)
        {
            HangarTankParamItem item = _tankParams[iupi];
            item.InitData(up.Key, up.Value.GetCurrentValue(), string.Empty, iupi);
            iupi++;
        }

        // The counter starts full, e.g. "20/20", until StartCardsCountDown runs.
        _maxCardsCount = _dbDataService.GetUpgradeCardCostByIdItem(_currentWeaponUpgradeRecord.idItem);
        _cardsCount = _maxCardsCount;
    }

    public void StartCardsCountDown()
    {
        // Tweens the int down to 0 over 1.2 seconds; Update redraws it each frame, e.g. 20/20 to
        // 0/20.
        DOTween.To(() => { return _cardsCount; }, x => { _cardsCount = x; }, 0, 1.2f);
    }

    public void OnCloseButtonClick()
    {
        // The hangar is shown again and its items refreshed before this dialog closes.
        dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(ViewName.HangarScreen, DialogCreationOptions.NoShroud));
        dispatch(NotificationType.UpdateHangarItems, null);
        if (_playerDataService.IsNewLevel)
        {
            // Clearing the flag first means the level-up screen is queued once per new level.
            _playerDataService.IsNewLevel = false;
            dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(ViewName.LevelUpScreen));
        }
        StartCoroutine(close(false));
    }

    private void Update()
    {
        _cardsCounter.text = $"{_cardsCount}/{_maxCardsCount}";
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The top panel comes back without animation or shroud when this dialog goes away,
        // whatever closed it.
        dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(ViewName.TopPanel, DialogCreationOptions.DisplayWithoutAnimation | DialogCreationOptions.NoShroud, true));
    }
}
