/*
 * Holds the references for a result screen. Start fills the fixed labels and the cancel button's
 * text with strings looked up by id through GameData.getText.
 */
using UnityEngine;
using UnityEngine.UI;
using BelvoTix;
public class SuccessPanel : MonoBehaviour
{
	public Text txtResult;

	public GameObject btnCancel;

	public Text txtEnd;

	public Text txtKill;

	public Text labGet;

	public Text txtGoldCount;

	private const string RewardedPlacementId = "rewardedVideo";

	[System.NonSerialized]public int adGoldCount;

	public Button doubleGoldButton;

	public Text txtExpCount;

	void Start ()
	{
		txtEnd.text = GameData.getText ("23");
		txtResult.text = GameData.getText ("10");
		labGet.text = GameData.getText ("35");
		// Find looks up a direct child of the cancel button named "Text".
		btnCancel.transform.Find("Text").GetComponent<Text> ().text = GameData.getText ("12");
		
	}

	void Update ()
	{
	
	}

}
