/*
 * The defeat result screen. Start fills the end title, result text, reward label and cancel
 * caption from GameData text entries. Other fields hold references for gold and experience counts
 * and a double-gold button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class FailurePanel : MonoBehaviour
{
    public Text txtResult;
    public GameObject btnCancel;
    public Text txtEnd;
    public Text txtKill;
    public Text labGet;
    public Text txtGoldCount;
    public Text txtExpCount;

    private const string RewardedPlacementId = "rewardedVideo";

    [NonSerializedAttribute]
    public int adGoldCount;
    public Button doubleGoldButton;


    // Use this for initialization
    void Start()
    {
        txtEnd.text = GameData.getText("23");
        txtResult.text = GameData.getText("11");
        labGet.text= GameData.getText("36");
        // Requires btnCancel to have a child named "Text" that has a Text component.
        btnCancel.transform.Find("Text").GetComponent<Text>().text = GameData.getText("12");

    }

    // Update is called once per frame
    void Update()
    {

    }

}
