/*
 * Opens the probability panel by activating the GameObject held in probabilityPanel.
 */
using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// 物资面板
    /// </summary>
    public class SuppliesPanel : MonoBehaviourBase
    {
        public GameObject probabilityPanel;

        public void ShowProbabilityPanel()
        {
            probabilityPanel.gameObject.SetActive(true);
        }
    }
}
