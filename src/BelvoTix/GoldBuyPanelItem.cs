/*
 * Store row that trades gems for gold after a confirmation dialog. Its counts are set at runtime
 * by GoldBuyPanel and are not serialized.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class GoldBuyPanelItem : MonoBehaviourBase
    {
        public Image iconImage;
        public Text txtDes;
        public Text buttonText;
        [NonSerialized]
        public int goldCount;
        [NonSerialized]
        public int gemCount;

        private void Start()
        {
        }

        public void buyGold()
        {
            TipsUtils.ShowConifrmPanel(string.Format("确定花费{0}个宝石购买{1}金币？", gemCount, goldCount), () =>
            {
                var data = GlobalManager.getUserData();
                // The balance is checked when the player confirms. With 12 gems, the 10-gem offer
                // leaves 2 and adds 1000 gold; with 5 gems, only the shortage tip appears.
                if (data.CurrencyGem >= gemCount)
                {
                    GlobalManager.AddGold(goldCount);
                    GlobalManager.AddCurrencyGem(-gemCount);
                    TipsManager.Show("+" + goldCount + "金币！");
                }
                else
                {
                    TipsManager.Show("宝石不足！");
                }
            }, () =>
            {
            });
            this.playSoundEffect("sound-ui-opera");
        }
    }
}
