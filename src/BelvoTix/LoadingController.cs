/*
 * Runs the scene between the lobby and a match. Start gives both panels the same random friendly
 * tip, then branches on GlobalManager.modeCategory to show either the matching panel with a
 * running clock or the loading panel. Networked modes either load their scene offline or call
 * ObteZowork.Connect and wait. Offline modes load at once, and Custom waits two seconds before
 * reading the room's mode. A one-second KeepTimeInterval runs alongside; after 30 ticks it
 * disconnects and loads Melee, Team or Royale offline.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.AI;
using UnityEngine;
using UnityEngine.SceneManagement;
using ObteZo;

namespace BelvoTix
{
    public class LoadingController : MonoBehaviourBase
    {
        /// <summary>
        /// Stays null until loadScene runs, and Update returns at once while it is null.
        /// </summary>
        private AsyncOperation async;
        /// <summary>
        /// Displayed percentage, raised by at most one per frame so the label counts up toward the
        /// real progress.
        /// </summary>
        private uint _nowprocess=0;
        public Image progressBar;
        public Text txtProcess;
        public GameObject image;
        public GameObject cancelButton;
        public Text txtKeepTime;
        
        /// <summary>
        /// Set only by the Custom branch, so CancelButtonClick leaves the room and returns to Main
        /// instead of leaving a queue.
        /// </summary>
        private bool isCustomRoom=false;
        public Text timeCountText;
        public GameObject matchingPanel;
        public GameObject loadingPanel;
        public Text txtMachingFriendlyTips;
        public Text txtLoadingFriendlyTips;

        /// <summary>
        /// startTime counts the seconds shown on the matching clock; keepTime counts seconds since
        /// Start for the offline timeout.
        /// </summary>
        int startTime = 0;
        int keepTime = 0;
        
        private void Start()
        {
            List<FriendlyTipsData> allFriendlyTips=GameData.getAllData<FriendlyTipsData>();
            // With int arguments Random.Range excludes the upper bound, so for a non-empty list
            // the index is always in range.
            int randIndex = UnityEngine.Random.Range(0, allFriendlyTips.Count);
            txtMachingFriendlyTips.text = allFriendlyTips[randIndex].Description;
            txtLoadingFriendlyTips.text = allFriendlyTips[randIndex].Description;
            switch (GlobalManager.modeCategory)
            {
                case ModeCategory.Melee:
                    ShowMatching();
                    // Loads the scene offline when the device has no network or
                    // ObteZowork.Connected is false; only when both checks pass is Connect called
                    // and the scene left waiting.
                    if (Application.internetReachability == NetworkReachability.NotReachable || !ObteZowork.Connected)
                    {
                        ObteZowork.OffLine = true;
                        GlobalManager.loadScene("Melee");
                    }
                    else
                    {
                        ObteZowork.Connect();
                    }
                    break;
                case ModeCategory.Team:
                    ShowMatching();
                    if (Application.internetReachability == NetworkReachability.NotReachable || !ObteZowork.Connected)
                    {
                        ObteZowork.OffLine = true;
                        GlobalManager.loadScene("Team");
                    }
                    else
                    {
                        ObteZowork.Connect();
                    }
                    break;
                case ModeCategory.Defense:
                    ShowLoading();
                    ObteZowork.OffLine = true;
                    GlobalManager.loadScene("Defense");
                    break;
                // Offline melee from the lobby (building 1): the Melee scene plays it as Melee, offline.
                case ModeCategory.OffLine:
                    ShowLoading();
                    ObteZowork.OffLine = true;
                    GlobalManager.modeCategory = ModeCategory.Melee;
                    GlobalManager.loadScene("Melee");
                    break;
                case ModeCategory.Training:
                    ShowLoading();
                    ObteZowork.OffLine = true;
                    GlobalManager.loadScene("Training");
                    break;
                case ModeCategory.Custom:
                    ShowLoading();
                    isCustomRoom = true;
                    // DelayLoadingCustom reads the room properties only after this two-second
                    // delay.
                    Invoke("DelayLoadingCustom", 2f);
                    break;
                case ModeCategory.Royale:
                    ShowMatching();
                    if (Application.internetReachability == NetworkReachability.NotReachable || !ObteZowork.Connected)
                    {
                        SceneManager.LoadScene("Loading");
                        ObteZowork.OffLine = true;
                        GlobalManager.loadScene("Royale");
                    }
                    else
                    {
                        ObteZowork.Connect();
                    }
                    break;
                case ModeCategory.MatchCustom:
                    ShowMatching();
                    break;
                default:
                    break;
            }
            // Started for every mode, including those that already requested a scene load above.
            InvokeRepeating("KeepTimeInterval",0,1);
        }

        private void ShowMatching()
        {
            loadingPanel.SetActive(false);
            matchingPanel.SetActive(true);
            startTime = 0;
            InvokeRepeating("ShowLastTime",0,1);
        }

        private void ShowLastTime()
        {
            startTime++;
            // Formats elapsed seconds as two-digit minutes and seconds; for example startTime 75
            // gives 1 and 15, shown as 01:15.
            timeCountText.text = (startTime / 60).ToString("d2") + ":" + (startTime % 60).ToString("d2");
        }
        private void ShowLoading()
        {
            matchingPanel.SetActive(false);
            loadingPanel.SetActive(true);
        }

        void KeepTimeInterval()
        {
            keepTime++;
            // After 30 seconds the timer stops, so the offline switch is requested once.
            if (keepTime > 30)
            {
                CancelInvoke("KeepTimeInterval");
                ConnectErrorSwitchOffLine();
            }
        }

        /// <summary>
        /// Any other mode still disconnects and goes offline here but loads no scene.
        /// </summary>
        public void ConnectErrorSwitchOffLine()
        {
            ObteZowork.DisConnect();
            ObteZowork.OffLine = true;
            if (GlobalManager.modeCategory == ModeCategory.Melee)
            {
                GlobalManager.loadScene("Melee");
            }
            if (GlobalManager.modeCategory == ModeCategory.Team)
            {
                GlobalManager.loadScene("Team");
            }
            if (GlobalManager.modeCategory == ModeCategory.Royale)
            {
                GlobalManager.loadScene("Royale");
            }
        }
        void DelayLoadingCustom()
        {
            // Nothing loads when there is no room, the properties are missing, or ROOM_CUSTOM_MODE
            // holds a mode other than Melee, Team or Royale.
            if (ObteZowork.room!=null)
            {
                System.Collections.Hashtable customProperties = ObteZowork.room.CustomProperties;
                if ((customProperties != null) && (customProperties["ROOM_CUSTOM_MODE"]) != null)
                {
                    ModeCategory Mode = (ModeCategory)(customProperties["ROOM_CUSTOM_MODE"]);
                    if (Mode == ModeCategory.Melee)
                    {
                        // modeCategory is overwritten with the room's mode, so later code sees the
                        // concrete mode rather than Custom.
                        GlobalManager.modeCategory = ModeCategory.Melee;
                        GlobalManager.loadScene("Melee");
                    }
                    else if (Mode == ModeCategory.Team)
                    {
                        GlobalManager.modeCategory = ModeCategory.Team;
                        GlobalManager.loadScene("Team");
                    }
                    else if (Mode == ModeCategory.Royale)
                    {
                        GlobalManager.modeCategory = ModeCategory.Royale;
                        GlobalManager.loadScene("Royale");
                    }
                }

            }
        }

        public void CancelButtonClick()
        {
            if (isCustomRoom)
            {
                ObteZowork.LeaveRoom();
                SceneManager.LoadScene("Main");
            }
            else if (GlobalManager.modeCategory == ModeCategory.Melee || GlobalManager.modeCategory == ModeCategory.Team || GlobalManager.modeCategory == ModeCategory.Royale || GlobalManager.modeCategory == ModeCategory.MatchCustom)
            {
                ObteZowork.LeaveQueue();
            }
            playSoundEffect("sound-ui-opera");
        }

        IEnumerator loadScene()
        {
            async = SceneManager.LoadSceneAsync(GlobalManager.loadingSceneName);
            // While activation is held back, progress stops at 0.9 until Update sets
            // allowSceneActivation.
            async.allowSceneActivation = false;
            yield return async;
        }


        void Update()
        {
            if (async == null)
            {
                return;
            }
            Debug.Log(async.progress*100);
            uint toProcess;
            // Progress of 0.9 or more counts as complete; for example 0.45 maps to 45, while 0.9
            // maps to 100.
            if (async.progress < 0.9f)
            {
                toProcess =(uint)( async.progress* 100);
            }
            else
            {
                toProcess = 100;
            }

            if (_nowprocess < toProcess)
            {
                _nowprocess++;
            }

            txtProcess.text = "Loading " + _nowprocess.ToString() + "%";
            
            // The new scene activates only after the displayed count has climbed to 100, one step
            // per frame.
            if (_nowprocess == 100)
            {
                async.allowSceneActivation = true;
            }
        }
    }
}
