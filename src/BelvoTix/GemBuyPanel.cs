/*
 * Builds the gem store. The constructor fills a fixed catalogue of five gem packs. Start sets the
 * title and spawns one GemBuyPanelItem row per pack under the content panel, copying the product
 * ID, icon, label, gem count and price into it. The purchase itself happens in the row.
 */
using System.Collections.Generic;
using GemTD_API;
using GemTD_API.Communication.Request;
using GemTD_API.Communication.Response;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
#pragma warning disable CS0618 // 类型或成员已过时

namespace BelvoTix
{
    /// <summary>
    /// One gem pack: count is the gems granted, price is shown after ¥, and description is the
    /// label text.
    /// </summary>
    public class PurchaserItem
    {
        public string productID;
        public string imageName;
        public string description;
        public int count;
        public int price;

        public PurchaserItem()
        {
        }
    }

    public class GemBuyPanel : MonoBehaviour
    {
        public GameObject contenPanel;
        public GameObject gemBuyItemPrefabs;
        public List<PurchaserItem> purchaserItems;
        public Text txtTitle;

        public GemBuyPanel()
        {
            List<PurchaserItem> purchaserItems = new List<PurchaserItem>();
            // From the 12 pack upward, count exceeds price; for example, price 128 grants 160
            // gems. Description always matches count.
            purchaserItems.Add(new PurchaserItem { productID = "com.belvotix.tankbattle.gem.6", imageName = "ui-store-gems_1", description = "6", count = 6, price = 6 });
            purchaserItems.Add(new PurchaserItem { productID = "com.belvotix.tankbattle.gem.12", imageName = "ui-store-gems_2", description = "13", count = 13, price = 12 });
            purchaserItems.Add(new PurchaserItem { productID = "com.belvotix.tankbattle.gem.30", imageName = "ui-store-gems_3", description = "33", count = 33, price = 30 });
            purchaserItems.Add(new PurchaserItem { productID = "com.belvotix.tankbattle.gem.68", imageName = "ui-store-gems_4", description = "80", count = 80, price = 68 });
            purchaserItems.Add(new PurchaserItem { productID = "com.belvotix.tankbattle.gem.128", imageName = "ui-store-gems_5", description = "160", count = 160, price = 128 });
            this.purchaserItems = purchaserItems;
        }

        // Use this for initialization
        private void Start()
        {
            txtTitle.text = GameData.getText("173");
            InitProducts();
        }

        private void InitProducts()
        {
            foreach (var item in this.purchaserItems)
            {
                var _g = GameObject.Instantiate(gemBuyItemPrefabs, Vector3.zero, Quaternion.identity);
                _g.transform.SetParent(contenPanel.transform, false);
                var _item = _g.GetComponent<GemBuyPanelItem>();

                // Icons come from Resources under Graphics/UI by imageName; a missing asset yields
                // a null sprite.
                var asset = Resources.Load<Sprite>("Graphics/UI/" + item.imageName);
                _item.iconImage.sprite = asset;
                // The label is the count text followed by localized text 175, so "33" followed by
                // that text.
                _item.txtDes.text = item.description + " " + GameData.getText("175");
                _item.productID = item.productID;
                _item.buttonText.text = "¥" + item.price.ToString();
                _item.gemCount = item.count;
                _item.price = item.price;
            }
        }

        public void Close()
        {
            this.gameObject.SetActive(false);
        }
    }
}
