using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// A practice turret of the Training scene: one shell in its blast destroys it, which completes
    /// the last mission and with it the training.
    /// </summary>
    public class TrainingTurret : MonoBehaviourBase
    {
        TrainingUIController tuc;

        void Start()
        {
            tuc = GameObject.Find("UI").GetComponent<TrainingUIController>();
        }

        public void Dead()
        {
            ShowTips(GameData.getText("42"));
            tuc.ClealMissionComplete();
            gameObject.SetActive(false);
            // Leaves 3 s for the completion tip, as the first mission does.
            Invoke("EndTraining", 3.0f);
        }

        /// <summary>
        /// Saves the training as played and returns to the lobby as the settings panel's Return does.
        /// </summary>
        void EndTraining()
        {
            UserData ud = GlobalManager.getUserData();
            ud.IsTraining = 1;
            GlobalManager.saveUserData(ud);
            tuc.setPanel.GetComponent<SetPanel>().Return();
            Destroy(gameObject);
        }
    }
}
