/*
 * Lets the player's tank enter a menu building: when a collider tagged "Tank" touches this
 * trigger, buildIndex picks the action. Indices 0 to 3 and 7 start a game mode by setting
 * GlobalManager.loadingSceneName and modeCategory and fading to the "Loading" scene. Indices 4 to
 * 6 open tankFactoryPanel, mainSetPanel or the rank panel. Offline play requires IsTraining, Team
 * requires rank 12 and Defense requires rank 24; otherwise a tip text is shown. Indices outside 0
 * to 7 do nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

namespace BelvoTix
{
    public class BuildingControl : MonoBehaviour
    {
        /// <summary>
        /// Selects the action taken in OnTriggerEnter and is set per building on the component.
        /// </summary>
        public int buildIndex;
        MainUIController muc; 
        // Start is called before the first frame update
        void Start()
        {
            muc = GameObject.Find("UI").GetComponent<MainUIController>();
        }

        // Update is called once per frame
        void Update()
        {

        }
        //触发器(需要碰撞体)
        void OnTriggerEnter(Collider collider)
        {
            // User data is read on every trigger entry, even for colliders that are not tanks.
            UserData ud= GlobalManager.getUserData();
            int rank= ud.Rank;
            if (collider.gameObject.tag == "Tank")
            {
                switch(buildIndex){
                    // Index 0 opens Training with no rank or flag check.
                    case 0:
                        GlobalManager.loadingSceneName="Training";
                        muc.sceneFader.FadeTo("Loading");
                        GlobalManager.modeCategory=ModeCategory.Training;
                        break;
                    // Offline play needs IsTraining to be exactly 1; any other value shows text
                    // "37" instead.
                    case 1:
                        //判断 如果不能进入 单机对战，出 提示框
                        if(ud.IsTraining==1)
                        {
                            GlobalManager.loadingSceneName="Melee";
                            muc.sceneFader.FadeTo("Loading");
                            GlobalManager.modeCategory=ModeCategory.OffLine;
                        }
                        else
                        {
                            muc.ShowTips(GameData.getText("37"));
                        }
                        
                        break;
                    // Index 2 also loads the "Melee" scene, but with ModeCategory.Melee rather
                    // than OffLine.
                    case 2:
                        GlobalManager.loadingSceneName="Melee";
                        muc.sceneFader.FadeTo("Loading");
                        GlobalManager.modeCategory=ModeCategory.Melee;
                        break;
                    case 3:
                        // Rank 12 or higher unlocks Team, while rank 11 gets text "28" instead.
                        if(rank>=12)
                        {
                            GlobalManager.loadingSceneName="Team";
                            muc.sceneFader.FadeTo("Loading");
                            GlobalManager.modeCategory=ModeCategory.Team;
                        }
                        else
                        {
                            muc.ShowTips(GameData.getText("28"));
                        }
                        break;
                    case 4:
                        muc.tankFactoryPanel.GetComponent<UIPanelBase>().Show(true);
                        break;
                    case 5:
                        muc.mainSetPanel.GetComponent<UIPanelBase>().Show(true);
                        break;
                    case 6:
                        muc.ShowRankPanel();
                        break;
                    case 7:
                        // Rank 24 or higher unlocks Defense; lower ranks get text "29".
                        if(rank>=24)
                        {
                            GlobalManager.loadingSceneName="Defense";
                            muc.sceneFader.FadeTo("Loading");
                            GlobalManager.modeCategory=ModeCategory.Defense;
                        }
                        else
                        {
                            muc.ShowTips(GameData.getText("29"));
                        }
                        break;
                }
                
            }
        }
        void OnCollisionExit(Collision collisionInfo)
        {
            
        }
    }
}
