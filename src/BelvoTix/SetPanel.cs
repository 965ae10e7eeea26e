/*
 * Settings panel: Start fills the title, button and tip labels with text looked up from GameData,
 * Return leaves the network room and fades to the Main scene, and CloseClick only deactivates the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using BelvoTix;
using ObteZo;

namespace BelvoTix
{
	public class SetPanel : MonoBehaviourBase {

		public Text txtTitle;
		public GameObject btnCancel;
		public GameObject btnClose;
		public SceneFader sceneFader;

		public Text txtTips; //断线提示



		// Use this for initialization
		void Start () {
			
			txtTitle.text = GameData.getText ("04");
			btnCancel.transform.Find ("Text").GetComponent<Text> ().text = GameData.getText ("12");
			btnClose.transform.Find ("Text").GetComponent<Text> ().text = GameData.getText ("63");
			txtTips.text = GameData.getText ("106");
		}
	
		// Update is called once per frame
		void Update () {
		
		}


		public void Return(){
			ObteZowork.LeaveRoom ();
			sceneFader.FadeTo("Main");

			playSoundEffect ("sound-ui-opera");

		}



		public void CloseClick()
		{
			this.gameObject.SetActive (false);

			playSoundEffect ("sound-ui-opera");
		}

	}

}
