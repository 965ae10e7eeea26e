/*
 * Holds the icon, title and probability text for one ProbabilityPanel row.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProbabilityPanelItem : MonoBehaviour {

    public Image icon;
    public Text txtTitle;
    public Text txtProbability;
}
