/*
 * Drives a match-result panel. Awake caches the ControllerBase on the object named Controller.
 * Start then fills the cancel button label, the end text and the three result labels with
 * localized strings from GameData.getText.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;


namespace BelvoTix
{
    /// <summary>
    /// 胜利脚本
    /// </summary>
    public class TeamSuccessPanel : MonoBehaviour
    {
        private const string RewardedPlacementId = "rewardedVideo";
        public Text txtSuccessResult;
        public Text txtFailureResult;
        public Text txtFairResult;
        public Text txtEnd;
        public Button btnCancel;

        ControllerBase cb;

        public Text txtKill;
        public Text labGet;
        public Text labGetCount;
        public GameObject successPanel;
        public GameObject failurePanel;
        public GameObject fairPanel;

        [System.NonSerialized]
        public int adGoldCount;

        public Button doubleGoldButton;

        public Text txtGoldCount;
        public Text txtExpCount;

        void Awake()
        {
            // Awake runs before any Start, so cb is already set when other components start. If no
            // object named Controller exists, Find returns null and the GetComponent call fails
            // with a null reference.
            cb = GameObject.Find("Controller").GetComponent<ControllerBase>();
        }

        // Use this for initialization
        void Start()
        {
            // transform.Find searches only direct children, so the button must have a child named
            // Text that holds its label.
            btnCancel.transform.Find("Text").GetComponent<Text>().text = GameData.getText("12");
            txtEnd.text = GameData.getText("23");
            txtSuccessResult.text = GameData.getText("13");
            txtFailureResult.text = GameData.getText("14");
            txtFairResult.text = GameData.getText("18");
        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
