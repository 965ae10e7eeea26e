using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    /// <summary>
    /// The Training scene's "UI": the mission title and a pointing hand for each mission.
    /// </summary>
    public class TrainingUIController : MonoBehaviourBase
    {
        public Text txtTitle;
        public GameObject[] missionHands;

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
    }
}
