/*
 * Holds the text and image references for one score-list row, filled in by
 * GameEndDataPanel.ShowSettle.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEndDataPanelItem : MonoBehaviour {
    public Text txtSort;
    public Image imgSort;
    public Text txtName;
    public Text txtKill;
    public Text txtDead;
    public Text txtScore;
    public Image currentImage;
    public Text labMVP;

    public Text txtCube;
}
