/*
 * Lists a tank's skill categories with their current levels. Pressing a category toggle slides in
 * an info panel that describes each level of that category. setData must run before any toggle is
 * pressed, because updateText reads the stored list at the selected index.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using DG.Tweening;
using BelvoTix;


/// <summary>
/// Display entry for one skill category. Desc is only counted, and that count sets how many levels
/// updateText lists.
/// </summary>
public class SkillDescData{
	
	public string Title;
	
	public List<string> Desc;

	public string PicName;
	
	public int CategoryID;
}

public class SkillPanel : MonoBehaviour
{
	public Text TitleText;
	public Text DescText;
	
	public List<SkillSelectToggle> skillToggles;

	private List<SkillDescData> _data; 

	public List<Image> icons;

	public List<Button> btns;
	private int index=0;

	public GameObject infoPanel;

	void Start ()
	{
		foreach(SkillSelectToggle toggle in skillToggles)
		{
			// Tag is used as the index into the data list, so toggles must be tagged from 0 to the
			// count minus one.
			toggle.onSelected = (int Tag) => {
				AnimSystem.UguiMove (infoPanel, new Vector3 (1192, 81, 0), new Vector3 (-12, 81, 0), 0.5f, 0, InterpType.OutQuart, false, RepeatType.Once, -1, null, null);
				index = Tag;
				updateText ();
			};
		}
	}

	public void setData(List<SkillDescData> data,TankData currentTank){
		_data = data;
		// icons and btns are indexed in step with data, so each needs at least data.Count entries.
		for (int i = 0; i < data.Count; i++) {
			icons [i].sprite = Resources.Load<Sprite> (data [i].PicName);
			int skilllevel = GetTankSkillLevel (data [i].CategoryID, currentTank.ID);
			icons [i].GetComponentInChildren<Text> ().text = skilllevel.ToString ();
			if (skilllevel == 3) {
				btns [i].GetComponentInChildren<Text> ().text = "满级";
				btns[i].enabled = false;
			}
			else {
				btns [i].GetComponentInChildren<Text> ().text = "提升";
				btns[i].enabled = true;
			}
		}
		updateText ();
	}

	/// <summary>
    /// 获得技能等级
    /// </summary>
    /// <param name="abilityCategoryID"></param>
    /// <param name="tankID"></param>
    /// <returns></returns>
	public static int GetTankSkillLevel (int abilityCategoryID, int tankID)
	{
		int level = 0;
		UserData userData = GlobalManager.getUserData ();
		
		if (userData.Heros != null && userData.Heros.Count > 0) {
			var userHeroData = userData.Heros.FirstOrDefault (a => a.ID == tankID);
			
			if (userHeroData != null) {
				var skillLevels = userHeroData.SkillLevels;
				
				if (skillLevels != null && skillLevels.Count > 0) {
					var skillLevel = skillLevels.FirstOrDefault (a => a.AbilityCategoryID == abilityCategoryID);
					
					if (skillLevel != null) {
						level = skillLevel.Level;
					} 
				}
			}
		}

		return level;
	}

	public void setSKillLevel(){

	}

	public void updateText(){
		TitleText.text=_data[index].Title;
		int categoryID = _data [index].CategoryID;
		string text =string.Empty;
		// Levels start at 1. With three Desc entries the text lists Lv1, Lv2 and Lv3, each taking
		// its description from Ability.getSingle for the category and that level.
		int level = 1;
		foreach(string desc in _data[index].Desc){
			Ability ability = Ability.getSingle(categoryID,level);
			text += string.Format ("<b><color=green>[Lv{0}]</color></b> {1} \r\n\r\n", level, ability.Description);

			level++;
		}
		DescText.text = text;
	}

	public void CloseSkillInfo(){
		// Reverses the slide from Start, moving the info panel from x -12 back to 1192.
		AnimSystem.UguiMove (infoPanel, new Vector3 (-12, 81, 0), new Vector3 (1192, 81, 0), 0.5f, 0, InterpType.OutQuart, false, RepeatType.Once, -1, null, null);
	}
}
