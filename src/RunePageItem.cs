/*
 * Rune page button: a click makes its page the controller's current page, saves it as the user's
 * selected page and then reloads the rune panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class RunePageItem : MonoBehaviour {
	[System.NonSerialized]
	public  int page;
	public Text txtPage;
	public Image image;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void ButtonClick()
	{
		RunePanelController control = FindObjectOfType<RunePanelController> ();

		control.currentRunePage = this.page;

		UserData data = GlobalManager.getUserData ();

		data.SelectRunePage = this.page;
		GlobalManager.saveUserData (data);

		control.loadData ();


	}
}
