/*
 * First end-of-match panel: Start fills its labels, and the confirm click hides the panel and
 * opens the rank panel, or the results panel directly when isShowRankPanel is false.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoyaleGameEndPanel : MonoBehaviour {

	public Text txtTitle;
	public Text labGet;
	public Text txtRank;
	public Button btnKnow;
    public GameObject gameEndRankPanel;
    public GameObject gameEndDataPanel;//结算界面

    /// <summary>
    /// Because it is not serialized, it starts true on every instance and only code can skip the
    /// rank step.
    /// </summary>
    [System.NonSerialized]
    public bool isShowRankPanel = true;

	// Use this for initialization
	void Start () {
		
		txtTitle.text = GameData.getText ("23");
		btnKnow.transform.GetComponentInChildren<Text> ().text = GameData.getText ("115");
	}
	

	public void ButtonNextClick()
	{
        //确认按钮
        this.gameObject.SetActive(false);
        if (isShowRankPanel)
        {
            gameEndRankPanel.GetComponent<BelvoTix.UIPanelBase>().Show(true);
        } else
        {
            gameEndDataPanel.GetComponent<BelvoTix.UIPanelBase>().Show(true);
        }
    }
}
