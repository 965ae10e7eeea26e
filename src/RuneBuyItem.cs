/*
 * Rune shop entry that holds its image, price and description fields; Start only sets the buy
 * button label.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuneBuyItem : MonoBehaviour {
    public Image runeImage;
    public Text priceText;
    public Text descText;

    public Button buyButton;

	// Use this for initialization
	void Start () {
        this.buyButton.transform.GetComponentInChildren<Text>().text = GameData.getText("112");
	}
}
