/*
 * Shows the result of one supplies draw and grants it. Each enable uses up one draw from getCount,
 * then shows and applies the drawn item. The continue button either spins the luck panel again or
 * resets it once getCount reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace BelvoTix
{
	public class SuppliesGetPanel : MonoBehaviourBase
	{
		/// <summary>
		/// Remaining draws, assigned from code. OnEnable decrements it before showing a prize, so a
		/// value of 3 gives three reveals, and the third leaves 0 so Continue resets the luck
		/// panel.
		/// </summary>
		[System.NonSerialized]public int getCount;

		public Image iconImage;
	
		public Text txtDes;

		[System.NonSerialized]public SuppliesItemData thing;

		public GameObject suppliesLuckPanel;

		void Start ()
		{
	
		}
	
		void Update ()
		{
	
		}

		void OnEnable ()
		{
			getCount--;
			// A null item hides the icon, shows the fallback text and grants nothing.
			if (thing != null) {
				iconImage.gameObject.SetActive (true);
				Sprite s = Resources.Load<Sprite> (thing.ImageName);
				iconImage.sprite = s;
				txtDes.text = thing.Description;
				AddThing (thing);
			} else {
				iconImage.gameObject.SetActive (false);
				txtDes.text = "啥也没得到！";
			}
			playSoundEffect ("sound-ui-opera");
		}

		private void AddThing (SuppliesItemData thing)
		{
			ThingCategory category = thing.ThingCategory;
			switch (category) {
			case ThingCategory.Gold:
				GlobalManager.AddGold (thing.ThingCount);
				break;
			case ThingCategory.Gem:
				GlobalManager.AddCurrencyGem (thing.ThingCount);
				break;
			case ThingCategory.Shard:
				GlobalManager.AddShareCount (thing.ThingCount);
				break;
			case ThingCategory.Tank:
					// The hero ID is unboxed from Remarks, so tank prizes need a boxed int there.
					// User data is saved even when no hero matches.
					int tankID=(int)thing.Remarks;
					UserData userData =  GlobalManager.getUserData();
					UserHeroData heroData = userData.Heros.FirstOrDefault(h=>h.ID==tankID);
					if (heroData!=null) {
						heroData.IsUnLocked=true;
					}
					GlobalManager.saveUserData(userData);
				break;
			default:
				break;
			}
		}

		public void ContinueButtonClick ()
		{
			this.gameObject.GetComponent<UIPanelBase> ().Hide (false);
			if (getCount == 0) {
				SuppliesLuckPanel luckPanel = suppliesLuckPanel.GetComponent<SuppliesLuckPanel> ();
				if (luckPanel != null) {
					luckPanel.loadingPanel.SetActive (false);
					luckPanel.RecoveDefaultState ();
				}
			} else {
				// Any count other than exactly 0 spins the wheel again after half a second.
				base.Invoke ("ShowAgain", 0.5f);
			}
		}

		private void ShowAgain ()
		{
			SuppliesLuckPanel luckPanel = suppliesLuckPanel.GetComponent<SuppliesLuckPanel> ();
			if (luckPanel != null) {
				luckPanel.RotateLuckPanel ();
			}
		}
	}
}
