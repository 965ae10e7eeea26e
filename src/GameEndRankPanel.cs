/*
 * Shows the player's ladder tier and its stars after a match, then hands on to the score list.
 * RanderRank reads the user's Rank and finds the tier it falls in from the ladder data. It then
 * adds one star object per point above that tier's starting rank.
 */
using GemTD_API.Communication.Response;
using BelvoTix;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameEndRankPanel : MonoBehaviour
{
    public Text txtTitle;
    public Image imageRank;
    public GameObject contentPanel, startPerfab;
    public Text txtRankTitle;
    public Button btnKnow;
    public GameObject sparkEffect;
    public GameObject gameEndDataPanel;
    void Start () {
        txtTitle.text = GameData.getText("49");
        btnKnow.transform.GetComponentInChildren<Text>().text = GameData.getText("115");
    }
    public void ButtonNextClick()
    {
        gameObject.SetActive(false);
        sparkEffect.SetActive(false);
        gameEndDataPanel.GetComponent<UIPanelBase>().Show();
    }
    //展示等级
    public void ShowRank()
    {
        RanderRank();
    }
    public void RanderRank() {
        UserData userData = GlobalManager.getUserData();
        int rank = userData.Rank;
        List<LadderLevelData> ladderLevelList = GameData.getAllData<LadderLevelData>();
        LadderLevelData ladderLevelData = new LadderLevelData();
        int starCount = 0;
        // Tier i covers ranks from its own Rank up to the next tier's Rank; the last tier has no
        // upper bound. With tiers starting at 0, 5 and 10, rank 7 picks the tier at 5 and gives 2
        // stars. A rank below every tier keeps the default-constructed data.
        for (int i = 0; i < ladderLevelList.Count; i++)
        {
            if (i == ladderLevelList.Count - 1)
            {
                if (rank >= ladderLevelList[i].Rank)
                {
                    ladderLevelData = ladderLevelList[i];
                }
            }
            else
            {
                if (rank >= ladderLevelList[i].Rank && rank < ladderLevelList[i + 1].Rank)
                {
                    ladderLevelData = ladderLevelList[i];
                    break;
                }
            }
        }
        starCount = userData.Rank - ladderLevelData.Rank;
        txtRankTitle.text = ladderLevelData.Title;
        imageRank.GetComponent<Image>().sprite = Resources.Load<Sprite>("Graphics/UI/Sliced Images/rank_0" + ladderLevelData.ID);
        for (int i = 0; i < starCount; i++)
        {
            GameObject.Instantiate(startPerfab, contentPanel.transform);
        }
    }
}
