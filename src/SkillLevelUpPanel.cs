/*
 * Shows and upgrades one ability category's skill level for one tank. OnEnable reads the tank's
 * stored level and skill points to fill the labels. LevelUp spends one skill point and
 * 50*(level+1) shards, raises the level through LevelUpHandle, then reruns OnEnable and refreshes
 * the tank select panel. When shards or points run short, it offers the store and reloads this
 * panel after a purchase. Each helper reads user data through GlobalManager and saves after
 * changing it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using BelvoTix;

public class SkillLevelUpPanel : BelvoTix.MonoBehaviourBase
{
	/// <summary>
	/// Not serialized, so it must be set from code before the panel is enabled, because OnEnable
	/// looks up the category data with it.
	/// </summary>
	[System.NonSerialized]
	public int currentAbilityCategoryID;

	public int currentTankID;

	public Image iconImage;

	public Text txtSkillLevel;

	public Text txtShardCount;

	public Text txtLast;

	public Button btnLevel;

	public Text txtPointCount;

	public Text txtLastPointCount;

	void Start ()
	{
	}

	void OnEnable ()
	{
		UserData userData = GlobalManager.getUserData ();
		AbilityCategoryData abilityCategoryData = GameData.getSingleData<AbilityCategoryData> (currentAbilityCategoryID);
		Sprite s = Resources.Load<Sprite> (abilityCategoryData.PicName);
		iconImage.sprite = s;

		int level = GetTankSkillLevel ();
		int point = GetTankSkillPoint ();
		this.txtSkillLevel.text = level.ToString ();
		// The upgrade cost in shards grows with the level: level 0 costs 50 and level 2 costs 150.
		txtShardCount.text = (50 * (level + 1)).ToString ();
		txtLast.text = "剩余:" + userData.ShardCount.ToString () + "个";
		txtLastPointCount.text = "剩余:" + point.ToString () + "个";
		// Level 3 is treated as the cap, so the button is labelled as maxed and disabled.
		if (level == 3) {
			btnLevel.GetComponentInChildren<Text> ().text = "满级";
			btnLevel.enabled = false;
		} else {
			btnLevel.GetComponentInChildren<Text> ().text = "提升";
            btnLevel.enabled = true; 
		}
	}

	private int GetTankSkillPoint ()
	{
		// Stays 0 when the user has no heroes or none with currentTankID.
		int res = 0;
		UserData userData = GlobalManager.getUserData ();

		if (userData.Heros != null && userData.Heros.Count > 0) {
			var userHeroData = userData.Heros.FirstOrDefault (a => a.ID == this.currentTankID);

			if (userHeroData != null) {
				res = userHeroData.SkillPoint;
			}
		}

		return res;
	}

	/// <summary>
	/// 增加技能点
	/// </summary>
	/// <param name="point">Point.</param>
	private void AddSkillPoint (int point)
	{
		UserData userData = GlobalManager.getUserData ();

		if (userData.Heros != null && userData.Heros.Count > 0) {
			var userHeroData = userData.Heros.FirstOrDefault (a => a.ID == this.currentTankID);

			if (userHeroData != null) {
				// Point may be negative, and LevelUp passes -1 to spend one. Nothing is saved when
				// no hero matches.
				userHeroData.SkillPoint += point;
				GlobalManager.saveUserData (userData);
			}
		}
	}

	/// <summary>
	/// 获得技能等级
	/// </summary>
	/// <returns>The tank skill level.</returns>
	private int GetTankSkillLevel ()
	{
		// A tank with no record for this category counts as level 0.
		int level = 0;
		UserData userData = GlobalManager.getUserData ();

		if (userData.Heros != null && userData.Heros.Count > 0) {
			var userHeroData = userData.Heros.FirstOrDefault (a => a.ID == this.currentTankID);

			if (userHeroData != null) {
				var skillLevels = userHeroData.SkillLevels;

				if (skillLevels != null && skillLevels.Count > 0) {
					var skillLevel = skillLevels.FirstOrDefault (a => a.AbilityCategoryID == this.currentAbilityCategoryID);
				
					if (skillLevel != null) {
						level = skillLevel.Level;
					} 
				}
			}
		}

		return level;
	}

	/// <summary>
	/// Raises the level in one of three ways. An existing entry is incremented. A non-empty list
	/// without this category gets a new entry at level 1. A null or empty list is rebuilt with
	/// every category at level 0, this one is raised to 1, and the list is given to the hero only
	/// if the category was found.
	/// </summary>
	private void LevelUpHandle ()
	{
		UserData userData = GlobalManager.getUserData ();

		if (userData.Heros != null && userData.Heros.Count > 0) {
			var userHeroData = userData.Heros.FirstOrDefault (a => a.ID == this.currentTankID);

			if (userHeroData != null) {
				var skillLevels = userHeroData.SkillLevels;
			
				if (skillLevels != null && skillLevels.Count > 0) {
					var skillLevel = skillLevels.FirstOrDefault (a => a.AbilityCategoryID == this.currentAbilityCategoryID);
				
					if (skillLevel != null) {
						skillLevel.Level += 1;
						GlobalManager.saveUserData (userData);
					} else {
						TankSkillLevel ts = new TankSkillLevel ();
						ts.AbilityCategoryID = this.currentAbilityCategoryID;
						ts.Level = 1;
						skillLevels.Add (ts);
						GlobalManager.saveUserData (userData);
					}
				} else {
					//初始化
					var abilities = GameData.getAllData<AbilityCategoryData> ();
					skillLevels = new List<TankSkillLevel> ();
				
					foreach (var item in abilities) {
						skillLevels.Add (new TankSkillLevel { AbilityCategoryID = item.ID, Level = 0 });
					}
					var skillLevel = skillLevels.FirstOrDefault (a => a.AbilityCategoryID == this.currentAbilityCategoryID);
					if (skillLevel != null) {
						skillLevel.Level += 1;
						userHeroData.SkillLevels = skillLevels;
					}
					GlobalManager.saveUserData (userData);
				}
			}
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}

	public void ClosePanel ()
	{
		gameObject.SetActive (false);
	}

	public void LevelUp ()
	{
		int level = GetTankSkillLevel ();
		this.txtSkillLevel.text = level.ToString ();
		// The cost uses the level before the upgrade, so going from 1 to 2 costs 100 shards.
		int shardCount = 50 * (level + 1);
		UserData userData = GlobalManager.getUserData ();
		int point = GetTankSkillPoint ();
		if (userData.ShardCount >= shardCount && point > 0) {
			LevelUpHandle ();
			AddSkillPoint (-1);
			GlobalManager.AddShareCount (-shardCount);
			// Rerunning OnEnable refreshes the level, the cost and the remaining counts after the
			// change.
			OnEnable ();
			TankSelectPanelUIController uictroller = FindObjectOfType<TankSelectPanelUIController> ();
			if (uictroller != null) {
				uictroller.RefreshSkillPanel ();
				uictroller.RefreshSkillPoint ();
			}
			TipsManager.Show ("级别+1");
		} else {//充值碎片
            TipsUtils.ShowConifrmPanel("材料不足,去购买？", () => {

                MainUIController uictroller = FindObjectOfType<MainUIController>();
                uictroller.ShowStorePanel();
                GameObject store = uictroller.storePanel;
                if (store != null)
                {
                    StorePanel sp = store.GetComponent<StorePanel>();
                    // This refreshes the panel only while it is still active in the hierarchy.
                    sp.onBuySuccess = () =>
                    {
                        if (this.gameObject.activeInHierarchy)
                        {
                            OnEnable();
                        }
                    };

                }
            }, () => { });
		}
		playSoundEffect("sound-ui-opera");
	}
}
