/*
 * A choice button in the base-ability picker. Clicking it hides the picker, raises the chosen base
 * ability on the controlled tank by one level, and applies that ability. Afterwards it shows the
 * restore panel and, if the picker still has showCount left, opens the picker again with fresh
 * choices.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class BaseAbilityButton : MonoBehaviourBase
    {
        public Text txtTitle;
        public Image icon;
        [System.NonSerialized]
        public int ID;
        UIControllerExtend uce;
        ControllerBase cb;

        // Start is called before the first frame update
        void Start()
        {
            uce = GameObject.Find("UI").GetComponent<UIControllerExtend>();
            // Without a "Controller" object, cb stays null and a click only closes the picker and
            // updates the panels.
            if (GameObject.Find("Controller"))
            {
                cb = GameObject.Find("Controller").GetComponent<ControllerBase>();
            }
        }

        // Update is called once per frame
        void Update()
        {

        }

        public void Click()
        {
            uce.baseAbilityPanel.SetActive(false);
            if (cb != null && cb.character != null)
            {
                //找到当前对象对应得位置，+1
                //找到对应角色
                Tank tank = cb.character.GetComponent<Tank>();
                // BaseAbilityPanel.LoadButtons sets ID from the tank's baseAbilityDic keys, so the
                // indexer updates an existing entry holding the ability's level.
                tank.baseAbilityDic[ID] += 1;
                tank.AbilityHandle(ID);
            }

            playSoundEffect("sound-ui-opera");
            //关闭之后，查看是否还有显示的机会，如果有显示
            GameObject ui = GameObject.Find("UI");
            // The restore panel slides up from y -110 to y 110 over 0.5 seconds.
            if (ui != null)
            {
                UIControllerExtend uce = ui.GetComponent<UIControllerExtend>();
                if (uce != null & uce.restorePanel != null)
                {
                    uce.restorePanel.SetActive(true);
                    AnimSystem.UguiMove(uce.restorePanel, new Vector3(0, -110, 0), new Vector3(0, 110, 0), 0.5f);
                }
            }
            // Show lowers showCount by one. With showCount at 1, the picker reopens once more and
            // then stays closed after the next click.
            if (uce.baseAbilityPanel != null)//为了解决静态数据问题
            {
                BaseAbilityPanel bap = uce.baseAbilityPanel.GetComponent<BaseAbilityPanel>();
                if (bap != null && bap.showCount > 0)
                {

                    bap.Show();
                }
            }
        }
    }
}
