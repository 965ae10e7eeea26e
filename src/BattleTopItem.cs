/*
 * Holds the text and image references for one list entry, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleTopItem : MonoBehaviour
{
    public Text txtSort;
    public Text txtName;
    public Text txtScore;
    public Image icon;
    public Image oneIcon;
}
