/*
 * Lists one row per non-empty supply group, taken from the shared SuppliesLuckPanel data, showing
 * the group's first item.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProbabilityPanel : MonoBehaviour {

    public GameObject content;
    public GameObject probabilityPanelItemPrefab;
	// Use this for initialization
	void Start () {
        foreach (var item in SuppliesLuckPanel.suppliesData.suppliesItems)
        {
            if (item!=null&&item.Count>0)
            {
                GameObject obj = GameObject.Instantiate(probabilityPanelItemPrefab);
                obj.transform.SetParent(content.transform, false);
                ProbabilityPanelItem cmp = obj.GetComponent<ProbabilityPanelItem>();
                // Only item[0] of each group is shown; "p" formats the fraction as a
                // culture-dependent percentage, so 0.125 shows as 12.50 with a percent sign.
                cmp.icon.sprite = Resources.Load<Sprite>(item[0].ImageName);
                cmp.txtTitle.text = item[0].Description;
                cmp.txtProbability.text = item[0].Probability.ToString("p");

            }
        }
  }

    public void ClosePanel()
    {
        gameObject.SetActive(false);
    }
}
