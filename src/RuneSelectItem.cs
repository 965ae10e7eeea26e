/*
 * Rune selection entry that holds references to its display fields, its buttons and its rune data.
 */
using UnityEngine;
using UnityEngine.UI;

public class RuneSelectItem : MonoBehaviour {
    public Image runeImage;
    public Text countText;
    public Text descText;
    public Text titleText;

    public Button selectButton;
    public Button unequipButton;

    public RuneData data;
}
