/*
 * Fourteen-day sign-in reward panel. The constructor builds one reward list per day. initUI turns
 * each day into a prefab item, dimming the days already claimed and animating the next one. Signin
 * grants the reward for the current streak position, advances the streak, wraps it to zero after
 * fourteen claims and saves the user data. GetThing picks the one reward a day's list yields, and
 * AddThing applies it. Both views index rewards by UserData.ContinuousSigninCount, so that counter
 * ties what is shown to what is granted.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
	public class SigninPanel : MonoBehaviourBase {

		public Text txtTitle;
		public GameObject content;
		public GameObject singinPanelItemPrefab;
		/// <summary>
		/// The outer index is the 0-based day of the streak; the inner list holds alternative
		/// rewards for that day, and GetThing chooses one of them.
		/// </summary>
		public List<List<SigninPanelItemModel>> items;
		// Use this for initialization
		public SigninPanel()
		{
			// Thirteen days have a single reward. The last day offers a tank whose Remarks carries
			// hero ID 4, with gems as the fallback once that tank is unlocked.
			items = new List<List<SigninPanelItemModel>>
			{
				new List<SigninPanelItemModel>{ new SigninPanelItemModel { ImageName = "Graphics/GUI Kit/06_Store/icon_coin_01", Description = "金币20个",ThingCategory = ThingCategory.Gold, ThingCount = 20, Remarks = null } },

				new List<SigninPanelItemModel>{ new SigninPanelItemModel { ImageName = "Graphics/UI/ui-icon-debris", Description = "碎片5个",ThingCategory = ThingCategory.Shard, ThingCount = 5, Remarks = null } },

				new List<SigninPanelItemModel>{ new SigninPanelItemModel { ImageName = "Graphics/GUI Kit/06_Store/icon_coin_01", Description = "金币88个",ThingCategory = ThingCategory.Gold, ThingCount = 88, Remarks = null } },

				new List<SigninPanelItemModel>{ new SigninPanelItemModel { ImageName = "Graphics/UI/ui-icon-debris", Description = "碎片8个",ThingCategory = ThingCategory.Shard, ThingCount =8, Remarks = null } },

				new List<SigninPanelItemModel>{ new SigninPanelItemModel { ImageName = "Graphics/GUI Kit/06_Store/icon_coin_01", Description = "金币100个",ThingCategory = ThingCategory.Gold, ThingCount = 100, Remarks = null } },

				new List<SigninPanelItemModel>{ new SigninPanelItemModel { ImageName = "Graphics/UI/ui-icon-debris", Description = "碎片12个",ThingCategory = ThingCategory.Shard, ThingCount = 12, Remarks = null } },

				new List<SigninPanelItemModel>{ new SigninPanelItemModel { ImageName = "Graphics/UI/ui-store-gems_1", Description = "宝石2个",ThingCategory = ThingCategory.Gem, ThingCount = 2, Remarks = null } },

				new List<SigninPanelItemModel>{ new SigninPanelItemModel { ImageName = "Graphics/GUI Kit/06_Store/icon_coin_01", Description = "金币200个",ThingCategory = ThingCategory.Gold, ThingCount = 200, Remarks = null } },

				new List<SigninPanelItemModel>{ new SigninPanelItemModel { ImageName = "Graphics/UI/ui-icon-debris", Description = "碎片20个",ThingCategory = ThingCategory.Shard, ThingCount = 20, Remarks = null } },

				new List<SigninPanelItemModel>{ new SigninPanelItemModel { ImageName = "Graphics/GUI Kit/06_Store/icon_coin_01", Description = "金币288个",ThingCategory = ThingCategory.Gold, ThingCount = 288, Remarks = null } },

				new List<SigninPanelItemModel>{ new SigninPanelItemModel { ImageName = "Graphics/GUI Kit/06_Store/icon_coin_01", Description = "金币300个",ThingCategory = ThingCategory.Gold, ThingCount = 300, Remarks = null } },

				new List<SigninPanelItemModel>{ new SigninPanelItemModel { ImageName = "Graphics/UI/ui-icon-debris", Description = "碎片30个",ThingCategory = ThingCategory.Shard, ThingCount = 30, Remarks = null } },

				new List<SigninPanelItemModel>{ new SigninPanelItemModel { ImageName = "Graphics/UI/ui-store-gems_1", Description = "宝石5个",ThingCategory = ThingCategory.Gem, ThingCount = 5, Remarks = null } },

				new List<SigninPanelItemModel>
				{
					new SigninPanelItemModel { ImageName = "Textures/UI/Shared/iconTank", Description = "电磁坦克",ThingCategory = ThingCategory.Tank, ThingCount = 1, Remarks = 4 },

					new SigninPanelItemModel { ImageName = "Graphics/UI/ui-store-gems_1", Description = "宝石10个",ThingCategory = ThingCategory.Gem, ThingCount = 10, Remarks = null }
				},
			};


		}
		void Start () {
		
			initUI ();

		}


		void initUI()
		{
			
			UserData data = GlobalManager.getUserData ();
			int signingCount = data.ContinuousSigninCount;

			int dayIndex = 0;//初始天数
			foreach (var thingItem in items) {

				SigninPanelItemModel itemModel = GetThing (thingItem);

				// A day whose list yields no reward is skipped without using up a day number, so
				// the labels stay consecutive.
				if (itemModel == null) {
					continue;
				}

				dayIndex++;

				GameObject item = GameObject.Instantiate (singinPanelItemPrefab, Vector3.zero, Quaternion.identity);

				item.transform.SetParent (this.content.transform, false);

				SigninPanelItem signingItem = item.GetComponent<SigninPanelItem> ();

				Sprite sp = Resources.Load<Sprite> (itemModel.ImageName);

				signingItem.iconImage.sprite = sp;

				signingItem.txtDay.text = "第" + dayIndex + "天";

				signingItem.txtDes.text = itemModel.Description;

				Animator animator = item.GetComponent<Animator> ();

				// With signingCount 3, days 1–3 are claimed and drawn at about 40% alpha. Day 4 is
				// the one to claim and plays its animation. Later days lose their Animator and
				// stay static.
				if (dayIndex <= signingCount) {

					item.GetComponent<Image> ().color = new Color(1, 1, 1, 100f / 255f);

					GameObject.Destroy (animator);

				}
				else if (dayIndex == signingCount + 1)
				{
					animator.Play ("SigninItemAnimation");

				}else
				{
					GameObject.Destroy (animator);

				}

			}
				
		}

		// Update is called once per frame
		void Update () {
		
		}

		public void Signin()
		{
			UserData data = GlobalManager.getUserData ();


			// The streak count is the 0-based index of today's rewards, so after three claimed
			// days this reads items[3], the fourth day's list.
			List<SigninPanelItemModel> items = this.items [data.ContinuousSigninCount];

			SigninPanelItemModel itemModel = GetThing (items);

			if (itemModel != null) {

				AddThing (itemModel);
				
			}
			else
			{
				Debug.LogError("没有获得签到的物品!");
			}

			// The counter wraps after the fourteenth claim, so the next streak starts again at day
			// one.
			data.ContinuousSigninCount++;
			data.CheckinTime = GlobalManager.serverDateStr;

			if (data.ContinuousSigninCount >= 14) {
				data.ContinuousSigninCount = 0;
			}

			GlobalManager.saveUserData (data);

			this.gameObject.GetComponent<UIPanelBase> ().Hide (false);

			playSoundEffect ("sound-ui-opera");
		}


		/// <summary>
		/// Returns the only entry of a one-item list. Otherwise it returns the first entry in
		/// order, but skips a tank entry when the user already has an unlocked hero with the ID in
		/// its Remarks. It returns null for a null or empty list, or when every entry is such a
		/// skipped tank.
		/// </summary>
		SigninPanelItemModel GetThing(List<SigninPanelItemModel> things)
		{
			
			UserData data = GlobalManager.getUserData ();
			SigninPanelItemModel itemModel = null;
			if (things != null && things.Count > 0) {
				if (things.Count == 1) {
					itemModel = things [0];
				}
				else
				{
					
					foreach (var thing in things) {
						if (thing.ThingCategory == ThingCategory.Tank) {

							// Remarks must hold a boxed int for this cast to succeed.
							int tankID = (int)thing.Remarks;

							//find the tank
							UserHeroData tankData = data.Heros.FirstOrDefault (a => a.IsUnLocked && a.ID == tankID);

							if (tankData == null) {
								itemModel = thing;
								break;
							} else {

								continue;

							}
						} else {
							itemModel = thing;
							break;
						}
					}

				}
			}

			return itemModel;
		}

		//增加物体
		void AddThing(SigninPanelItemModel thing)
		{
			// Currency rewards pass ThingCount to GlobalManager. A tank reward ignores ThingCount,
			// unlocks the hero whose ID is in Remarks, and saves the user data even when no hero
			// matches.
			switch (thing.ThingCategory) {
			case ThingCategory.Gold:
				
				GlobalManager.AddGold(thing.ThingCount);
				break;
			case ThingCategory.Gem:
				GlobalManager.AddCurrencyGem(thing.ThingCount);

				break;
			case ThingCategory.Shard:
				
				GlobalManager.AddShareCount (thing.ThingCount);
				break;
			case ThingCategory.Tank:
				UserData data = GlobalManager.getUserData ();

				int tankID = (int)thing.Remarks;

				//find the tank
				UserHeroData tankData = data.Heros.FirstOrDefault (h => h.ID == tankID);

				if (tankData != null) {
					tankData.IsUnLocked = true;
				}

				GlobalManager.saveUserData (data);
				break;
			}

		}

	}

	public class SigninPanelItemModel
	{
		public string ImageName { get; set; }

		public string Description { get; set; }

		public ThingCategory ThingCategory { get; set; }

		public int  ThingCount { get; set; }

		/// <summary>
		/// For Tank rewards this is the hero ID as a boxed int; it is null for the other rewards.
		/// </summary>
		public object Remarks {get;set;}

	}
}
