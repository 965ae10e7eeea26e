/*
 * Acts as a one-shot goal zone in a training scene. The first collider tagged Tank to enter it
 * shows a tip and calls ClealMissionComplete on the TrainingUIController. Three seconds later it
 * sets the next mission title, shows mission hand 1 and moves the training character to points[1].
 * Both controllers are looked up by object name in Start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class TrainingTarget : MonoBehaviourBase
    {
        TrainingController tc;
        TrainingUIController tuc;

        private bool IsTrigger = false;

        // Use this for initialization
        void Start()
        {
            tc = GameObject.Find("Controller").GetComponent<TrainingController>();
            tuc = GameObject.Find("UI").GetComponent<TrainingUIController>();
        }

        // Update is called once per frame
        void Update()
        {

        }

        private void OnTriggerEnter(Collider collider)
        {
            if (collider.gameObject.tag == "Tank")
            {
                // IsTrigger latches after the first entry and is never cleared here. Later entries
                // are therefore ignored, and GoToNextMission is scheduled only once.
                if (IsTrigger == false)
                {
                    ShowTips(GameData.getText("42"));
                    tuc.ClealMissionComplete();
                    Invoke("GoToNextMission", 3.0f);
                    IsTrigger = true;
                }
            }
        }

        void GoToNextMission()
        {
            tuc.txtTitle.text = GameData.getText("39");
            tuc.ShowMissionHand(1);
            // character is checked for null, but points must hold at least two entries.
            if (tc.character)
            {
                tc.character.transform.position = tc.points[1].transform.position;
            }
        }
    }
}
