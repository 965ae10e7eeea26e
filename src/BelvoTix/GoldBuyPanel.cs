/*
 * Builds the gold store, where gems are exchanged for gold. The constructor fills five fixed
 * offers. Start sets the localized title and spawns a GoldBuyPanelItem row for each offer, passing
 * the icon, label, gold amount and gem cost. The row performs the exchange.
 */
using System.Collections.Generic;
using GemTD_API;
using GemTD_API.Communication.Response;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    /// <summary>
    /// One offer: goldCount is gained, gemCount is spent, and description is the label text.
    /// </summary>
    public class GoldBuyPanelItemModel
    {
        public string imageName;
        public string description;
        public int goldCount;
        public int gemCount;

        public GoldBuyPanelItemModel()
        {
        }
    }

    public class GoldBuyPanel : MonoBehaviourBase
    {
        public Text txtTitle;
        public List<GoldBuyPanelItemModel> items;
        public GameObject goldBuyItemPrefabs;
        public GameObject contenPanel;

        public GoldBuyPanel()
        {
            List<GoldBuyPanelItemModel> items = new List<GoldBuyPanelItemModel>();
            // All five offers use the same rate of 100 gold per gem, from 1 gem for 100 gold up to
            // 50 gems for 5000.
            items.Add(new GoldBuyPanelItemModel
            {
                imageName = "icon_coin_01",
                description = "100",
                goldCount = 100,
                gemCount = 1
            });
            items.Add(new GoldBuyPanelItemModel
            {
                imageName = "icon_coin_02",
                description = "500",
                goldCount = 500,
                gemCount = 5
            });
            items.Add(new GoldBuyPanelItemModel
            {
                imageName = "icon_coin_03",
                description = "1000",
                goldCount = 1000,
                gemCount = 10
            });
            items.Add(new GoldBuyPanelItemModel
            {
                imageName = "icon_coin_04",
                description = "2000",
                goldCount = 2000,
                gemCount = 20
            });
            items.Add(new GoldBuyPanelItemModel
            {
                imageName = "icon_coin_05",
                description = "5000",
                goldCount = 5000,
                gemCount = 50
            });
            this.items = items;
        }

        private void Start()
        {
            txtTitle.text = GameData.getText("174");
            initUI();
        }

        private void initUI()
        {
            foreach (var item in this.items)
            {
                var _g = GameObject.Instantiate(goldBuyItemPrefabs, Vector3.zero, Quaternion.identity);
                _g.transform.SetParent(contenPanel.transform, false);
                var _item = _g.GetComponent<GoldBuyPanelItem>();

                // Icons load from a different Resources folder than the gem store's; a missing
                // name leaves the sprite null.
                var asset = Resources.Load<Sprite>("Graphics/GUI Kit/06_Store/" + item.imageName);
                _item.iconImage.sprite = asset;
                _item.txtDes.text = item.description + " " + GameData.getText("175");
                // The button shows the gem cost, e.g. "10" for the 1000-gold offer, while the
                // label shows the gold amount.
                _item.buttonText.text = item.gemCount.ToString();
                _item.goldCount = item.goldCount;
                _item.gemCount = item.gemCount;
            }
        }

        public void Close()
        {
            this.gameObject.SetActive(false);
        }
    }
}
