/*
 * Store screen that also acts as the Unity IAP listener. InitList rebuilds the item list from
 * ChargePointData, skips one-time points already bought, and gives each item either the MiGu path
 * (CurrencyCategory 3 with a ProductID) or SetAdsProduct. Store purchases start in BuyProductID
 * and come back through ProcessPurchase or OnPurchaseFailed; MiGu and ad completions arrive
 * through MiGuBuySuccess and AdsFinished. Every success path ends in PaySuccess, which shows a
 * reward notice. Its callback grants the items, records one-time buys, rebuilds the list and
 * raises StorePanel.onBuySuccess.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class Purchaser : MonoBehaviour, IStoreListener
{

    /// <summary>
    /// Both statics are set only in OnInitialized, and IsInitialized needs both to be non-null.
    /// </summary>
    public static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public GameObject content;
    public GameObject storePanelItemPrefab;
    public GameObject loadingPanel;
    public GameObject buttonPanel;
    /// <summary>
    /// Holds the items built by the last InitList; the category filters toggle these entries.
    /// </summary>
    public List<StorePanelItem> spi = new List<StorePanelItem>();
    public ScrollRect scrollView;

    void OnEnable()
    {
        // Every enable rebuilds the list from current save data.
        InitList(m_StoreController);
    }

    public void InitList(IStoreController controller)
    {
        GameObjectEx.RemoveAllChildren(content.gameObject);
        spi.Clear();
        // Resets the highlight to button 0, the button that AllMerchandiseDisplayed also selects.
        ButtonColorChange(0);
        List<ChargePointData> chargeList = GameData.getAllData<ChargePointData>();
        var userData = GlobalManager.getUserData();
        foreach (var charge in chargeList)
        {
            // A point is skipped only if it is non-repeatable and its ID is in the saved list. A
            // null list means no one-time buy was ever recorded, so everything is shown.
            if (!charge.IsRepeat          //不能重复购买
               && userData.BoughtNotRepeatChargePoint != null       //有购买过不可重复购买的项目
               )
            {
                if (userData.BoughtNotRepeatChargePoint.Contains(charge.ID))       //不能重复购买且已经购买过
                {

                    continue;
                }
            }
            var itemObj = Instantiate(storePanelItemPrefab, content.transform);
            var rankItem = itemObj.GetComponent<StorePanelItem>();
            rankItem.chargeCategory = charge.ChargeCategory;
            spi.Add(rankItem);
            // Image holds a Resources path taken from the charge point data.
            rankItem.image.sprite = Resources.Load<Sprite>(charge.Image);
            // A CurrencyCategory 3 point without a ProductID still gets its image and repeat
            // label, but no product, title or price.
            if (charge.CurrencyCategory == 3)
            {
                if (!string.IsNullOrEmpty(charge.ProductID))
                {
                    rankItem.MiguSetProduct(charge.ProductID,MiGuBuyProduct);
                    rankItem.txtTitle.text = charge.Title;
                    rankItem.txtDes.text = charge.Description;
                    // Price is stored in hundredths: 600 becomes "¥6" and 650 becomes "¥6.5".
                    rankItem.txtPrice.text = "¥" + (charge.Price / 100.0).ToString();
                }
            }
            else
            {
                rankItem.SetAdsProduct(charge);
            }
            rankItem.chargePointID = charge.ID;
            rankItem.purchaser = this;

            if (!charge.IsRepeat)               // 不是可重复购买的
            {
                rankItem.labRepeat.gameObject.SetActive(true);          //显示不可重复购买的标语
            }
            else
            {
                rankItem.labRepeat.gameObject.SetActive(false);
            }

        }
    }
    /// <summary>
    /// This callback is handed to items in InitList; it passes the product id straight on to
    /// MiGuBuySuccess.
    /// </summary>
    private void MiGuBuyProduct(string productId)
    {
        print("调取咪咕支付");
        MiGuBuySuccess(productId);
    }
    public void MiGuBuySuccess(string productId)
    {
        loadingPanel.SetActive(false);
        List<ChargePointData> chargeList = GameData.getAllData<ChargePointData>();
        // The first charge point whose ProductID matches is used.
        var chargePoint = chargeList.FirstOrDefault(a => a.ProductID == productId);
        PaySuccess(chargePoint);
    }
    //总支付成功事件
    public void PaySuccess(ChargePointData chargePoint)
    {
        // StorePanel is looked up now so the notice callback can raise its onBuySuccess.
        StorePanel storePanel = GameObject.FindObjectOfType<StorePanel>();
        //调取通知领取奖励界面
        RewardContent rewardContent = new RewardContent()
        {
            Title = GameData.getText("249"),
            Tip = chargePoint.Title,
            Icon = Resources.Load<Sprite>(chargePoint.Image)

        };
        // Granting, recording and refreshing all happen inside the callback handed to
        // RewardsNotifyManager.Show, not at the moment of payment.
        RewardsNotifyManager.Show(rewardContent, () =>
        {
            //获取充值点的奖励物品
            foreach (var thing in chargePoint.Things)
            {
                GlobalManager.AddThing(thing);
            }

            //如果是不可重复购买的充值点，记录购买
            if (chargePoint.IsRepeat == false)
            {
                //从存档中获取已经购买过的不可重新购买物品的列表
                UserData userData = GlobalManager.getUserData();
                if (userData.BoughtNotRepeatChargePoint == null)
                {
                    userData.BoughtNotRepeatChargePoint = new List<int>();
                }
                // The Contains check keeps an ID from being recorded twice.
                if (!userData.BoughtNotRepeatChargePoint.Contains(chargePoint.ID))
                {
                    userData.BoughtNotRepeatChargePoint.Add(chargePoint.ID);
                }
                GlobalManager.saveUserData(userData);
            }
            // Rebuilding reapplies the skip rule, so a just-bought one-time point drops out and
            // the highlight returns to button 0.
            OnEnable();
            if (storePanel.onBuySuccess != null)              // 购买成功回调函数  
            {
                storePanel.onBuySuccess();
            }
        });


       
    }

    /// <summary>
    /// Does nothing if both store references are already set.
    /// </summary>
    public void InitializePurchasing()
    {
        // 已经经过初始化。 
        if (IsInitialized())
        {
            return;
        }
        // 创建一个construction builder    
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        List<ChargePointData> chargeList = GameData.getAllData<ChargePointData>();

        //向charge Builder 中添加商品
        foreach (var charge in chargeList)
        {
            // Only CurrencyCategory 3 points are registered with the store, as consumables keyed
            // by ProductID.
            if (charge.CurrencyCategory == 3)                           // 充值类型游戏币为3
            {
                builder.AddProduct(charge.ProductID, ProductType.Consumable);           //和充值点的ProductID的对应消耗产品
            }
        }


        // Initialization is asynchronous; the result arrives in OnInitialized or
        // OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);                //依据商品信息初始化purchase系统
    }

    //查询该store是否已经初始化
    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyConsumable(string productId)
    {
        // Buy the consumable product using its general identifier. Expect a response either 
        // through ProcessPurchase or OnPurchaseFailed asynchronously.
        BuyProductID(productId);
    }



    public void BuyNonConsumable()
    {
    }


    public void BuySubscription()
    {
    }

    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                // The loading panel appears only when a purchase actually starts; ProcessPurchase
                // or OnPurchaseFailed hides it.
                loadingPanel.SetActive(true);
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
            // retrying initiailization.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }


    // 还原购买
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }


    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
        // The list is rebuilt once the store is ready, then loading is hidden.
        InitList(controller);
        loadingPanel.SetActive(false);
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        loadingPanel.SetActive(false);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // A consumable product has been purchased by this user.
        // 购买成功
        loadingPanel.SetActive(false);

        List<ChargePointData> chargeList = GameData.getAllData<ChargePointData>();
        // The store's product id is mapped back to a charge point through the same ProductID
        // registered in InitializePurchasing.
        var chargePoint = chargeList.FirstOrDefault(a => a.ProductID == args.purchasedProduct.definition.id);
        PaySuccess(chargePoint);

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
        // saving purchased products to the cloud, and when that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }


    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        loadingPanel.SetActive(false);
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public void AdsFinished(int chargePointID)
    {
        // The charge point is looked up by ID and granted before loading is hidden.
        ChargePointData chargePoint = GameData.getSingleData<ChargePointData>(chargePointID);
        PaySuccess(chargePoint);
        loadingPanel.SetActive(false);
    }

    // 显示激活所有商品。
    public void AllMerchandiseDisplayed()
    {
        if (spi.Count > 0)
        {
            foreach (var item in spi)
            {
                item.gameObject.SetActive(true);
            }
        }
        ButtonColorChange(0);
        // Scrolls the list back to its start after showing every item.
        scrollView.content.localPosition = Vector2.zero;
    }

    /// <summary>
    /// 激活商品的其中一种类型
    /// </summary>
    /// <param name="id"></param>
    public void PartialCategoryDisplayCommodities(int id)
    {
        if (spi.Count > 0)
        {
            foreach (var item in spi)
            {
                // Only items whose chargeCategory equals id stay active.
                if (item.chargeCategory == id)
                {
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
            // Button indexes are shifted by one because index 0 is the show-all button: id 2
            // highlights buttons[3].
            ButtonColorChange(id+1);
            scrollView.content.localPosition = Vector2.zero;
        }
    }

    public void ButtonColorChange(int label)
    {

        // Buttons come back in hierarchy order, and label indexes into that order.
        Button[] buttons = buttonPanel.GetComponentsInChildren<Button>();
        foreach (var item in buttons)
        {
            // All buttons turn grey first, so only the selected one stays white.
            item.GetComponent<Image>().color = new Color32(165, 165, 165, 255);
        }
        buttons[label].GetComponent<Image>().color = Color.white;
    }
}
