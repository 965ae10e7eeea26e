/*
 * Sub-panel that previews an unlockable tank color. showPanel tints the given tank, fills in the
 * price and texts, and remembers colorId, price and the ColorSelectItem the request came from.
 * Unlock first asks for confirmation; tryToUnlockColor then checks gold, records the color,
 * deducts the price, saves, and notifies both onUnlocked and the originating item. Cancel hides
 * the panel and raises onCanceled. showPanel must run first, because unlocking relies on the price
 * and target it stores.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace BelvoTix
{
    public class ColorPreviewPanelController : UIPanelBase
    {

        private GameObject tankDisplayObj;

        private int colorId;
        private int price;
        private ColorSelectItem target;
        public System.Action onCanceled;
        public System.Action<int> onUnlocked;

        public Text costText;
        public Button btnBack;
        public Text title;

        /// <summary>
        /// 测试界面上坦克的颜色
        /// </summary>
        /// <param name="tank"></param>
        /// <param name="color"></param>
        /// <param name="colorId"></param>
        /// <param name="price"></param>
        /// <param name="target"></param>
        public void showPanel(GameObject tank, Color color, int colorId, int price, ColorSelectItem target)
        {
            //该界面是个子界面，无论该界面在什么状态，都立马显示出来
            Show();
            this.tankDisplayObj = tank;
            this.colorId = colorId;
            this.price = price;
            this.target = target;
            // The tank is only tinted through TankDisplay; the saved colors are unchanged until an
            // unlock succeeds.
            tankDisplayObj.GetComponent<TankDisplay>().SetTankColor(color);
            costText.text = this.price.ToString();
            title.text = GameData.getText("65");
            btnBack.transform.Find("Text").GetComponent<Text>().text = GameData.getText("62");
        }

        /// <summary>
        /// 取消按钮事件
        /// </summary>
        public void onCancelClicked()
        {
            Hide();

            if (onCanceled != null)
            {
                onCanceled();
            }
        }

        /// <summary>
        /// 解锁按钮事件
        /// </summary>
        public void onUnlockClicked()
        {
           
            // The price is formatted into text 104, and only confirming the dialog runs
            // tryToUnlockColor.
            ShowConifrmPanel(string.Format( GameData.getText("104"), price), () => {tryToUnlockColor(); });
        }

        /// <summary>
        /// 尝试
        /// </summary>
        private void tryToUnlockColor()
        {
            UserData userData = GlobalManager.getUserData();
            //金币不足
            if (userData.Gold < price)
            {
                // When gold is short, nothing is changed. Confirming opens the store through the
                // first MainUIController found; cancelling does nothing.
                TipsUtils.ShowConifrmPanel("金币不足,去购买？",
                () => {                                               //跳转到商店界面
                    var mainUIController = GameObject.FindObjectOfType<MainUIController>();
                    mainUIController.ShowStorePanel();
                },
                () => { return; });
                return;
            }

            //初始化颜色列表
            if (userData.Colors == null)
            {
                // The list is created on the first unlock so that Add has something to add to.
                userData.Colors = new List<int>();
            }
            userData.Colors.Add(colorId);
            // A negative amount deducts the price: 500 gold with a price of 300 leaves 200.
            GlobalManager.AddGold(-price);
            GlobalManager.saveUserData(userData);
            // The panel hides before the callbacks run. target.showAsUnlock comes last so the
            // originating list item updates to its unlocked look.
            Hide(true);
            if (onUnlocked != null)
            {
                onUnlocked(colorId);
            }
            //若是购买了颜色
            TipsManager.Show(GameData.getText("61"));
            target.showAsUnlock();
        }
    }
}
