/*
 * One store entry holding its charge point ID and display fields. Buy pays according to the charge
 * point's currency. Gold or gems are checked and deducted here, real money goes to the purchase
 * callback set by SetProduct or MiguSetProduct, and ads are shown through AdsMain.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using BelvoTix;
using System;

public class StorePanelItem : MonoBehaviour
{
	[System.NonSerialized]
	public int chargePointID;

	public Text txtTitle;

	public Image image;

	public Text txtDes;

	public Text txtPrice;

	public Text labRepeat;

	public int chargeCategory;

	private string m_ProductID;

	private Action<string> m_PurchaseCallback;
	public Purchaser purchaser;
    public Image btnIcon;
    /// <summary>
    /// 移动设置产品信息
    /// </summary>
    /// <param name="pId"></param>
    /// <param name="purchaseCallback"></param>
	public void MiguSetProduct(string pId, Action<string> purchaseCallback)
	{
		m_ProductID = pId;
		m_PurchaseCallback = purchaseCallback;
		btnIcon.gameObject.SetActive(false);
	}
	public void SetProduct (Product p, Action<string> purchaseCallback)
	{
		// Replaces the configured price with the localized price string from the Unity IAP
		// product.
		txtPrice.text = p.metadata.localizedPriceString;
		m_ProductID = p.definition.id;
		m_PurchaseCallback = purchaseCallback;
		btnIcon.gameObject.SetActive(false);
	}

	public void SetPendingTime (int secondsRemaining)
	{
	}

	public void Buy ()
	{
		ChargePointData data = GameData.getSingleData<ChargePointData>(chargePointID);
		if (data != null) {
			UserData userdata = GlobalManager.getUserData ();
			double price = data.Price;
			switch ((CurrentCategory)data.CurrencyCategory) {
			case CurrentCategory.Gold://金币
				// The price is compared as a double but deducted after truncation to int.
				if (userdata.Gold >= price) {
					GlobalManager.AddGold (-(int)price);
					purchaser.PaySuccess (data);
				} else {
					// An insufficient balance shows a localized text by id and buys nothing.
					TipsManager.Show (GameData.getText ("60"));
				}
				break;
			case CurrentCategory.Gem://宝石
				if (userdata.CurrencyGem >= price) {
					GlobalManager.AddCurrencyGem (-(int)price);
					purchaser.PaySuccess (data);
				} else {
					TipsManager.Show (GameData.getText ("226"));
				}
				break;
			case CurrentCategory.RMB://真钱
				// Nothing happens unless a product ID and a callback were set, so the real-money
				// path needs SetProduct or MiguSetProduct first.
				if (this.m_PurchaseCallback != null && !string.IsNullOrEmpty(this.m_ProductID)) {
					this.m_PurchaseCallback (this.m_ProductID);
				}
				break;
			case CurrentCategory.Ads://广告
				if (AdsMain.isLoad) {
					// Records on AdsMain that the ad came from the store and which charge point it
					// belongs to.
					AdsMain.adsCategory = ADSSceneCategory.Store;
					AdsManager.ShowAds ();
					AdsMain.chargePointID = this.chargePointID;
				} else {
					TipsManager.Show ("广告加载中!");
				}
				break;
			default:
				break;
			}
		}
	}

	/// <summary>
	/// Turns the entry into an ad offer by hiding the price and showing btnIcon instead.
	/// </summary>
	internal void SetAdsProduct (ChargePointData data)
	{
		this.txtTitle.text = data.Title;
		this.txtDes.text = data.Description;
		this.txtPrice.gameObject.SetActive (false);
		this.btnIcon.gameObject.SetActive (true);
	}
}
