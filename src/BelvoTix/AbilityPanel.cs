/*
 * Builds one AbilityItemPanel per ability category for a tank and later offers level-up buttons on
 * those items. LoadButtons instantiates the prefab under this transform, sets the starting level
 * from SkillPanel.GetTankSkillLevel, applies the icon and a grey background, then lets each item
 * render its level. ShowLevelUpButtons reveals and pulses the button on every item below level 3.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class AbilityPanel : MonoBehaviour
    {
        public GameObject abilityItemPrefabs;

        public void LoadButtons(List<int> abilitys, int tankID)
        {
            foreach (var categoryID in abilitys)
            {
                AbilityCategoryData data = GameData.getSingleData<AbilityCategoryData>(categoryID);
                GameObject go = Instantiate(abilityItemPrefabs, transform);
                AbilityItemPanel item = go.GetComponent<AbilityItemPanel>();
                item.categoryID = data.ID;
                // The level must be set before RenderSkillByLevel runs below, because that call
                // reads it.
                item.level = SkillPanel.GetTankSkillLevel(data.ID, tankID);
                item.levelUpButton.gameObject.SetActive(false);

                Sprite sprite = Resources.Load<Sprite>(data.PicName);
                item.icon.sprite = sprite;
                item.coolingImage.GetComponent<Image>().sprite = sprite;

                // The grey background and disabled button are the locked look; RenderSkillByLevel
                // replaces them when the level is 1 or more.
                item.bg.color = new Color(0.42745098f, 0.42745098f, 0.42745098f);
                item.abilityButton.enabled = false;
                item.RenderSkillByLevel();
            }
        }

        public void ShowLevelUpButtons()
        {
            foreach (Transform element in transform)
            {
                var item = element.GetComponent<AbilityItemPanel>();
                // Items already at level 3 get no button, so 3 is the highest level reachable.
                if (item.level < 3)
                {
                    item.levelUpButton.gameObject.SetActive(true);
                    // Animates the button size between 70 and 90 in a ping-pong to draw attention.
                    AnimSystem.UguiSizeDelta(item.levelUpButton.gameObject, new Vector2(70f,70f), new Vector2(90f,90f), 0.5f, 0f, InterpType.OutBounce, false, RepeatType.PingPang, 10, null, null);
                }

            }
        }
    }
}
