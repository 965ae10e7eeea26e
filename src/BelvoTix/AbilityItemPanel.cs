/*
 * One ability slot in the battle HUD. It tracks an ability category's level, lights the level
 * indicators, and lets the player fire or inspect the ability. AbilityPanel creates each slot and
 * calls RenderSkillByLevel for the starting level; levelUpButtonClick raises the level by one and
 * repeats the same steps. Both fetch the Ability for the category and level, then either enable
 * the button for instant-trigger abilities or execute upgrade-trigger abilities at once, and
 * register the ability on the local player's Unit. A LongPressOrClickEventTrigger routes taps to
 * abilityButtonClick, which enforces the cooldown, and routes long presses to slide the shared
 * skill info panel in and out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace BelvoTix
{
    public class AbilityItemPanel : MonoBehaviourBase
    {
        [NonSerialized]
        public int categoryID;
        [NonSerialized]
        public int level;
        [NonSerialized]
        public string description;//描述
        public Button levelUpButton;
        public Button abilityButton;
        public Image coolingImage;
        public Image icon;
        public Image bg;
        //激活后的颜色
        private Color activeColor;

        [NonSerialized]
        public Ability ability;

        public GameObject[] levelIndicators;//等级指示图标
        
        //信息面板对
        public GameObject battleSkillInfoPanel;
        /// <summary>
        /// The trigger is added in Awake so that it exists before Start registers the tap,
        /// long-press and release listeners on it.
        /// </summary>
        LongPressOrClickEventTrigger pressSrc;
        //长按事件添加到技能按钮上 abilityButton.gameObject.AddComponet
        void Awake()
        {
            pressSrc = abilityButton.gameObject.AddComponent<LongPressOrClickEventTrigger>();
        }
        void Start()
        {
            //注册 长按 短按 事件
            pressSrc.onLongPress.AddListener(() => {
                abilityButtonLongPress();
            });
            pressSrc.onClick.AddListener(() => {
                abilityButtonClick();
            });
            pressSrc.onLongReleash.AddListener(() => {
                abilityButtonLongPressRelease();
            });

            //找到信息面板
            UIControllerExtend uce =FindObjectOfType<UIControllerExtend>();

            // If no UIControllerExtend is found, battleSkillInfoPanel keeps its Inspector value,
            // and updateText skips the text update when that value is null.
            if (uce!=null)
            {
                battleSkillInfoPanel=uce.battleSkillInfoPanel;
            }
        }

        /// <summary>
        /// The constructor runs when Unity creates the component, so activeColor is set before
        /// Awake, Start or any render call.
        /// </summary>
        public AbilityItemPanel()
        {
            activeColor = new Color(0.2627451f, 0.9607843f, 0.043137256f);
        }

        //根据级别刷新技能
        public void RenderSkillByLevel()
        {
            // At level 0 the method returns early and leaves the greyed background and disabled
            // button that AbilityPanel.LoadButtons set.
            if (level >= 1)
            {
                coolingImage.gameObject.SetActive(false);
                bg.color = activeColor;
            }
            else
            {
                return;
            }

            // Colours indicators 0 to level-1; for example, level 2 lights the first two
            // indicators.
            for (int i = 0; i < level; i++)
            {
                levelIndicators[i].GetComponent<Image>().color = activeColor;
            }

            ability = Ability.getSingle(categoryID, level);

            // Instant-trigger abilities wait for a tap; upgrade-trigger abilities apply
            // immediately on each render or level-up.
            if (ability.AbilityCategory.TriggerScene == TriggerScene.即时触发)
            {
                abilityButton.enabled = true;

                LongPressOrClickEventTrigger lpoc = abilityButton.gameObject.GetComponent<LongPressOrClickEventTrigger>();
                lpoc.clickEnable = true;

            }
            else if (ability.AbilityCategory.TriggerScene == TriggerScene.升级触发)
            {
                ability.execute();
            }


            //每次升级释放后把技能对象加入 技能对象集合
            if (Tank.LocalPlayerInstance != null)
            {
                var unit = Tank.LocalPlayerInstance.GetComponent<Unit>();
                ability.ReleaseUnit = unit;
                //先移除存在的同类型技能；然后加入到技能集合
                Ability a = unit.Abilitys.FirstOrDefault(x => x.AbilityCategory.ID == this.categoryID);
                if (a != null)
                {
                    unit.Abilitys.Remove(a);
                }
                unit.Abilitys.Add(ability);
            }

            this.description = ability.Description;
            //技能升级后，刷新面板，隐藏所有级别提升按钮
            AbilityPanel ctrl = transform.GetComponentInParent<AbilityPanel>();
            // Every sibling's level-up button is hidden, so only one upgrade is taken per
            // ShowLevelUpButtons call.
            foreach (Transform t in ctrl.transform)
            {
                AbilityItemPanel curr = t.GetComponent<AbilityItemPanel>();
                curr.levelUpButton.gameObject.SetActive(false);
            }
        }

        public void levelUpButtonClick()
        {
            // The level is raised before indexing, so reaching level 1 lights indicator 0 and
            // reaching level 3 lights indicator 2.
            level++;

            if (level == 1)
            {
                //1级时，显示技能图标
                coolingImage.gameObject.SetActive(false);
                bg.color = activeColor;
            }

            levelIndicators[level - 1].GetComponent<Image>().color = activeColor;

            ability = Ability.getSingle(categoryID, level);

            if (ability.AbilityCategory.TriggerScene == TriggerScene.即时触发)
            {
                abilityButton.enabled = true;

                LongPressOrClickEventTrigger lpoc = abilityButton.gameObject.GetComponent<LongPressOrClickEventTrigger>();
                lpoc.clickEnable = true;

            }
            else if (ability.AbilityCategory.TriggerScene == TriggerScene.升级触发)
            {
                ability.execute();
            }

            //每次升级释放后把技能对象加入 技能对象集合
            if (Tank.LocalPlayerInstance != null)
            {
                var unit = Tank.LocalPlayerInstance.GetComponent<Unit>();
                ability.ReleaseUnit = unit;
                //先移除存在的同类型技能；然后加入到技能集合
                Ability a = unit.Abilitys.FirstOrDefault(x => x.AbilityCategory.ID == this.categoryID);
                if (a != null) {
                    unit.Abilitys.Remove(a);
                }
                unit.Abilitys.Add(ability);
            }

            this.description = ability.Description;

            //技能升级后，刷新面板，隐藏所有级别提升按钮
            var abilityPanel = transform.GetComponentInParent<AbilityPanel>();
            foreach (Transform element in abilityPanel.transform)
            {
                var item = element.GetComponent<AbilityItemPanel>();
                item.levelUpButton.gameObject.SetActive(false);
            }
            playSoundEffect("sound-ui-opera");
        }

        public void abilityButtonClick()
        {
            // The ability fires if it has never been released (ReleaseTime 0) or if more than
            // CoolingTime seconds have passed. For example, a release at 10.0 with a cooling time
            // of 5 allows the next one after 15.0.
            if (ability != null && ability.ReleaseTime == 0 || (Time.time - ability.ReleaseTime) > ability.CoolingTime)
            {
                // 释放能力时检查坦克是否死亡
                if (Tank.LocalPlayerInstance != null)
                {
                    var localPlayer = Tank.LocalPlayerInstance.GetComponent<Unit>();
                    // 玩家死亡状态下无法开启技能
                    if(localPlayer != null && localPlayer.IsProtection) return;
                    ability.ReleaseUnit = localPlayer;
                    ability.ReleaseTime = Time.time;
                    ability.execute();
                    // ReleaseTime is stamped before execute, and the cooling overlay is started
                    // with the same CoolingTime used by the check above.
                    var cooling = coolingImage.GetComponent<CoolingImage>();
                    cooling.coolingTime = ability.CoolingTime;
                    cooling.Show();
                }
            }
        }
        public void 
        abilityButtonLongPress()
        {
            updateText();
            // Slides the info panel from x 1576 to x 11 over 0.5 seconds; the release handler
            // plays the reverse move.
            AnimSystem.UguiMove(battleSkillInfoPanel, new Vector3(1576, 0, 0), new Vector3(11, 0, 0), 0.5f,onCompleted:null);
        }
        public void abilityButtonLongPressRelease()
        {
            AnimSystem.UguiMove(battleSkillInfoPanel, new Vector3(11, 0, 0), new Vector3(1576, 0, 0), 0.5f,onCompleted:null);
        }
        public void updateText()
        {
            if (battleSkillInfoPanel!=null)
            {
               AbilityCategoryData ac= GameData.getSingleData<AbilityCategoryData>(categoryID);
               BattleSkillInfoPanel btp= battleSkillInfoPanel.GetComponent<BattleSkillInfoPanel>();
               btp.txtTitle.text=ac.Title;
               
               string str = string.Empty;

                // Lists levels 1 to 3, matching the top level that AbilityPanel.ShowLevelUpButtons
                // allows.
                for (var i = 1; i <= 3; i++)
                {
                   
                    var item = Ability.getSingle(categoryID, i);
                    str += $"<b><color=green>[Lv{i}]</color></b> {item.Description} \r\n\r\n";
                }
                btp.txtDes.text=str;
            }
        }
    }
}
