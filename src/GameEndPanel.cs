/*
 * Reward screen shown after a match. ShowRewards stores and displays gold, experience and shards,
 * and may stack the rank panel on top. The next button leads to the score list. An ad button,
 * visible only when an ad has loaded, can double the displayed rewards through callbacks that
 * grant the stored amounts once more.
 */
using BelvoTix;
using UnityEngine;
using UnityEngine.UI;

public class GameEndPanel : MonoBehaviour
{
    public Text txtTitle;
    public Text txtGoldCount;
    public Text txtExpCount;
    public Text txtShardCount;

    /// <summary>
    /// Kept from ShowRewards so the ad callbacks can grant the same amounts again.
    /// </summary>
    public int goldCount;
    public int expCount;
    public int shardCount;

    public Text labGet;
    public Button btnKnow;
    public GameObject gameEndRankPanel, gameEndDataPanel;
    public Text labVip;

    public Button btnAds;

    void Start()
    {
        txtTitle.text = GameData.getText("23");
        labGet.text = GameData.getText("114");
        btnKnow.transform.GetComponentInChildren<Text>().text = GameData.getText("115");
    }
    #region 广告按钮的处理---------------------------
    void OnEnable()
    {
        //检测广告是否加载
        if (AdsMain.isLoad)
        {
            btnAds.gameObject.SetActive(true);
        }
        else
        {
            btnAds.gameObject.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Shows the match's rewards, with the ladder panel over them when the star count changed;
    /// both lead on to the score list.
    /// </summary>
    public void ShowRewards(int gold, int experience, int shards, bool showRank)
    {
        goldCount = gold;
        expCount = experience;
        shardCount = shards;
        txtGoldCount.text = gold.ToString();
        txtExpCount.text = experience.ToString();
        txtShardCount.text = shards.ToString();
        // The VIP label is visible only when IsVip is 1; its text is always +20%.
        labVip.gameObject.SetActive(GlobalManager.getUserData().IsVip == 1);
        labVip.text = "VIP +" + 20 + "%";
        gameObject.SetActive(true);
        if (showRank)
        {
            gameEndRankPanel.GetComponent<GameEndRankPanel>().ShowRank();
            gameEndRankPanel.GetComponent<UIPanelBase>().Show(true);
        }
    }

    public void ButtonNextClick()
    {
        gameObject.SetActive(false);
        gameEndDataPanel.GetComponent<UIPanelBase>().Show();
    }

    public void ButtonAdsClick(int category)
    {
        // Hidden before the ad starts so it can't be pressed again while this panel stays open.
        btnAds.gameObject.SetActive(false);

        AdsMain.adsCategory = (ADSSceneCategory)category;
        AdsManager.ShowAds();
    }
    /**--------------------以下方法由AdsMain 通过反射调用------------------------------**/
    public void AdsMeleeFinished()
    {
        // Grants each stored amount once more and shows twice the original values; for example, 50
        // gold displays as 100.
        GlobalManager.AddGold(goldCount);
        GlobalManager.AddShareCount(shardCount);
        GlobalManager.AddLevelExperience(expCount);

        txtGoldCount.text = (goldCount * 2).ToString();
        txtShardCount.text = (shardCount * 2).ToString();
        txtExpCount.text = (expCount * 2).ToString();
    }
    public void AdsTeamFinished()
    {
        // Same as the melee case, except shards are neither granted nor redisplayed.
        GlobalManager.AddGold(goldCount);
        GlobalManager.AddLevelExperience(expCount);

        txtGoldCount.text = (goldCount * 2).ToString();
        txtExpCount.text = (expCount * 2).ToString();
    }
    /** 以上方法由AdsMain 通过反射调用**/
}
