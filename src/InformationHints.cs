using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 引导提示信息
/// </summary>
public class InformationHints : MonoBehaviour
{
    /// <summary>
    /// Used only by AddRune, which forwards to it before advancing the hint step.
    /// </summary>
    public RuneSelectPanelController rspc;
    /// <summary>
    /// Hint overlays indexed by step; each guide method shows one index and hides another, so list
    /// order must match the step numbers used below.
    /// </summary>
    public List<GameObject> foctor=new List<GameObject>();
    void Start()
    {
        UserData userData = GlobalManager.getUserData();
        if (userData.TotalPlayCount == 0 && userData.InformationHints == 0)
        {
            // First launch with no finished guide: show step 0 and hide step 1.
            NoviceGuidelines(0, 1);
        }
        // The upgrade guide starts only after the first guide is done and the player holds at
        // least 100 gold and 50 shards.
        if (userData.InformationHints == 1 && userData.UpdateHints == 0 && userData.Gold >= 100 && userData.ShardCount >= 50)
        {
            UpgradeTankPanel();
        }
    }

    /// <summary>
    /// 新手引导
    /// </summary>
    /// <param name="sat"></param>
    /// <param name="end"></param>
    public void NoviceGuidelines(int sat, int end)
    {
        // Indexes past the list end are skipped, so 111 hides the previous step without showing
        // anything.
        if (sat <= foctor.Count - 1)
            foctor[sat].gameObject.SetActive(true);
        if (end <= foctor.Count - 1)
            foctor[end].gameObject.SetActive(false);
    }

    /// <summary>
    /// 坦克属性
    /// </summary>
    public void TankAttribute()
    {
        NoviceGuidelines(1, 0);
    }

    /// <summary>
    /// 坦克技能
    /// </summary>
    public void TankSkill()
    {
        NoviceGuidelines(2, 1);
    }

    /// <summary>
    /// 坦克选择
    /// </summary>
    public void Tank()
    {
        NoviceGuidelines(3, 2);
    }

    /// <summary>
    /// 坦克选择按钮
    /// </summary>
    public void TankChoice()
    {
        NoviceGuidelines(4, 3);
    }

    /// <summary>
    /// 符文按钮
    /// </summary>
    public void Mansion()
    {
        NoviceGuidelines(5, 4);
    }

    /// <summary>
    /// 符文面板
    /// </summary>
    public void MansionPanel()
    {
        NoviceGuidelines(6, 5);
    }

    /// <summary>
    /// 卡槽编号
    /// </summary>
    public void MansionNumber()
    {
        NoviceGuidelines(7, 6);
    }

    /// <summary>
    /// 确认按钮
    /// </summary>
    public void AddRune()
    {
        rspc.AddRune();
        // Confirming a rune jumps straight to step 10, skipping the inlay and synthesis steps 8
        // and 9.
        NoviceGuidelines(10, 7);
    }

    /// <summary>
    /// 符文镶嵌按钮
    /// </summary>
    public void MansionAddition()
    {
        NoviceGuidelines(8, 7);
    }

    /// <summary>
    /// 符文合成
    /// </summary>
    public void MansionSynthesis()
    {
        NoviceGuidelines(9, 8);
    }

    /// <summary>
    /// 返回
    /// </summary>
    public void ReturnGame()
    {
        NoviceGuidelines(10, 9);
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public void Battlegame()
    {
        NoviceGuidelines(11, 10);
    }

    /// <summary>
    /// 战斗结束
    /// </summary>
    public void BattlegameEnd()
    {
        UserData userData = GlobalManager.getUserData();
        // Marking the guide done stops Start from replaying it on the next launch.
        userData.InformationHints = 1;
        GlobalManager.saveUserData(userData);
        // 111 is out of range, so this only hides step 11 and ends the first guide.
        NoviceGuidelines(111, 11);
    }

    /// <summary>
    /// 领取
    /// </summary>
    public void UpgradeTankPanel()
    {
        NoviceGuidelines(12, 11);
    }

    /// <summary>
    /// 升级按钮界面
    /// </summary>
    public void UpgradeTank()
    {
        NoviceGuidelines(13, 12);
    }

    /// <summary>
    /// 坦克技能界面
    /// </summary>
    public void UpgradeTankSkill()
    {
        NoviceGuidelines(14, 13);
    }

    /// <summary>
    /// 坦克技能升级
    /// </summary>
    public void UpgradeTankSkillPanel()
    {
        NoviceGuidelines(15, 14);
    }
    /// <summary>
    /// 升级技能结束
    /// </summary>
    public void UpgradeTankSkillEnd()
    {
        NoviceGuidelines(16, 15);
    }

    /// <summary>
    /// 技能界面关闭
    /// </summary>
    public void CloseUpgradeTankSkillPanel()
    {
        NoviceGuidelines(17, 16);
    }

    /// <summary>
    /// 返回游戏界面
    /// </summary>
    public void ReturnGameInterface()
    {
        UserData userData = GlobalManager.getUserData();
        // Setting UpdateHints to 1 stops the upgrade guide from being offered again.
        userData.UpdateHints = 1;
        GlobalManager.saveUserData(userData);
        // Index 111 is out of range, so only step 17 is hidden.
        NoviceGuidelines(111, 17);
    }
}
