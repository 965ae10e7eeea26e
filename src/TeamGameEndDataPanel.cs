/*
 * Fills an end-of-match team results screen. Start sets the localized title, team titles and
 * button labels, and hides the replay button when GlobalManager.CustomRoomEvent isn't None.
 * ShowList adds one TeamScoreBoardPanel per inner list, each given its own rows. The two buttons
 * load the Main or Loading scene and then play a UI sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 团队游戏结束数据（军演结束界面）
/// </summary>
public class TeamGameEndDataPanel : BelvoTix.MonoBehaviourBase
{
    public Text txtTitle;
    public Text txtRedScore;
    public Text txtBlueScore;

    public GameObject teamDataContentPanel;

    public GameObject teamScoreBardPanelPrefab;

    public Text txtRedTitle;
    public Text txtBlueTtitle;

    public Button btnCancel;
    public Button btnAgain;

    // Use this for initialization
    void Start () {

        txtTitle.text = GameData.getText("47");
        txtRedTitle.text = GameData.getText("120");
        txtBlueTtitle.text = GameData.getText("121");
        btnCancel.transform.GetComponentInChildren<Text>().text = GameData.getText("118");
        btnAgain.transform.GetComponentInChildren<Text>().text = GameData.getText("119");
        if (GlobalManager.CustomRoomEvent != ObteZo.CustomRoomEvent.None)
            btnAgain.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void ShowList(List<List<BelvoTix.TopItem>> lists)
    {
        foreach (var item in lists)
        {
            // Boards are created under teamDataContentPanel in list order. Earlier boards aren't
            // removed, so a second ShowList call appends to them.
            GameObject go = Instantiate(teamScoreBardPanelPrefab, teamDataContentPanel.transform);
            var teamScoreBoardPanel = go.GetComponent<TeamScoreBoardPanel>();
            teamScoreBoardPanel.ShowList(item);
        }
    }

    public void ButtonReturnClick()
    {
        GlobalManager.loadScene("Main");
        playSoundEffect("sound-ui-opera");
    }

    public void ButtonAgainClick()
    {
        GlobalManager.loadScene("Loading");
        playSoundEffect("sound-ui-opera");
    }
}
