/*
 * Builds the achievement list shown in the panel. For each achievement record it creates an item,
 * works out its progress from the user's saved counters with getProgress, and looks up whether its
 * reward was already taken. It then sorts the items and attaches them under contentPanel in that
 * order, and finally writes a "cleared/total" label. LoadDataAndInit removes old children first,
 * so calling it again refreshes the list. Close hides the panel and then raises onClosed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class AchievementPanelController : BelvoTix.UIPanelBase
{
    public GameObject contentPanel;         // 滚轮
    public GameObject itemPrefab;
    public Text txtTotalProgress;


    public System.Action onClosed;

    /// <summary>
    /// 清除Panel
    /// </summary>
    public void Close()
    {
        // Hide runs before onClosed, so a listener already sees the panel inactive.
        Hide(true);
        if (onClosed != null)
        {
            onClosed();
        }
    }
    /// <summary>
    /// 加载数据
    /// </summary>
    public void LoadDataAndInit()
    {
        // Without this clear, each reload would add a second copy of every item.
        contentPanel.RemoveAllChildren();
        UserData userData = GlobalManager.getUserData();
        List<AchievementData> achievementDatas = GameData.getAllData<AchievementData>();

        int totalClearedCount = 0;          // 成就
        List<GameObject> objList = new List<GameObject>();
        foreach (var data in achievementDatas)
        {
            var itemObj = GameObject.Instantiate(itemPrefab, Vector3.zero, Quaternion.identity);
           
            // The item passes in the gold amount when its reward is taken. This handler only
            // formats that amount into text 82 and shows a coin notification.
            itemObj.GetComponent<AchievementPanelItem>().onRewardReceived += (int gold)=>{
                //调取通知领取奖励界面
                RewardContent rewardContent = new RewardContent()
                {
                    Title = string.Format(GameData.getText("82"), gold),
                    Tip = "+ " + gold,
                    Icon = UnityEngine.Resources.Load<UnityEngine.Sprite>("Graphics/GUI Kit/07_Message/icon_coin")
                };
                RewardsNotifyManager.Show(rewardContent, null);
            };

            AchievementProgress progress = getProgress(data, userData);
            // The reward counts as received when this achievement's ID appears in the saved
            // RewardedAchievements list.
            var isRewardReceived = userData.RewardedAchievements.Any(i => i == data.ID);
            // 成就完成数
            if (progress.IsCleared)
            {
                // Only IsCleared is counted. An ID found in CompletedAchievements whose counters
                // are still below the condition shows a full bar but is not counted here.
                totalClearedCount++;
            }
            objList.Add(itemObj);
            // Progress and the received flag are stored on the item because the sort comparator
            // below reads them from there.
            itemObj.GetComponent<AchievementPanelItem>().progress = progress;
            itemObj.GetComponent<AchievementPanelItem>().isRewardReceived = isRewardReceived;
            itemObj.GetComponent<AchievementPanelItem>().setData(data, progress, isRewardReceived);
        }
        // Higher Progress sorts first. On equal Progress, items whose reward is not yet received
        // go ahead of received ones. For example, 1.0 unreceived, then 1.0 received, then 0.4.
        objList.Sort((a,b) => {
            var firstItemController = a.GetComponent<AchievementPanelItem>();
            var secondItemController = b.GetComponent<AchievementPanelItem>();
            if (firstItemController.progress.Progress > secondItemController.progress.Progress)
            {
                return -1;
            }
            else if (firstItemController.progress.Progress < secondItemController.progress.Progress)
            {
                return 1;
            }
            else
            {
                if (firstItemController.isRewardReceived && !secondItemController.isRewardReceived)
                {
                    return 1;
                }
                else if (secondItemController.isRewardReceived && !firstItemController.isRewardReceived)
                {
                    return -1;
                }
            }

            return 0;

        });
        foreach (var item in objList)
        {
            // Attaching after the sort makes the sibling order equal to the sorted order. Passing
            // false keeps the prefab's local layout values.
            item.transform.SetParent(contentPanel.transform, false);
        }

        // For example, 3 cleared out of 12 records gives "3/12".
        txtTotalProgress.text = string.Format("{0}/{1}", totalClearedCount, achievementDatas.Count);
    }


    // 成就进度
    private AchievementProgress getProgress(AchievementData achievementData, UserData userData)
    {
        // Worked example: with a Condition of 10 and a counter of 4, Progress is 0.4 and IsCleared
        // is false.
        int need = achievementData.Condition;           // 成就完成条件
        int current = 0;                                // 当前完成度

        // A category not handled by the switch leaves current at 0.
        AchievementCategory category = (AchievementCategory)achievementData.Category;

        // 对比成就条件 计算玩家目前的完成度
        switch (category)
        {
            case AchievementCategory.Rank:
                current = userData.Rank;
                break;
            case AchievementCategory.TotalFailure:
                current = userData.TotalFailureCount;
                break;
            case AchievementCategory.TotalKill:
                current = userData.TotalKillCount;
                break;
            case AchievementCategory.TotalPlay:
                current = userData.TotalPlayCount;
                break;
            case AchievementCategory.TotalSuccess:
                current = userData.TotalSuccessCount;
                break;
            case AchievementCategory.TotalMVP:
                current = userData.TotalMVPCount;
                break;


        }

        AchievementProgress result = new AchievementProgress();
        // With current 12 and need 10, the achievement is cleared and Progress is capped at 1.0.
        // With need 0, it is always cleared and Progress is 1.0, because the division branch is
        // skipped.
        result.IsCleared = current >= need;             //  满足成就完成条件
        result.Progress = current < need ? ((float)current / (float)need) : 1.0f;
        // A saved completion forces a full bar but does not change IsCleared.
        if (userData.CompletedAchievements.Contains(achievementData.ID))
        {
            result.Progress = 1.0f;
        }

        if (category == AchievementCategory.Rank)
        {
            // Rank shows a percentage, so 0.4 becomes "40.00 %". Other categories show raw counts
            // such as "4/10", which can exceed the condition, as in "12/10".
            result.ProgressDisplay = string.Format("{0:F2} %", result.Progress * 100);
        }
        else
        {
            result.ProgressDisplay = string.Format("{0}/{1}", current, need);
        }

        return result;
    }
}
