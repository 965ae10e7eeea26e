/*
 * The result screen for a defense round. Start fills fixed captions from GameData text entries.
 * ShowResult formats the wave and kill counts into text templates and shows the shard count. The
 * two buttons load the "Main" or "Loading" scene.
 */
using UnityEngine;
using UnityEngine.UI;
using BelvoTix;

public class DefenseSuccessPanel : MonoBehaviourBase
{
    public Text txtTitle;
    public Text txtResult;
    public Text txtKill;
    public Button btnCancel;

    public Button btnAgain;
    public Text txtShardCount;

    public Text labVip;
 

    // Use this for initialization
    void Start()
    {
        txtTitle.text = GameData.getText("23");
        btnCancel.transform.Find("Text").GetComponent<Text>().text = GameData.getText("12");
        btnAgain.transform.GetComponentInChildren<Text>().text = GameData.getText("119");
      

    }
    // Update is called once per frame
    void Update()
    {

    }

    public void ShowResult(int wave, int kill,int shareCount)
    {
      
        // Text entries "30" and "58" are format strings that take the kill and wave counts as {0}.
        txtKill.text = string.Format(GameData.getText("30"), kill);

        txtResult.text = string.Format(GameData.getText("58"), wave);
        txtShardCount.text = shareCount.ToString();
    }

    public void ButtonReturnClick()
    {
        GlobalManager.loadScene("Main");
        playSoundEffect("sound-ui-opera");

    }

    public void ButtonAgainClick()
    {
        // Loads the "Loading" scene without changing GlobalManager.loadingSceneName, so the target
        // set earlier, for example by DefenseWindow, is reused.
        GlobalManager.loadScene("Loading");
        playSoundEffect("sound-ui-opera");
    }

}
