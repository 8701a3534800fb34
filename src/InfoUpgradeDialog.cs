/*
 * Shows a weapon's info and upgrade dialog. InitWithData takes a WeaponRecord and loads its
 * current and next upgrade records from the database service. It then sets the card progress bar,
 * the price and the button states, and builds one stat row per property: the current value, the
 * gain from the next level, and the gain from active skills. A coroutine spawns a rotatable 3D
 * model of the weapon once a MainMenu exists, and OnDestroy removes that model. Buying an upgrade
 * swaps the next level into the player's weapon slots and opens the upgrade screen. When this
 * dialog closes after a purchase, the top panel is not restored.
 */
using System.Collections;
using System.Collections.Generic;
using Lean.Touch;
using Notifications;
using UnityEngine;
using UnityEngine.UI;
using UI;
using UI.ThreeDimensional;
using SeltaRia.Attributes;
using SeltaRia.Core;
using TMPro;

public class InfoUpgradeDialog : BaseDialogController
    {
        /// <summary>
        /// Ids of the level the player has now. The item id keys the inventory, rarity and
        /// description lookups; the upgrade id keys card counts and weapon slot matching.
        /// </summary>
        private int _currentTankUpgradeId;
        private int _currentTankUpgradeItemId;
        private WeaponUpgradeRecord _currentWeaponUpgradeRecord;

        [SerializeField]
        private Text _levelText;
        /// <summary>
        /// Next level's ids and price. They are set only when a next level exists and are left
        /// unchanged at the top level.
        /// </summary>
        private int _nextTankUpgradeId;
        private int _nextTankUpgradeItemId;
        private WeaponUpgradeRecord _nextWeaponUpgradeRecord;
        /// <summary>
        /// Coin cost read from the next level's item record. OnUpgradeButtonClick checks it before
        /// buying.
        /// </summary>
        private int _nextTankUpgradePrice;

        [Inject]
        private IPlayerDataService _playerDataService;

        [Inject]
        private IDBDataService _dbDataService;

        private MainMenu _mainMenu;
        [SerializeField]
        private CardsProgressBar _progressBar;
        [SerializeField]
        private TankClassIcon _tankClassIcon;
        [SerializeField]
        private TextMeshProUGUI _tankDescription;
        [SerializeField]
        private Image _tankIcon;
        [SerializeField]
        private HangarTankParamItem[] _tankParams;
        [SerializeField]
        private Image _tankRarityBG;
        [SerializeField]
        private Color _tankRarityCommonColor;
        [SerializeField]
        private Color _tankRarityEpicColor;
        [SerializeField]
        private Color _tankRarityRareColor;
        [SerializeField]
        private GameObject _frameRarityCommon;
        [SerializeField]
        private GameObject _frameRarityRare;
        [SerializeField]
        private GameObject _frameRarityEpic;
        [SerializeField]
        private TextMeshProUGUI _tankRarityText;
        [SerializeField]
        private Color _tankRarityUncommonColor;
        private WeaponRecord _weaponRecord;
        [SerializeField]
        private Text _titleTankNameText;
        [SerializeField]
        private Button _upgradeButton;
        [SerializeField]
        private Button _useButton;
        [SerializeField]
        private Text _priceText;
        [SerializeField]
        private UIObject3D _uiObject3d;
        private GameObject _weaponObject;
        /// <summary>
        /// Set after a successful upgrade so that OnDestroy skips showing the top panel again.
        /// </summary>
        private bool _dontShowTopPanel;

        /// <summary>
        /// Searches the scene for a MainMenu until one is found, then caches it. It returns null
        /// while none exists, which CreateWeapon waits out.
        /// </summary>
        private MainMenu MainMenu
        {
            get {
                if (_mainMenu == null)
                {
                    _mainMenu = FindObjectOfType<MainMenu>();
                }

                return _mainMenu;
            }
        }

        public override void InitWithData(object data)
        {
            // Null data closes the dialog at once, after stopping any running coroutines, and
            // nothing else is set up.
            if (data == null)
            {
                StopAllCoroutines();
                StartCoroutine(close(true));
                return;
            }
            // Hides the top panel while this dialog is open; OnDestroy shows it again.
            dispatch(NotificationType.CloseDialog, CloseDialogNotificationParams.Get(ViewName.TopPanel, false));

            base.InitWithData(data);

            _weaponRecord = (WeaponRecord)data;
            // Opening the weapon clears its entry from the new-weapon list, and the hangar items
            // are told to refresh their marks.
            _playerDataService.NewWeaponList.Remove(_weaponRecord.id);
            dispatch(NotificationType.UpdateHangarItems);

            _currentWeaponUpgradeRecord = _dbDataService.GetCurrentWeaponUpgradeByWeaponId(_weaponRecord.id);
            _currentTankUpgradeItemId = _currentWeaponUpgradeRecord.idItem;
            _currentTankUpgradeId = _currentWeaponUpgradeRecord.id;
            _nextWeaponUpgradeRecord = _dbDataService.GetNextWeaponUpgradeByWeaponId(_weaponRecord.id);
            // A null next record means the weapon is at its top level, so no next ids or price are
            // read.
            if (_nextWeaponUpgradeRecord != null)
            {
                _nextTankUpgradeItemId = _nextWeaponUpgradeRecord.idItem;
                _nextTankUpgradeId = _nextWeaponUpgradeRecord.id;
                _nextTankUpgradePrice = _dbDataService.GetItemRecordByItemId(_nextTankUpgradeItemId).cost.GetValue();
            }

            // Upgrade starts disabled and is enabled below only when the card bar reports full.
            SetUpgradeButtonEnable(false);
            // Owned weapon: the bar counts cards held for the next level against that level's card
            // cost. At the top level the bar is hidden and upgrade stays disabled.
            if (_dbDataService.IsWeaponUpgradeInInventoryByItemId(_currentTankUpgradeItemId))
            {
                _progressBar.gameObject.SetActive(true);
                if (_nextWeaponUpgradeRecord != null)
                {
                    _progressBar.MaxCount = _dbDataService.GetUpgradeCardCostByIdItem(_nextTankUpgradeItemId);
                    _progressBar.Count = _dbDataService.GetCardsCountByUpgradeId(_nextTankUpgradeId);
                    SetUpgradeButtonEnable(_progressBar.IsFull);
                    _priceText.text = _nextTankUpgradePrice.ToString();
                }
                else
                {
                    _progressBar.gameObject.SetActive(false);
                }
            }
            else
            {
                // Not owned: the level label and both buttons are hidden. The bar appears only if
                // cards for the current level are already held, measured against the current
                // level's card cost.
                _progressBar.gameObject.SetActive(false);
                _levelText.gameObject.SetActive(false);
                _upgradeButton.gameObject.SetActive(false);
                _useButton.gameObject.SetActive(false);
                int currentTankCardsCount = _dbDataService.GetCardsCountByUpgradeId(_currentTankUpgradeId);
                if (currentTankCardsCount > 0)
                {
                    _progressBar.MaxCount = _dbDataService.GetUpgradeCardCostByIdItem(_currentTankUpgradeItemId);
                    _progressBar.Count = currentTankCardsCount;
                    _progressBar.gameObject.SetActive(true);
                    SetUpgradeButtonEnable(_progressBar.IsFull);
                }
            }

            _titleTankNameText.text = _weaponRecord.weaponName;
            // The stored level is zero-based, so upgradeLevel 0 reads "Level 1".
            _levelText.text = string.Format("Level {0}", _currentWeaponUpgradeRecord.upgradeLevel + 1);
            // Model creation runs as a coroutine so it can wait for the MainMenu without blocking
            // setup.
            StartCoroutine(CreateWeapon());
            
            // Active skills are read once and feed every stat's bySkill gain. SkillParam.CalcValue
            // gives a flat add and a factor mul for each skill type.
            SkillTreeParam[] skillTrees = UserDBManager.userInventory.GetActiveSkillTrees();
            SkillParam[] skillParams = UserDBManager.userInventory.GetActiveSkills(skillTrees);

            Dictionary<string, InfoUpgradeParams> propsParams = new Dictionary<string, InfoUpgradeParams>();


            // Pattern for each stat: next is filled only when the bar is full, a next level exists
            // and the stat moves the way the condition checks. nextPositive is true when the
            // next-minus-current difference is above zero.
            InfoUpgradeParams infoUpgradeParams = new InfoUpgradeParams();
            // Damage per shot is damage times bulletsPerShot, e.g. 20 x 3 = 60. A next level of 25
            // x 3 shows the difference, 15.
            infoUpgradeParams.current = (_currentWeaponUpgradeRecord.damage * _currentWeaponUpgradeRecord.bulletsPerShot).ToString();
            infoUpgradeParams.next = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && _nextWeaponUpgradeRecord.damage * _nextWeaponUpgradeRecord.bulletsPerShot > _currentWeaponUpgradeRecord.damage * _currentWeaponUpgradeRecord.bulletsPerShot ? (_nextWeaponUpgradeRecord.damage * _nextWeaponUpgradeRecord.bulletsPerShot - _currentWeaponUpgradeRecord.damage * _currentWeaponUpgradeRecord.bulletsPerShot).ToString() : string.Empty;
            infoUpgradeParams.nextPositive = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && (_nextWeaponUpgradeRecord.damage * _nextWeaponUpgradeRecord.bulletsPerShot - _currentWeaponUpgradeRecord.damage * _currentWeaponUpgradeRecord.bulletsPerShot) > 0;
            SkillParam.CalcValue(skillParams, (int)SkillType.IncDamage, out var add1, out var mul1);
            float valueBySkill;
            // The skill gain is computed only when add is nonzero or mul exceeds 1 in size.
            // Otherwise it is 0, and any gain that is not above zero shows as an empty string.
            if (Mathf.Abs(add1) > 0 || Mathf.Abs(mul1) > 1)
            {
                // Skill gain is the flat bonus plus the extra from the factor, per pellet, e.g.
                // damage 20, mul 1.5, add 2 gives 2 + 20 x 0.5 = 12 for each bullet of the shot.
                valueBySkill = (add1 + _currentWeaponUpgradeRecord.damage * (mul1 - 1)) * _currentWeaponUpgradeRecord.bulletsPerShot;
            }
            else
            {
                valueBySkill = 0;
            }
            infoUpgradeParams.bySkill = valueBySkill > 0 ? valueBySkill.ToString() : string.Empty;
            propsParams.Add("Damage", infoUpgradeParams);
            
            infoUpgradeParams = new InfoUpgradeParams();
            // Shown as shots per second, 1 / timeBetweenShots, e.g. 0.25 s gives "4.0". A shorter
            // next interval is the improving case, e.g. 0.2 s shows "1.0".
            infoUpgradeParams.current = string.Format("{0:0.0}", 1f / _currentWeaponUpgradeRecord.timeBetweenShots);
            infoUpgradeParams.next = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && _nextWeaponUpgradeRecord.timeBetweenShots < _currentWeaponUpgradeRecord.timeBetweenShots ? string.Format("{0:0.0}", 1f / _nextWeaponUpgradeRecord.timeBetweenShots - 1f / _currentWeaponUpgradeRecord.timeBetweenShots) : string.Empty;
            infoUpgradeParams.nextPositive = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && (1f / _nextWeaponUpgradeRecord.timeBetweenShots - 1f / _currentWeaponUpgradeRecord.timeBetweenShots) > 0;
            SkillParam.CalcValue(skillParams, (int)SkillType.DecDelayBetweenShots, out var add2, out var mul2);
            if (Mathf.Abs(add2) > 0 || Mathf.Abs(mul2) > 1)
            {
                // Skill gain in shots per second is rate x (mul - 1) + add, e.g. rate 4 with mul
                // 1.25 and add 0 gives 1.0.
                valueBySkill = 1f / _currentWeaponUpgradeRecord.timeBetweenShots * (mul2 - 1) + add2;
            }
            else
            {
                valueBySkill = 0;
            }
            infoUpgradeParams.bySkill = valueBySkill > 0 ? string.Format("{0:0.0}", valueBySkill) : string.Empty;
            propsParams.Add("Rate of Fire", infoUpgradeParams);
            
            infoUpgradeParams = new InfoUpgradeParams();
            // Head shot multiplier with one decimal. A larger next value is the improving case.
            infoUpgradeParams.current = string.Format("{0:0.0}", _currentWeaponUpgradeRecord.headShotMul);
            infoUpgradeParams.next = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && (_nextWeaponUpgradeRecord.headShotMul > _currentWeaponUpgradeRecord.headShotMul) ? string.Format("{0:0.0}", _nextWeaponUpgradeRecord.headShotMul - _currentWeaponUpgradeRecord.headShotMul) : string.Empty;
            infoUpgradeParams.nextPositive = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && (_nextWeaponUpgradeRecord.headShotMul - _currentWeaponUpgradeRecord.headShotMul) > 0;
            SkillParam.CalcValue(skillParams, (int)SkillType.IncHeadShotDamage, out var add3, out var mul3);
            if (Mathf.Abs(add3) > 0 || Mathf.Abs(mul3) > 1)
            {
                // Skill gain is add plus the multiplier's share of mul above 1, e.g. 2.0 with mul
                // 1.5 gives 1.0.
                valueBySkill = add3 + _currentWeaponUpgradeRecord.headShotMul * (mul3 - 1);
            }
            else
            {
                valueBySkill = 0;
            }
            infoUpgradeParams.bySkill = valueBySkill > 0 ? string.Format("{0:0.0}", valueBySkill) : string.Empty;
            propsParams.Add("HeadShotMod", infoUpgradeParams);
            
            infoUpgradeParams = new InfoUpgradeParams();
            // Range is shown in whole units, and a larger next range is the improving case.
            infoUpgradeParams.current = string.Format("{0:0}", _currentWeaponUpgradeRecord.range);
            infoUpgradeParams.next = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && (_nextWeaponUpgradeRecord.range > _currentWeaponUpgradeRecord.range) ? string.Format("{0:0}", _nextWeaponUpgradeRecord.range - _currentWeaponUpgradeRecord.range) : string.Empty;
            infoUpgradeParams.nextPositive = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && (_nextWeaponUpgradeRecord.range - _currentWeaponUpgradeRecord.range) > 0;
            SkillParam.CalcValue(skillParams, (int)SkillType.IncShotRange, out var add4, out var mul4);
            if (Mathf.Abs(add4) > 0 || Mathf.Abs(mul4) > 1)
            {
                valueBySkill = add4 + _currentWeaponUpgradeRecord.range * (mul4 - 1);
            }
            else
            {
                valueBySkill = 0;
            }
            infoUpgradeParams.bySkill = valueBySkill > 0 ? string.Format("{0:0}", valueBySkill) : string.Empty;
            propsParams.Add("Range", infoUpgradeParams);
            
            infoUpgradeParams = new InfoUpgradeParams();
            // For reload time a shorter next value is shown. That makes next a negative
            // difference, e.g. 2.0 to 1.5 gives "-0.5", and nextPositive false because the
            // difference is below zero.
            infoUpgradeParams.current = string.Format("{0:0.0}", _currentWeaponUpgradeRecord.reloadTime);
            infoUpgradeParams.next = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && (_nextWeaponUpgradeRecord.reloadTime < _currentWeaponUpgradeRecord.reloadTime) ? string.Format("{0:0.0}", _nextWeaponUpgradeRecord.reloadTime - _currentWeaponUpgradeRecord.reloadTime) : string.Empty;
            infoUpgradeParams.nextPositive = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && (_nextWeaponUpgradeRecord.reloadTime - _currentWeaponUpgradeRecord.reloadTime) > 0;
            SkillParam.CalcValue(skillParams, (int)SkillType.DecReloadTime, out var add5, out var mul5);
            if (Mathf.Abs(add5) > 0 || Mathf.Abs(mul5) > 1)
            {
                // Same form as range: add + reloadTime x (mul - 1). It is displayed only when the
                // result is above zero.
                valueBySkill = add5 + _currentWeaponUpgradeRecord.reloadTime * (mul5 - 1);
            }
            else
            {
                valueBySkill = 0;
            }
            infoUpgradeParams.bySkill = valueBySkill > 0 ? string.Format("{0:0.0}", valueBySkill) : string.Empty;
            propsParams.Add("Reload Time", infoUpgradeParams);
            
            
            infoUpgradeParams = new InfoUpgradeParams();
            infoUpgradeParams.current = string.Format("{0:0}", _currentWeaponUpgradeRecord.maxCapacity);
            infoUpgradeParams.next = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && (_nextWeaponUpgradeRecord.maxCapacity > _currentWeaponUpgradeRecord.maxCapacity) ? string.Format("{0:0}", _nextWeaponUpgradeRecord.maxCapacity - _currentWeaponUpgradeRecord.maxCapacity) : string.Empty;
            infoUpgradeParams.nextPositive = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && (_nextWeaponUpgradeRecord.maxCapacity - _currentWeaponUpgradeRecord.maxCapacity) > 0;
            // Capacity has no skill lookup, so valueBySkill is 0 and bySkill is always empty.
            valueBySkill = 0;
            infoUpgradeParams.bySkill = valueBySkill > 0 ? string.Format("{0:0}", valueBySkill) : string.Empty;
            propsParams.Add("Capacity", infoUpgradeParams);
            
            
            infoUpgradeParams = new InfoUpgradeParams();
            infoUpgradeParams.current = string.Format("{0:0.0}", _currentWeaponUpgradeRecord.delayBeforeFire);
            // Aim time is handled like reload time. A shorter next delay is shown as a negative
            // difference, e.g. 0.5 to 0.3 gives "-0.2".
            infoUpgradeParams.next = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && (_nextWeaponUpgradeRecord.delayBeforeFire < _currentWeaponUpgradeRecord.delayBeforeFire) ? string.Format("{0:0.0}", _nextWeaponUpgradeRecord.delayBeforeFire - _currentWeaponUpgradeRecord.delayBeforeFire) : string.Empty;
            infoUpgradeParams.nextPositive = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && (_nextWeaponUpgradeRecord.delayBeforeFire - _currentWeaponUpgradeRecord.delayBeforeFire) > 0;
            SkillParam.CalcValue(skillParams, (int)SkillType.DecDelayBeforeFire, out var add6, out var mul6);
            if (Mathf.Abs(add6) > 0 || Mathf.Abs(mul6) > 1)
            {
                // Skill gain is add + delayBeforeFire x (mul - 1), shown only when above zero.
                valueBySkill = add6 + _currentWeaponUpgradeRecord.delayBeforeFire * (mul6 - 1);
            }
            else
            {
                valueBySkill = 0;
            }
            infoUpgradeParams.bySkill = valueBySkill > 0 ? string.Format("{0:0.0}", valueBySkill) : string.Empty;
            propsParams.Add("Aim Time", infoUpgradeParams);
            
            infoUpgradeParams = new InfoUpgradeParams();
            infoUpgradeParams.current = string.Format("{0:0.0}", _currentWeaponUpgradeRecord.spreadAngleMin);
            // Start spread follows the same rule: a smaller next minimum angle is shown as a
            // negative difference.
            infoUpgradeParams.next = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && (_nextWeaponUpgradeRecord.spreadAngleMin < _currentWeaponUpgradeRecord.spreadAngleMin) ? string.Format("{0:0.0}", _nextWeaponUpgradeRecord.spreadAngleMin - _currentWeaponUpgradeRecord.spreadAngleMin) : string.Empty;
            infoUpgradeParams.nextPositive = _progressBar.IsFull && _nextWeaponUpgradeRecord != null && (_nextWeaponUpgradeRecord.spreadAngleMin - _currentWeaponUpgradeRecord.spreadAngleMin) > 0;
            SkillParam.CalcValue(skillParams, (int)SkillType.DecSpread, out var add7, out var mul7);
            if (Mathf.Abs(add7) > 0 || Mathf.Abs(mul7) > 1)
            {
                valueBySkill = add7 + _currentWeaponUpgradeRecord.spreadAngleMin * (mul7 - 1);
            }
            else
            {
                valueBySkill = 0;
            }
            infoUpgradeParams.bySkill = valueBySkill > 0 ? string.Format("{0:0.0}", valueBySkill) : string.Empty;
            propsParams.Add("Start Spread", infoUpgradeParams);
            
            int param = 0;
            // Rows go into _tankParams by position in dictionary enumeration order, and each item
            // also receives its index. The array needs at least eight entries, one per stat added
            // above, or indexing throws.
            foreach (var paramse in propsParams)
            {
                HangarTankParamItem paramItem = _tankParams[param];
                paramItem.InitData(paramse.Key, paramse.Value.GetCurrentValue(), paramse.Value.bySkill,param);
                param++;
            }

            // Use stays enabled only when the current level's item is in the inventory, matching
            // the owned branch above.
            SetUseButtonEnable(true);
            if (!_dbDataService.IsWeaponUpgradeInInventoryByItemId(_currentTankUpgradeItemId))
            {
                SetUseButtonEnable(false);
            }

            // The class icon comes from the weapon record's type, not from the upgrade record.
            _tankClassIcon.SetClass(_weaponRecord.WeaponType);
            
            // The description comes from the current level's item record, so it changes as the
            // weapon is upgraded.
            ItemRecord itemRecord = _dbDataService.GetItemRecordByItemId(_currentTankUpgradeItemId);
            _tankDescription.text = itemRecord.description;
            
            SetRarity();
        }

        /// <summary>
        /// Waits one frame at a time until a MainMenu exists. It then loads the prefab from the
        /// Resources path Weapons/&lt;prefab&gt;/&lt;prefab&gt; and places it at
        /// infoUpgradeWeaponPoint under that point's parent, with zero local rotation and unit
        /// scale. Last, it adds drag rotation limited to yaw, since pitch sensitivity is 0.
        /// </summary>
        private IEnumerator CreateWeapon()
        {
            while (MainMenu == null)
            {
                yield return null;
            }

            // Resources.Load returns null when no prefab matches this path, and Instantiate then
            // throws inside the coroutine.
            GameObject prefab = Resources.Load<GameObject>("Weapons/" + _currentWeaponUpgradeRecord.weaponPrefab + "/" + _currentWeaponUpgradeRecord.weaponPrefab);
            _weaponObject = Instantiate(prefab, MainMenu.infoUpgradeWeaponPoint.parent);
            _weaponObject.transform.position = MainMenu.infoUpgradeWeaponPoint.position;
            _weaponObject.transform.localEulerAngles = Vector3.zero;
            _weaponObject.transform.localScale = Vector3.one ;

            LeanPitchYawSmooth leanPitchYawSmooth = _weaponObject.AddComponent<LeanPitchYawSmooth>();
            leanPitchYawSmooth.Yaw = 0;
            leanPitchYawSmooth.YawSensitivity = 0.25f;
            leanPitchYawSmooth.PitchSensitivity = 0;
        }

        /// <summary>
        /// Detaches and destroys the spawned model and drops the cached MainMenu. It then shows the
        /// top panel again without animation or shroud, unless an upgrade set _dontShowTopPanel.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (_weaponObject != null)
            {
                // The model is parented under the MainMenu's hierarchy, not under this dialog, so
                // it is detached and destroyed here explicitly.
                _weaponObject.transform.parent = null;
                Destroy(_weaponObject);
            }

            _mainMenu = null;

            if (!_dontShowTopPanel)
            {
                dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(ViewName.TopPanel, DialogCreationOptions.DisplayWithoutAnimation | DialogCreationOptions.NoShroud, true));
            }
            
        }

        /// <summary>
        /// Hides all three frames first, then shows the one that matches the current level's
        /// rarity; Uncommon has no frame. The background and label take the rarity colour.
        /// </summary>
        private void SetRarity()
        {
            _frameRarityCommon.SetActive(false);
            _frameRarityRare.SetActive(false);
            _frameRarityEpic.SetActive(false);

            ItemRarity tankRarity = _dbDataService.GetItemRarityByItemId(_currentTankUpgradeItemId);
            // If the rarity matches no case, this stays the all-zero default Color, and the alpha
            // line below turns it opaque black.
            Color color = new Color();
            switch (tankRarity)
            {
                case ItemRarity.Common:
                    _tankRarityBG.color = _tankRarityCommonColor;
                    _tankRarityText.text = "COMMON";
                    _frameRarityCommon.SetActive(true);
                    color = _tankRarityCommonColor;
                    break;
                case ItemRarity.Uncommon:
                    _tankRarityBG.color = _tankRarityUncommonColor;
                    _tankRarityText.text = "UNCOMMON";
                    color = _tankRarityUncommonColor;
                    break;
                case ItemRarity.Rare:
                    _tankRarityBG.color = _tankRarityRareColor;
                    _tankRarityText.text = "RARE";
                    _frameRarityRare.SetActive(true); 
                    color = _tankRarityRareColor;
                    break;
                case ItemRarity.Epic:
                    _tankRarityBG.color = _tankRarityEpicColor;
                    _tankRarityText.text = "EPIC";
                    _frameRarityEpic.SetActive(true);
                    color = _tankRarityEpicColor;
                    break;
            }

            // Alpha is forced to 1 so the label is fully opaque even when the inspector colour is
            // translucent.
            color.a = 1;
            _tankRarityText.color = color;
        }

        private void SetUseButtonEnable(bool value)
        {
            _useButton.interactable = value;
        }

        private void SetUpgradeButtonEnable(bool value)
        {
            _upgradeButton.interactable = value;
        }

        /// <summary>
        /// Closes with close(false) and asks for the hangar screen to be shown again.
        /// </summary>
        public void OnCloseButtonClick()
        {
            StartCoroutine(close(false));
            dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(ViewName.HangarScreen,
                DialogCreationOptions.NoShroud, null));
        }
        /// <summary>
        /// Does nothing when the player lacks coins for the next level's price. At the top level no
        /// purchase is tried, so nothing happens either.
        /// </summary>
        public void OnUpgradeButtonClick()
        {
            if (!_playerDataService.IsEnoughCoins(_nextTankUpgradePrice))
            {
                return;
            }

            bool upgradeSuccess = false;
            if (_nextWeaponUpgradeRecord != null)
            {
                // BuyItem's result gates everything below; on failure the dialog stays open
                // unchanged.
                upgradeSuccess = UserDBManager.user.BuyItem(_nextWeaponUpgradeRecord.idItem);
            }

            if (upgradeSuccess)
            {
                // Every slot is checked, so a weapon equipped in several slots has its current
                // upgrade id replaced by the next one in each of them.
                for (int i = 0; i < _playerDataService.WeaponList.Count; i++)
                {
                    if (_playerDataService.WeaponList[i] == _currentTankUpgradeId)
                    {
                        _playerDataService.SetPlayerWeaponToSlot(_nextTankUpgradeId, i);
                    }
                }

                // The upgrade screen is opened with the same weapon record. This dialog then
                // closes, and the flag stops OnDestroy from showing the top panel over it.
                dispatch(NotificationType.ShowDialog, ShowDialogNotificationParams.Get(ViewName.TankUpgradeScreen,
                    DialogCreationOptions.NoShroud, _weaponRecord));
                StartCoroutine(close(true));
                _dontShowTopPanel = true;
            }
        }

        /// <summary>
        /// Marks the current level as the one to use, then closes the same way as the close button.
        /// </summary>
        public void OnUseButtonClick()
        {
            _playerDataService.IdWeaponUpgradeToUse = _currentTankUpgradeId;
            OnCloseButtonClick();
        }
    }
