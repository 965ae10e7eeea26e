/*
 * One row of the achievement list. setData fills the texts and chooses between a progress bar, a
 * claim button and a claimed label, and clicking the claim button pays out the reward. Completion
 * comes either from the passed progress or from the stored CompletedAchievements list. On a claim,
 * the ID is recorded in RewardedAchievements and saved before gold is added; then only this row's
 * controls are toggled and onRewardReceived is raised with the gold amount.
 */
using BelvoTix;
using System;
using UnityEngine;
using UnityEngine.UI;

public class AchievementPanelItem : MonoBehaviourBase
{
    public Text txtTitle; // 成就标题
    public Text txtDesc; // 成就描述
    public Image iconImage; // 成就的图片
    public Text txtRewardGold; // 成就奖励金币数
    public Image clearImage;    // 成就已达成标志图片
    public Text txtRewardReceived; // 成就已领取标志文字
    public Button btnRewardReceive;
    public AchievementProgress progress;
    public bool isRewardReceived;   // 对应的成就是否已经领取过
    public Image imgProgress;
    public Image imgProgressBg;

    private AchievementData _data;
    public Action<int> onRewardReceived;    // 领取金币后回调

    // Start is called before the first frame update
    void Start()
    {
        // The listener is added in Start, so clicks before the first frame are not handled.
        btnRewardReceive.onClick.AddListener(onBtnRewardReceiveClicked);
        txtRewardReceived.text = GameData.getText("138");
    }

    public void onBtnRewardReceiveClicked()
    {
        UserData userData = GlobalManager.getUserData();

        /*此处修改为点击按钮后再更新rewardedAchievment，避免用户未点击领取按钮，
         直接关闭面板跳过这个动作*/
        userData.RewardedAchievements.Add(_data.ID);
        // The rewarded ID is saved before the gold is granted and the UI is changed.
        GlobalManager.saveUserData(userData);

        GlobalManager.AddGold(_data.RewardGoldCoins);

        // 仅修改显示内容，不刷新其他显示
        btnRewardReceive.gameObject.SetActive(false);
        // Only this row is switched to the claimed state; other rows and the parent's badge are
        // left to onRewardReceived subscribers.
        txtRewardReceived.gameObject.SetActive(true);

        if (onRewardReceived != null)
        {
            onRewardReceived(_data.RewardGoldCoins);
        }
        playSoundEffect("sound-ui-opera");
    }

    /// <summary>
    /// isRewardReceived matters only when the achievement is cleared; for uncleared rows only the
    /// progress bar and a disabled button are set.
    /// </summary>
    public void setData(AchievementData data, AchievementProgress progress, bool isRewardReceived)
    {
        _data = data;
        txtTitle.text = data.Title;
        txtDesc.text = data.Description;
        txtRewardGold.text = data.RewardGoldCoins.ToString();

        UserData userData = GlobalManager.getUserData();

        if (userData.CompletedAchievements.Contains(data.ID))
        {// 已经完成，跳过判断数据条件
            // This sets IsCleared on the passed progress object, so a stored completion overrides
            // whatever progress was computed.
            progress.IsCleared = true;
        }

        if (progress.IsCleared)
        {// 已经完成
            clearImage.gameObject.SetActive(true);
            imgProgress.gameObject.SetActive(false);
            imgProgressBg.gameObject.SetActive(false);

            if (isRewardReceived)
            {
                btnRewardReceive.gameObject.SetActive(false);
                txtRewardReceived.gameObject.SetActive(true);
            }
            else
            {
                btnRewardReceive.gameObject.SetActive(true);
                txtRewardReceived.gameObject.SetActive(false);
                btnRewardReceive.GetComponent<Button>().interactable = true;
            }
        }
        else
        {
            // The uncleared branch leaves the claim button's and the label's active state as they
            // were, and only makes the button non-interactable.
            btnRewardReceive.GetComponent<Button>().interactable = false;
            // Progress is used directly as the bar's horizontal scale, so a Progress of 0.4 draws
            // the bar at 40% of its full width.
            imgProgress.transform.localScale = new Vector3(progress.Progress, 1, 1);
        }
    }
}
