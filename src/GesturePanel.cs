/*
 * Full-screen hint overlay that shows a localized title and tap text, and hides itself on the
 * first pointer press anywhere on it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class GesturePanel : MonoBehaviour {

    public Text txtTitle;
    public Text txtTap;
	// Use this for initialization
	void Start () {
        // Uses onDown, so the panel closes on press rather than on release.
        EventTriggerListener.Get(this.gameObject).onDown = Tap;
        txtTitle.text = GameData.getText("43");
        txtTap.text = GameData.getText("44");
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    private void Tap(GameObject go, PointerEventData eventData)
    {
        this.gameObject.SetActive(false);
    }
}
