/*
 * A picker that offers up to three random base abilities of the controlled tank for the player to
 * upgrade. Show activates the panel and slides it up, rebuilds the buttons, hides the restore
 * panel and lowers showCount. BaseAbilityButton.Click then applies the choice and calls Show again
 * while showCount stays positive.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace BelvoTix
{
    public class BaseAbilityPanel : MonoBehaviour
    {
        public GameObject baseAbilityButtonPrefabs;

        ControllerBase cb;
        [System.NonSerialized]
        public int showCount;//显示次数
        void Awake()
        {
            // A "Controller" object must exist when this panel wakes; LoadButtons still checks cb
            // for null.
            cb = GameObject.Find("Controller").GetComponent<ControllerBase>();
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void Show()
        {
            gameObject.SetActive(true);
            AnimSystem.UguiMove(gameObject, new Vector3(0, -110, 0), new Vector3(0, 110, 0), 0.5f);
            LoadButtons();
            //双重判断
            GameObject ui = GameObject.Find("UI");
            if (ui != null)
            {
                UIControllerExtend uce = ui.GetComponent<UIControllerExtend>();
                if (uce != null & uce.restorePanel != null)
                {
                    uce.restorePanel.SetActive(false);
                }
            }
            // showCount is lowered on every call, so it can go below zero if Show is called when
            // no uses remain.
            showCount = showCount - 1;
        }

        private void LoadButtons()
        {
            List<int> idList = new List<int>();

            // Unity's Destroy takes effect at the end of the frame, so childCount stays fixed
            // during this loop and the old buttons sit beside the new ones until then.
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
            //过滤技能
            //1、保证该坦克没有的技能被选上（就是看看，坦克对应技能的数据，是击败相应几级）
            //2、技能等级不能是3
            if (cb != null && cb.character != null)
            {
                Tank tank = cb.character.GetComponent<Tank>();
                // Abilities at level 3 are excluded; a tank with entries {1:3, 2:0, 5:1} offers
                // only 2 and 5.
                List<KeyValuePair<int, int>> curTankBaseAbility = tank.baseAbilityDic.Where(a => a.Value != 3).ToList();

                // Each pick is removed from the candidates, so the IDs are distinct. Two
                // candidates give two buttons, and none leaves the panel empty.
                for (int i = 0; i < 3 && curTankBaseAbility.Count > 0; i++)
                {
                    int idx = Random.Range(0, curTankBaseAbility.Count);
                    idList.Add(curTankBaseAbility[idx].Key);
                    curTankBaseAbility.Remove(curTankBaseAbility[idx]);
                }
            }


            foreach (var ID in idList)
            {
                GameObject go = Instantiate(baseAbilityButtonPrefabs, transform);
                BaseAbilityButton b = go.GetComponent<BaseAbilityButton>();
                BaseAbilityData bbd = GameData.getSingleData<BaseAbilityData>(ID);
                b.txtTitle.text = bbd.Title;
                b.ID = ID;
                b.icon.sprite = Resources.Load<Sprite>(bbd.Image);
            }

        }
    }
}
