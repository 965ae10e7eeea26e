/*
 * Store row for one gem pack. buyGem asks for confirmation and, on confirm, adds gemCount to the
 * player's gems and shows a tip.
 */
using BelvoTix;
using System;
using UnityEngine;
using Productinfo;
using UnityEngine.Purchasing;
using UnityEngine.UI;
#pragma warning disable CS0618 // 类型或成员已过时


namespace BelvoTix
{
    public class GemBuyPanelItem : MonoBehaviourBase
    {
        public Image iconImage;
        public Text txtDes;
        public Text buttonText;
        [NonSerialized]
        public string productID;
        public int gemCount;
        public int price;

        void Start()
        {
        }

        public void buyGem()
        {
            TipsUtils.ShowConifrmPanel(string.Format("花费¥{0}购买{1}宝石？", price, gemCount), () =>
            {
                GlobalManager.AddCurrencyGem(gemCount);
                TipsManager.Show("+" + gemCount + "宝石!");

            }, () =>
            {
            });
            // The sound plays as soon as the dialog opens, not after the player confirms.
            this.playSoundEffect("sound-ui-opera");
        }
    }
}
