using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    /// <summary>
    /// The Training scene's "UI": the mission title, a pointing hand for each mission and the settings panel.
    /// </summary>
    public class TrainingUIController : MonoBehaviourBase
    {
        public Text txtTitle;
        public GameObject[] missionHands;
        public GameObject setPanel;

        void Start()
        {
            txtTitle.text = GameData.getText("38");
            ShowMissionHand(0);
        }

        /// <summary>
        /// The current mission is done: its hand goes away.
        /// </summary>
        public void ClealMissionComplete()
        {
            foreach (GameObject hand in missionHands)
            {
                hand.SetActive(false);
            }
        }

        /// <summary>
        /// Shows the hand of mission index only.
        /// </summary>
        public void ShowMissionHand(int index)
        {
            for (int i = 0; i < missionHands.Length; i++)
            {
                missionHands[i].SetActive(i == index);
            }
        }

        public void ShowSetPanel()
        {
            setPanel.GetComponent<UIPanelBase>().Show(true);
        }
    }
}
