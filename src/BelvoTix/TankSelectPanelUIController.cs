/*
 * Drives a tank selection screen: it browses the configured tanks, shows each one's stats, skills,
 * level and skin on a 3D preview, and lets the player pick a battle tank, buy a locked tank, level
 * it up and change its colour and decorations. Show loads the static data lists once and jumps to
 * the tank marked for battle, and Start then builds the colour items and wires the callbacks of
 * the decoration and colour preview panels. Every tank change goes through UpdateTankState, which
 * swaps the model, refreshes the lock state, reapplies the saved skin and ends in
 * RefreshSkillPanel and RenderLevelUp. Each purchase, level-up and skin change edits the user data
 * from GlobalManager and saves it straight away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using BelvoTix.Utils;
using Tanks.UI;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    /// <summary>
    /// 坦克选择面板
    /// </summary>
    public class TankSelectPanelUIController : UIPanelBase
    {
        public Text txtTitle; // 面板标题
        public Text TankTitle; // 坦克标题
        public Text TankDescription; //坦克描述

        public Image lifeInfo; // 生命值信息指示图
        public Image moveSpeedInfo; // 移动速度信息指示图
        public Image powerInfo; // 威力信息指示图
        public Image shootSpeedInfo; // 射速信息指示图

        /// <summary>
        /// Index into tankDatas of the tank on screen; UpdateTankState ignores values outside the
        /// list.
        /// </summary>
        private int currentIndex = 0; //当前界面显示的坦克下标
        /// <summary>
        /// Index of the tank marked IsBattle, recorded each time Show runs.
        /// </summary>
        private int inbattleIndex = 0;
        private TankData currentTank;

        private List<TankData> tankDatas;
        private List<AbilityCategoryData> abilityCategoryDatas;
        private List<AbilityData> abilityDatas;

        public Button btnSelect; //选择按钮
        public Button btnNext; // 下一个坦克按钮
        public Button btnPre; // 上一个坦克按钮
        public Button btnDecoration; // 装饰按钮

        /// <summary>
        /// Largest value of each stat over all tanks, found in Start and used as the divisor that
        /// scales the stat bars between 0 and 1.
        /// </summary>
        private int maxLife = 0; // 最大值
        private int maxMoveSpeed = 0;
        private int maxPower = 0;
        private int maxShootSpeed = 0;

        public Text labLife; // 文本描述
        public Text labPower;
        public Text labMoveSpeed;
        public Text labShootSpeed;

        public GameObject lockMask; //遮罩
        public GameObject costInSelectButton; // 坦克解锁按钮
        public GameObject textInSelectButton; // 选择文字

        /// <summary>
        /// Copy of the current tank's IsUnLocked, set by UpdateTankState and by a purchase; it
        /// gates colour changes and picks between battle selection and buying in SelectTankBattle.
        /// </summary>
        private bool isTankUnlocked = false;

        public GameObject tankPreview; // 3D渲染预览

        public DecorationSelectPanelUIController decorationSelectPanel;
        public ColorPreviewPanelController colorPreviewPanel;

        /// <summary>
        /// Colour ID last applied to the preview; it is only written when a colour is applied or
        /// loaded.
        /// </summary>
        private int originColorId = -1;
        /// <summary>
        /// Decorations the tank had when the decoration panel opened, reapplied if that panel is
        /// cancelled.
        /// </summary>
        private List<int> originDecorations = new List<int>();

        private List<ColorData> colorDatas;
        private List<DecorationData> decorationDatas;

        public GameObject colorSelectPanel; // 颜色选择面板
        private GameObject colorSelectPrefab;

        /// <summary>
        /// Model object returned by TankRotator for the current tank; its TankDisplay receives
        /// colour and decoration changes.
        /// </summary>
        private GameObject tankDisplayObj;

        /// <summary>
        /// Invoked by closeSelf after the panel hides.
        /// </summary>
        public Action onClose;

        public SkillPanel skillPanel;

        public GameObject skillLevelUpPanel; //坦克技能升级面板

        public Text txtLevelUpGoldCount; // 升级需要的金币数量
        public Text txtSkillPointCount; // 技能点数

        public GameObject levelUpGoldPanel; // 升级金币面板

        public Button btnLevelUp; // 升级按钮

        /// <summary>
        /// RenderLevelUp disables btnLevelUp once a hero reaches this level.
        /// </summary>
        public const int MAX_LEVEL = 10; // 坦克最大级别

        public override void Show(bool useAnimation = true)
        {
            // The static lists below are loaded only while still null, so later calls reuse the
            // first load.
            base.Show(useAnimation);

            var user = GlobalManager.getUserData();
            if (tankDatas == null)
            {
                tankDatas = GameData.getAllData<TankData>();
            }

            if (colorDatas == null)
            {
                colorDatas = GameData.getAllData<ColorData>();
            }

            if (decorationDatas == null)
            {
                decorationDatas = GameData.getAllData<DecorationData>();
            }

            if (abilityDatas == null)
            {
                abilityDatas = GameData.getAllData<AbilityData>();
            }

            if (abilityCategoryDatas == null)
            {
                abilityCategoryDatas = GameData.getAllData<AbilityCategoryData>();
            }

            // First throws if no hero has IsBattle set. If the battle tank's ID is not in
            // tankDatas, FindIndex gives -1 and UpdateTankState returns without drawing anything.
            var tankInBattle = user.Heros.First(h => h.IsBattle);
            currentIndex = tankDatas.FindIndex(i => i.ID == tankInBattle.ID);
            inbattleIndex = currentIndex;
            UpdateTankState();
            updateButtonStatus(currentIndex);
        }

        private void Start()
        {
            // Start reads tankDatas and colorDatas, which Show loads, so Show must run before
            // Start.
            colorSelectPrefab = Resources.Load("Prefabs/ColorSelectItem") as GameObject;

            // 计算最大值
            foreach (var tankData in tankDatas)
            {
                if (tankData.Life > maxLife)
                    maxLife = tankData.Life;
                if (tankData.MoveSpeed > maxMoveSpeed)
                    maxMoveSpeed = tankData.MoveSpeed;
                if (tankData.Power > maxPower)
                    maxPower = tankData.Power;
                if (tankData.ShootSpeed > maxShootSpeed)
                    maxShootSpeed = tankData.ShootSpeed;
            }

            txtTitle.text = GameData.getText("08");

            btnSelect.transform.Find("Text").GetComponent<Text>().text = GameData.getText("22");

            btnDecoration.transform.Find("Text").GetComponent<Text>().text = GameData.getText("64");

            labLife.text = GameData.getText("24");
            labPower.text = GameData.getText("25");
            labMoveSpeed.text = GameData.getText("26");
            labShootSpeed.text = GameData.getText("27");

            // Hidden at start because Show's updateButtonStatus call sets the buttons for the real
            // index.
            btnPre.gameObject.SetActive(false);

            var userData = GlobalManager.getUserData();
            // One selectable item per colour; a colour counts as unlocked only when its ID is in
            // userData.Colors, so a null list leaves every colour locked.
            foreach (var color in colorDatas)
            {
                GameObject obj = Instantiate(colorSelectPrefab, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(colorSelectPanel.transform, false);
                var itemVM = obj.GetComponent<ColorSelectItem>();
                if (itemVM != null)
                {
                    var isUnlocked = userData.Colors != null
                        ? userData.Colors.Any(i => i == color.ID)
                        : false;
                    itemVM.setData(color.ID, color.Color, color.Price, isUnlocked);
                    // A click on an item calls changeColor with that item's colour ID, its unlock
                    // state and the item itself.
                    itemVM.doChangeColor += changeColor;
                }
                else
                {
                    Debug.LogWarning("ColorSelectItem vm is null");
                }
            }

            // Cancelling the decoration panel puts back the decorations saved in
            // showDecorationSelectPanel, or removes all decorations if there were none.
            decorationSelectPanel.onCanceled += () =>
            {
                // Each panel callback resizes the preview's render texture first.
                tankPreview.GetComponent<RenderTextureConsumer>().UpdateSize();

                var tankDisplay = this.tankDisplayObj.GetComponent<TankDisplay>();
                if (this.originDecorations != null && this.originDecorations.Count > 0)
                {
                    foreach (var item in originDecorations)
                    {
                        tankDisplay.SetTankDecoration(decorationDatas.First(d => d.ID == item));
                    }
                }
                else
                {
                    tankDisplay.DetachTankDecoration();
                }
            };

            // Confirming applies the chosen IDs to the preview and saves them. Passing -1 as the
            // colour leaves the saved colour as it is, because saveSelectedSkinData only writes
            // colours above zero.
            decorationSelectPanel.onConfirmed += ids =>
            {
                tankPreview.GetComponent<RenderTextureConsumer>().UpdateSize();

                var tankDisplay = this.tankDisplayObj.GetComponent<TankDisplay>();
                // A null or empty selection detaches every decoration. An empty list is still
                // saved, which clears the stored decorations, while null leaves them unchanged.
                if (ids != null && ids.Count > 0)
                {
                    foreach (var item in ids)
                    {
                        tankDisplay.SetTankDecoration(decorationDatas.First(d => d.ID == item));
                    }
                }
                else
                {
                    tankDisplay.DetachTankDecoration();
                }
                saveSelectedSkinData(-1, ids);
            };

            updateButtonStatus(currentIndex);

            // A cancelled colour preview rebuilds the tank through UpdateTankState, which puts
            // back the saved colour and decorations.
            colorPreviewPanel.onCanceled += () =>
            {
                tankPreview.GetComponent<RenderTextureConsumer>().UpdateSize();

                UpdateTankState();
            };
            // After the colour is bought in the preview panel, the same path as clicking an
            // unlocked colour applies and saves it; the item argument is only needed for the
            // preview and is null here.
            colorPreviewPanel.onUnlocked += (colorId) =>
            {
                tankPreview.GetComponent<RenderTextureConsumer>().UpdateSize();
                changeColor(colorId, true, null);
            };

            RenderLevelUp();
        }

        /// <summary>
        /// Applies and saves a colour the player owns, or opens the purchase preview for one they
        /// don't. Nothing happens while the current tank is locked. First throws if colorId is not
        /// in colorDatas.
        /// </summary>
        public void changeColor(int colorId, bool isUnlocked, ColorSelectItem target)
        {
            if (!isTankUnlocked)
            {
                return;
            }

            var color = colorDatas.First(i => i.ID == colorId);
            Color selectColor = ColorUtils.hexToColor(color.Color);

            if (isUnlocked)
            {
                // originColorId and the saved CurrentColorID both change before the model is
                // tinted, so the choice is kept even when the model has no TankDisplay.
                originColorId = color.ID;
                TankDisplay tankDisplay = tankDisplayObj.GetComponent<TankDisplay>();
                saveSelectedSkinData(colorId);
                if (tankDisplay != null)
                {
                    tankDisplay.SetTankColor(selectColor);
                }
            }
            else
            {
                colorPreviewPanel.showPanel(tankDisplayObj, selectColor, color.ID, color.Price, target);
            }
        }

        /// <summary>
        /// 前往下一个,或前一个坦克
        /// </summary>
        /// <param name="direction">1-向前，-1向后</param>
        public void ChangeTank(int direction)
        {
            // direction is +1 or -1 from the arrow buttons. Those buttons are hidden at the ends
            // of the list, which keeps next in range when only they drive this method.
            var next = currentIndex + direction;

            //更新按钮状态
            updateButtonStatus(next);

            currentIndex = next;
            UpdateTankState();
            //音效
            playSoundEffect("sound-ui-opera");
        }

        /// <summary>
        /// 更新按钮的状态
        /// </summary>
        /// <param name="index"></param>
        public void updateButtonStatus(int index)
        {
            // Both arrows are shown first, then hidden at the ends. With a single tank both stay
            // hidden. The clamped index is local only, and currentIndex is not changed here.
            btnPre.gameObject.SetActive(true);
            btnNext.gameObject.SetActive(true);
            //当前为第一个
            if (index <= 0)
            {
                index = 0;
                btnPre.gameObject.SetActive(false);
            }

            //当前为最后一个
            if (index >= tankDatas.Count - 1)
            {
                index = tankDatas.Count - 1;
                btnNext.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 刷新坦克属性的信息
        /// </summary>
        public void updateInfo()
        {
            // maxPower is not part of this check.
            if (maxLife > 0 && maxMoveSpeed > 0 && maxShootSpeed > 0)
            {
                currentTank = tankDatas[currentIndex];
                // Each bar's x scale is the stat over the largest value of that stat, for example
                // Life 80 with maxLife 100 gives 0.8. RenderLevelUp later overwrites these scales
                // with level-adjusted values.
                lifeInfo.transform.localScale = new Vector3((float) currentTank.Life/(float) maxLife, 1, 1);
                powerInfo.transform.localScale = new Vector3((float) currentTank.Power/(float) maxPower, 1, 1);
                moveSpeedInfo.transform.localScale = new Vector3((float) currentTank.MoveSpeed/(float) maxMoveSpeed, 1,
                    1);
                shootSpeedInfo.transform.localScale = new Vector3((float) currentTank.ShootSpeed/(float) maxShootSpeed,
                    1, 1);
            }
        }

        /// <summary>
        /// 更新坦克信息和状态
        /// </summary>
        public void UpdateTankState()
        {
            // Show can leave currentIndex at -1, and this guard keeps the list access from
            // throwing.
            if (currentIndex < 0 || currentIndex >= tankDatas.Count)
            {
                return;
            }

            currentTank = tankDatas[currentIndex];
            var prefab = Resources.Load(currentTank.DisplayPrefabs) as GameObject;
            // TankRotator swaps the shown model and returns the new instance, which the colour and
            // decoration code below must use.
            tankDisplayObj = Singleton<TankRotator>.s_Instance.ChangeTankModel(prefab);

            //更新信息
            TankTitle.text = currentTank.Title;
            TankDescription.text = currentTank.Description;
            updateInfo();

            //刷新是否显示解锁按钮

            var user = GlobalManager.getUserData();
            // First throws if the user data has no hero with this tank's ID.
            var hero = user.Heros.First(h => h.ID == currentTank.ID);
            isTankUnlocked = hero.IsUnLocked;
            if (hero.IsUnLocked == false)
            {
                var condition = currentTank.BuyCondition;
                lockMask.SetActive(true);
                btnDecoration.gameObject.SetActive(false);
                costInSelectButton.SetActive(true);
                // A MoneyCategory of 0 means gold and shows the coin icon; any other value is
                // treated as gems, which matches the currency check in SelectTankBattle.
                if (condition.MoneyCategory == 0)
                {
                    costInSelectButton.transform.Find("Gears").GetComponent<Image>().sprite =
                        Resources.Load<Sprite>("Graphics/GUI Kit/07_Message/icon_coin");
                }
                else
                {
                    costInSelectButton.transform.Find("Gears").GetComponent<Image>().sprite =
                        Resources.Load<Sprite>("Graphics/UI/ui-icon-gem");
                }
                costInSelectButton.GetComponentInChildren<Text>().text = condition.MoneyCount.ToString();
                textInSelectButton.SetActive(false);

                // The level-up controls are hidden for a locked tank. RenderLevelUp only updates
                // them for unlocked tanks, so they stay hidden.
                btnLevelUp.gameObject.SetActive(false);
                levelUpGoldPanel.SetActive(false);
            }
            else
            {
                lockMask.SetActive(false);
                btnDecoration.gameObject.SetActive(true);
                costInSelectButton.SetActive(false);
                textInSelectButton.SetActive(true);
                btnLevelUp.gameObject.SetActive(true);
                levelUpGoldPanel.SetActive(true);
            }

            TankDisplay tankDisplay = tankDisplayObj.GetComponent<TankDisplay>();

            //服装
            if (hero.CurrentColorID > 0)
            {
                var color = colorDatas.First(c => c.ID == hero.CurrentColorID);
                Color selectColor = ColorUtils.hexToColor(color.Color);

                tankDisplay.SetTankColor(selectColor);
                originColorId = hero.CurrentColorID;
            }

            if (hero.CurrentDecorations != null && hero.CurrentDecorations.Count > 0)
            {
                // Every saved decoration ID must exist in decorationDatas, otherwise First throws.
                foreach (var item in hero.CurrentDecorations)
                {
                    tankDisplay.SetTankDecoration(decorationDatas.First(d => d.ID == item));
                }
            }

            // Both calls read currentTank, so they must follow its assignment above.
            RefreshSkillPanel();
            RenderLevelUp();
        }

        /// <summary>
        ///  刷新坦克技能点数
        /// </summary>
        public void RefreshSkillPoint()
        {
            var user = GlobalManager.getUserData();
            if (user.Heros != null && user.Heros.Count > 0)
            {
                // Falls back to leaving the label untouched when the hero is missing.
                var hero = user.Heros.FirstOrDefault(a => a.ID == this.currentTank.ID);
                if (hero != null)
                {
                    this.txtSkillPointCount.text = "技能点数：" + hero.SkillPoint.ToString();
                }
            }
        }

        public void RefreshSkillPanel()
        {
            // The first join keeps only the tank's ability IDs that match a category and keeps
            // their order. The second join pairs each category with every ability in it. For
            // example, Abilitys [3, 5] where category 3 has two abilities and category 5 has one
            // gives three rows.
            var abilityCategdatas = currentTank.Abilitys
                .Join(abilityCategoryDatas, id => id, a => a.ID, (id, a) => a);

            var joinResult = abilityCategdatas
                .Join(abilityDatas, s => s.ID, a => a.AbilityCategoryID,
                    (s, a) => new {s.ID, s.Title, a.AbilityCategoryID, s.Description, s.PicName});

            // Rows are grouped by category title, so categories that share a title merge into one
            // entry. Desc gets one category description per ability row, while the picture and
            // category ID come from the group's first row.
            var grouped = joinResult
                .GroupBy(s => s.Title, s => s)
                .Select(g =>
                {
                    var skillDescData = new SkillDescData();
                    skillDescData.Title = g.Key;
                    skillDescData.Desc = g.Select(t => t.Description).ToList();
                    skillDescData.PicName = g.First().PicName;
                    skillDescData.CategoryID = g.First().AbilityCategoryID;
                    return skillDescData;
                })
                .ToList();
            skillPanel.setData(grouped, currentTank);
        }

        /// <summary>
        /// 选择坦克出战
        /// </summary>
        public void SelectTankBattle()
        {
            // For an owned tank, every hero loses IsBattle and only the current one gets it, so
            // exactly one tank is marked for battle after the save, provided the current tank has
            // a hero.
            if (isTankUnlocked)
            {
                var user = GlobalManager.getUserData();
                user.Heros.ForEach(a => a.IsBattle = false);
                var myTank = user.Heros.FirstOrDefault(a => a.ID == this.currentTank.ID);
                if (myTank != null)
                {
                    myTank.IsBattle = true;
                }
                GlobalManager.saveUserData(user);
                closeSelf();
            }
            else
            {
                // A locked tank is bought instead, after a confirmation.
                ShowConifrmPanel(GameData.getText("129"), () =>
                {
                    var userData = GlobalManager.getUserData();

                    // The price is checked against gold or gems according to MoneyCategory. If the
                    // player can't afford it, they are offered the store, and nothing is deducted
                    // or unlocked.
                    if (currentTank.BuyCondition.MoneyCategory == 0)
                    {
                        if (userData.Gold < currentTank.BuyCondition.MoneyCount)
                        {
                            TipsUtils.ShowConifrmPanel("金币不足,去购买？", () =>
                            {
                                MainUIController mainUI = UnityEngine.Object.FindObjectOfType<MainUIController>();
                                mainUI.ShowStorePanel();
                            }, () => { }, true);
                            return;
                        }
                        GlobalManager.AddGold(-currentTank.BuyCondition.MoneyCount);
                    }
                    else
                    {
                        if (userData.CurrencyGem < currentTank.BuyCondition.MoneyCount)
                        {
                            TipsUtils.ShowConifrmPanel("宝石不足,去购买？", () =>
                            {
                                MainUIController mainUI = UnityEngine.Object.FindObjectOfType<MainUIController>();
                                mainUI.ShowStorePanel();
                            }, () => { }, true);
                            return;
                        }
                        GlobalManager.AddCurrencyGem(-currentTank.BuyCondition.MoneyCount);
                    }

                    // The bought tank starts at level 1. The UI below is switched by hand to the
                    // unlocked state instead of calling UpdateTankState, so the model is not
                    // reloaded.
                    userData.Heros.First(h => h.ID == this.currentTank.ID).IsUnLocked = true;
                    userData.Heros.First(h => h.ID == this.currentTank.ID).Level = 1;
                    GlobalManager.saveUserData(userData);
                    isTankUnlocked = true;
                    lockMask.SetActive(false);
                    btnDecoration.gameObject.SetActive(true);
                    costInSelectButton.SetActive(false);
                    textInSelectButton.SetActive(true);

                    btnLevelUp.gameObject.SetActive(true);
                    levelUpGoldPanel.gameObject.SetActive(true);
                    RenderLevelUp();
                }, () => { }, true);
            }
        }

        /// <summary>
        /// 显示装饰选择面板
        /// </summary>
        public void showDecorationSelectPanel()
        {
            // The current decorations are kept in originDecorations so that the cancel callback
            // wired in Start can restore them.
            var decorations =
                GlobalManager.getUserData().Heros.FirstOrDefault(a => a.ID == currentTank.ID).CurrentDecorations;
            originDecorations = decorations;
            decorationSelectPanel.showPanel(tankDisplayObj, decorations);
        }

        private void closeSelf()
        {
            // Hides without animation before notifying listeners.
            this.gameObject.GetComponent<UIPanelBase>().Hide(false);

            if (onClose != null)
            {
                onClose();
            }
        }


        /// <summary>
        /// 隐藏面板
        /// </summary>
        public void hideFactoryPanel()
        {
            closeSelf();
        }

        /// <summary>
        /// 将当前的坦克皮肤数据保存到用户数据
        /// </summary>
        /// <param name="colorId">当前坦克的颜色id</param>
        /// <param name="decorationIds">当前坦克的装饰Id</param>
        private void saveSelectedSkinData(int colorId, List<int> decorationIds = null)
        {
            // currentTank is reread from currentIndex, so the skin always goes to the tank on
            // screen.
            currentTank = tankDatas[currentIndex];
            var userData = GlobalManager.getUserData();
            var tankHeroData = userData.Heros.FirstOrDefault(a => a.ID == currentTank.ID);
            // colorId at or below 0 means keep the current colour, and null decorationIds means
            // keep the current decorations, so each caller can save only one part of the skin.
            if (colorId > 0)
            {
                tankHeroData.CurrentColorID = colorId;
            }

            if (decorationIds != null)
            {
                tankHeroData.CurrentDecorations = decorationIds;
            }
            GlobalManager.saveUserData(userData);
        }

        /// <summary>
        /// 坦克技能ID等于当前数组下标
        /// </summary>
        /// <param name="abilityIndex"></param>
        public void SkillLevelUp(int abilityIndex)
        {
            //计算技能点数，有技能点数显示升级界面，无技能点数提示
            var skillPoint = GetTankSkillPoint();
            // The skill upgrade panel opens only when the tank has at least one point.
            // abilityIndex must be a valid position in currentTank.Abilitys, and the category ID
            // and tank ID are set before the panel is activated.
            if (skillPoint > 0)
            {
                var skillLevelUpPanelController = this.skillLevelUpPanel.gameObject.GetComponent<SkillLevelUpPanel>();
                skillLevelUpPanelController.currentAbilityCategoryID = this.currentTank.Abilitys[abilityIndex];
                skillLevelUpPanelController.currentTankID = this.currentTank.ID;
                this.skillLevelUpPanel.gameObject.SetActive(true);
            }
            else
            {
                TipsManager.Show("升级坦克获得技能点！");
            }
            playSoundEffect("sound-ui-opera");
        }

        /// <summary>
        /// The cost rises by 200 gold per level from 100 at level 1: level 1 costs 100, level 3
        /// costs 500 and level 9 costs 1700.
        /// </summary>
        private int GetLevelUpGlodCount(int level)
        {
            return 100 + (level - 1)*200;
        }

        /// <summary>
        /// 获取当前坦克技能点数量
        /// </summary>
        /// <returns></returns>
        private int GetTankSkillPoint()
        {
            // Gives 0 when there is no hero for the current tank.
            int skillPoint = 0;
            var user = GlobalManager.getUserData();
            if (user.Heros != null && user.Heros.Count > 0)
            {
                var hero = user.Heros.FirstOrDefault(a => a.ID == this.currentTank.ID);
                if (hero != null)
                {
                    skillPoint = hero.SkillPoint;
                }
            }
            return skillPoint;
        }

        /// <summary>
        /// 获取当前坦克级别
        /// </summary>
        /// <returns></returns>
        private int GetTankLevel()
        {
            // Gives 1 when there is no hero for the current tank.
            int level = 1;
            var user = GlobalManager.getUserData();
            if (user.Heros != null && user.Heros.Count > 0)
            {
                var hero = user.Heros.FirstOrDefault(a => a.ID == this.currentTank.ID);
                if (hero != null)
                {
                    level = hero.Level;
                }
            }
            return level;
        }

        /// <summary>
        /// 升级按钮点击处理
        /// </summary>
        public void LevelUpButtonClick()
        {
            playSoundEffect("sound-ui-opera");
            var user = GlobalManager.getUserData();
            if (user.Heros != null && user.Heros.Count > 0)
            {
                var hero = user.Heros.FirstOrDefault(a => a.ID == this.currentTank.ID);
                if (hero != null)
                {
                    // The price uses the level before the increase, and one click grants one level
                    // and one skill point. A stored level of 0 is first raised to 1, so that click
                    // ends on level 2.
                    var levelUpGoldCount = GetLevelUpGlodCount(hero.Level);
                    if (user.Gold >= levelUpGoldCount)
                    {
                        if (hero.Level == 0)
                        {
                            hero.Level = 1;
                        }
                        hero.Level += 1;
                        hero.SkillPoint += 1;
                        GlobalManager.AddGold(-levelUpGoldCount);
                        GlobalManager.saveUserData(user);
                        TipsManager.Show("+1级别 +1技能点");
                        // This method does not compare against MAX_LEVEL. RenderLevelUp disables
                        // the button at the cap, so it has to run after each level change.
                        RenderLevelUp();
                    }
                    else
                    {
                        TipsUtils.ShowConifrmPanel("金币不足,去购买？", () =>
                        {
                            MainUIController mainUI = UnityEngine.Object.FindObjectOfType<MainUIController>();
                            mainUI.ShowStorePanel();
                        }, () => { }, true);
                    }
                }
            }
        }

        /// <summary>
        /// 渲染升级部分
        /// </summary>
        private void RenderLevelUp()
        {
            var user = GlobalManager.getUserData();
            if (user.Heros != null && user.Heros.Count > 0)
            {
                var hero = user.Heros.FirstOrDefault(a => a.ID == this.currentTank.ID);
                if (hero != null)
                {
                    // A level of 0 is shown as 1. The change is made on the loaded user data and
                    // is not saved here.
                    if (hero.Level == 0)
                    {
                        hero.Level = 1;
                    }
                    if (hero.IsUnLocked)
                    {
                        // At MAX_LEVEL the cost panel is hidden and the button disabled. Below it,
                        // the button is re-enabled and the cost label shows the price for the
                        // current level.
                        if (hero.Level >= MAX_LEVEL)
                        {
                            this.levelUpGoldPanel.gameObject.SetActive(false);
                            this.btnLevelUp.enabled = false;
                            this.btnLevelUp.GetComponentInChildren<UnityEngine.UI.Text>().text = "满级";
                        }
                        else
                        {
                            this.levelUpGoldPanel.gameObject.SetActive(true);
                            this.btnLevelUp.enabled = true;
                            this.btnLevelUp.GetComponentInChildren<UnityEngine.UI.Text>().text = "升级";
                            var goldCount = GetLevelUpGlodCount(hero.Level);
                            this.txtLevelUpGoldCount.text = goldCount.ToString();
                        }
                    }
                    if(hero.IsUnLocked)
                    {
                        this.TankTitle.text = currentTank.Title + "  等级:" + GetTankLevel();
                    }else
                    {
                        this.TankTitle.text = currentTank.Title;
                    }
                    // Replaces the plain bar scales from updateInfo with the level-adjusted ones.
                    updateInfoWithLevel(hero.Level);
                    txtSkillPointCount.text = "技能点数：" + hero.SkillPoint.ToString();
                }
            }
        }

        /// <summary>
        /// Scales the stat bars for a given level. Life, power and shot speed start at base times
        /// Tank.LEVEL_START_RATE and gain level/10 of 30% of base. At level 5 with Life 100 that is
        /// 100 × LEVEL_START_RATE + 15. Move speed starts at base times LEVEL_START_RATE_SPEED and
        /// climbs linearly, reaching exactly the base value at level 10.
        /// </summary>
        public void updateInfoWithLevel(int level)
        {

            if (maxLife > 0 && maxMoveSpeed > 0 && maxShootSpeed > 0)
            {
                var levelLife = currentTank.Life * Tank.LEVEL_START_RATE + ((float)(level) / 10f) * (currentTank.Life * 0.3f);
                var levelPower = currentTank.Power * Tank.LEVEL_START_RATE + ((float)(level) / 10f) * (currentTank.Power * 0.3f);
                var levelMove = currentTank.MoveSpeed * Tank.LEVEL_START_RATE_SPEED + ((float)(level) / 10f) * (currentTank.MoveSpeed * (1 - Tank.LEVEL_START_RATE_SPEED));
                var levelShoot = currentTank.ShootSpeed * Tank.LEVEL_START_RATE + ((float)(level) / 10f) * (currentTank.ShootSpeed * 0.3f);

                lifeInfo.transform.localScale = new Vector3(levelLife / (float)maxLife, 1, 1);
                powerInfo.transform.localScale = new Vector3(levelPower / (float)maxPower, 1, 1);
                moveSpeedInfo.transform.localScale = new Vector3(levelMove / (float)maxMoveSpeed, 1,1);
                shootSpeedInfo.transform.localScale = new Vector3(levelShoot / (float)maxShootSpeed, 1, 1);
            }
        }
    }
}
