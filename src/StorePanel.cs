/*
 * Rebuilds the store list each time the panel is enabled. It creates one item per charge point,
 * except one-time offers the user has already bought.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using BelvoTix;
using System;

public class StorePanel : BelvoTix.MonoBehaviourBase
{
	public Transform content;
	public GameObject storePanelItemPrefab;
	/// <summary>
	/// Assigned from outside, as the skill upgrade panel does to refresh itself after a purchase.
	/// </summary>
	public Action onBuySuccess;

	void Start ()
	{
		
	}
	
	void OnEnable ()
	{
		InitList ();
	}

	/// <summary>
	/// 创建BUY项
	/// </summary>
	public void InitList ()
	{   
		// Old items are removed first so that repeated enables do not stack duplicates.
		GameObjectEx.RemoveAllChildren (this.content.gameObject);
		List<ChargePointData> all = GameData.getAllData<ChargePointData> ();
		UserData userData = GlobalManager.getUserData ();
		foreach (ChargePointData data in all) {
			if (!data.IsRepeat) {
				if (userData.BoughtNotRepeatChargePoint != null && userData.BoughtNotRepeatChargePoint.Contains (data.ID)) {
					continue;
				}
			}
			var obj = GameObject.Instantiate<GameObject> (this.storePanelItemPrefab,this.content);
			StorePanelItem shopitem = obj.GetComponent<StorePanelItem> ();
			
			shopitem.txtTitle.text = data.Title;
			shopitem.image.sprite = Resources.Load<Sprite> (data.Image);
			shopitem.txtDes.text = data.Description;
			// Prices are stored in hundredths, and dividing by 100d keeps the fraction, so 650
			// shows as ¥6.5.
			shopitem.txtPrice.text = "¥" + (data.Price / 100d);
			shopitem.chargePointID = data.ID;
			if (!data.IsRepeat) {
				shopitem.labRepeat.gameObject.SetActive (true);
			} else {
				shopitem.labRepeat.gameObject.SetActive (false);
			}
		}
	}

	public void Return ()
	{
		this.gameObject.SetActive (false);
		playSoundEffect ("sound-ui-opera");
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
	private delegate void EndAction();
}
