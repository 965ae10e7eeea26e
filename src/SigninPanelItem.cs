using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Filled in by SigninPanel.initUI with the icon, reward text and day label.
/// </summary>
public class SigninPanelItem : MonoBehaviour {

	public Image iconImage;
	public Text txtDes;
	public Text txtDay;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
