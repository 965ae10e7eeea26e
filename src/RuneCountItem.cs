using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Display only; other code fills txtCount and icon.
/// </summary>
public class RuneCountItem : MonoBehaviour {
	public Text txtCount;
	public Image icon;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
