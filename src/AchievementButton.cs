/*
 * Shows a badge with the number of achievements that are completed but not yet rewarded, and marks
 * newly met achievements as completed. On enable, LoadDataAndInit walks every achievement
 * definition, tests each one that is not yet completed against the user's stored statistics
 * through isCleared, adds any met IDs to CompletedAchievements, shows a tip if any were added,
 * then updates the badge. Start subscribes to the panel controller's onClosed event, so the badge
 * is recounted after rewards are claimed in the panel. ShowAchiemventPanel opens the panel and
 * asks its controller to load its own data.
 */
using BelvoTix;
using BelvoTix.Event;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AchievementButton : MonoBehaviourBase
{
    public Image newImage;
    public Text newCountText;
    public GameObject achievmentPanel;

    // Start is called before the first frame update
    void Start()
    {
        AchievementPanelController panelController = achievmentPanel.GetComponent<AchievementPanelController>();
        panelController.onClosed += () =>
        {
            UserData userData = GlobalManager.getUserData();
            // The badge count is completed minus rewarded. For example, 5 completed and 3 rewarded
            // gives a badge of 2, while a result of zero or less hides the badge.
            int newCount = userData.CompletedAchievements.Count - userData.RewardedAchievements.Count;

            if (newCount > 0)
            {// 有新成就待查看
                newImage.gameObject.SetActive(true);
                newCountText.text = newCount.ToString();
                GlobalManager.saveUserData(userData);
            }
            else
            {
                newImage.gameObject.SetActive(false);
            }
        };
    }

    void OnEnable()
    {
        LoadDataAndInit();
    }

    public void ShowAchiemventPanel()
    {
        achievmentPanel.GetComponent<UIPanelBase>().Show(true);
        achievmentPanel.GetComponent<AchievementPanelController>().LoadDataAndInit();
    }

    public new void LoadDataAndInit()
    {
        UserData userData = GlobalManager.getUserData();

        List<AchievementData> dataList = GameData.getAllData<AchievementData>();
        int newCompletedCount = 0;
        int newCount = 0;
        foreach (AchievementData data in dataList)
        {
            // Completed achievements are never tested again, so completion stays even if a
            // statistic such as Rank later falls below the condition.
            if (userData.CompletedAchievements.Contains(data.ID))
            {// 已经完成，跳过判断数据条件
                continue;
            }

            bool Completed = isCleared(data, userData);
            if (Completed)
            {// 完成新的成就
                ++newCompletedCount;
                userData.CompletedAchievements.Add(data.ID);
            }
        }

        if (newCompletedCount > 0)
        {
            TipsManager.Show(GameData.getText("136"));
        }

        // The count is taken after the loop, so achievements completed during this call are
        // included in the badge.
        newCount = userData.CompletedAchievements.Count - userData.RewardedAchievements.Count;

        if (newCount > 0)
        {// 有新成就待查看
            newImage.gameObject.SetActive(true);
            newCountText.text = newCount.ToString();
            // Saving happens only in this branch, so newly added completed IDs are persisted only
            // when the resulting badge count is positive.
            GlobalManager.saveUserData(userData);
        }
        else
        {
            newImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Maps the achievement's Category to one stored statistic and reports whether it has reached
    /// Condition. For example, TotalKill with Condition 50 and TotalKillCount 48 returns false, and
    /// with 50 kills it returns true.
    /// </summary>
    private bool isCleared(AchievementData achievementData, UserData userData)
    {
        // 游戏结束后统计了相应数据，使用统计数据进行判断
        int condition = achievementData.Condition;
        int data = 0;
        // A category not listed here leaves data at 0, so such an achievement counts as cleared
        // only when its Condition is 0 or less.
        switch ((AchievementCategory)achievementData.Category)
        {// 根据成就类别，获取UserData中相应的统计数据
            case AchievementCategory.Rank:
                data = userData.Rank;
                break;

            case AchievementCategory.TotalFailure:
                data = userData.TotalFailureCount;
                break;

            case AchievementCategory.TotalKill:
                data = userData.TotalKillCount;
                break;

            case AchievementCategory.TotalPlay:
                data = userData.TotalPlayCount;
                break;

            case AchievementCategory.TotalSuccess:
                data = userData.TotalSuccessCount;
                break;

            case AchievementCategory.TotalMVP:
                data = userData.TotalMVPCount;
                break;

        }
        return data >= condition;
    }
}
