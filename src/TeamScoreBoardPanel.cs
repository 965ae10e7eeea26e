/*
 * Shows one team's rows on the end screen. ShowList instantiates a TeamGameEndDataPanelItem per
 * TopItem under content and writes the name, kills, deaths, score, a derived cube count and the
 * MVP and own-player markers.
 */
using System.Collections.Generic;
using UnityEngine;
using BelvoTix;

/// <summary>
/// 团队积分板
/// </summary>
public class TeamScoreBoardPanel : MonoBehaviour
{
    /// <summary>
    /// 内容面板
    /// </summary>
    public GameObject content;

    public GameObject teamGameEndDataPanelItemPrefab;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ShowList(List<TopItem> lists)
    {
        foreach (var item in lists)
        {
            GameObject go = Instantiate(teamGameEndDataPanelItemPrefab, content.transform);
            var teamGameEndDataPanelItem = go.GetComponent<TeamGameEndDataPanelItem>();


            teamGameEndDataPanelItem.txtName.text = item.Name;
            teamGameEndDataPanelItem.txtKill.text = item.KillCount.ToString();
            teamGameEndDataPanelItem.txtDead.text = item.DeadCount.ToString();
            teamGameEndDataPanelItem.txtScore.text = item.Score.ToString();

            // The cube count strips kill experience from the score, adds back death experience and
            // divides by the cube base value; a negative result shows as 0.
            var cube = (item.Score - item.KillCount * Unit.TANK_EXPERIENCE + item.DeadCount * Unit.TANK_DEAD_EXPERIENCE) / ExperienceCube.BASE_EXPERIENCE_VALUE;
            teamGameEndDataPanelItem.txtCube.text = (cube >= 0 ? cube : 0).ToString();

            // The markers are only switched on, so each row relies on the prefab having them off.
            if (item.IsMVP)
                teamGameEndDataPanelItem.labMVP.gameObject.SetActive(true);

            if (item.IsMine)
                teamGameEndDataPanelItem.currentImage.gameObject.SetActive(true);

        }
    }


}
