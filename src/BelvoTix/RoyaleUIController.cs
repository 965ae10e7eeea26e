/*
 * Drives the battle HUD for RoyaleController: each second it refreshes the ping (online only), the
 * survivor count, the match clock and a minimap of the safe circle, the bomb zone and the local
 * player or aircraft. The controller calls back into it to switch between aircraft and landed
 * buttons and to show the end panels, and the parachute button goes through ParachuteClick into
 * RoyaleController.Parachute. playerControl turns joystick input into tank movement. On resume
 * after more than 4 s in the background, it leaves the room and offers a way back to the Main
 * scene.
 */
using CnControls;
using UnityEngine;
using UnityEngine.UI;

namespace BelvoTix
{
    public class RoyaleUIController : MonoBehaviourBase
    {
        public GameObject damageFlash;
        public SceneFader sceneFader;

        /// <summary>
        /// cb and rc are both components of the Controller object: cb supplies the clock, player
        /// cap and character, and rc the survivor count and map size.
        /// </summary>
        private ControllerBase cb;

        public Text txtPing;

        public AudioClip bgmClip;

        public GameObject setPanel;
        public GameObject gameEndPanel;
        public GameObject gameEndRankPanel;
        public GameObject gameEndDataPanel;
        public GameObject gameEndUICanvas;

        public Text txtLastPerson;
        public Text txtTime;
        public Text killCountText, deadCountText;
        private RoyaleController rc;

        public Button btnParachute;
        public GameObject smallMap, smallMapCircle, smallPerfabs;
        public GameObject btnExpress;
        public GameObject safeCircleImagePerfab, bombCircleImagePerfab;

        public SimpleJoystick sj;

        public GameObject tips;

        void Start()
        {
            tips.gameObject.SetActive(true);
            // Whether the joystick snaps to the finger comes from Rocker().
            sj.GetComponent<SimpleJoystick>().SnapsToFinger = Rocker();
            cb = GameObject.Find("Controller").GetComponent<ControllerBase>();
            rc = GameObject.Find("Controller").GetComponent<RoyaleController>();
            txtPing.text = string.Empty;
            if (!ObteZo.ObteZowork.OffLine)
            {
                InvokeRepeating("getPing", 0, 1);
            }
            playBackGroundMusic(bgmClip);
            InvokeRepeating("ShowRemainPerson", 0, 1);
            InvokeRepeating("ShowLastTime", 0, 1);

            InvokeRepeating("RenderSmallMap", 0, 1);

            // Offline, any NetManager object is destroyed.
            if (ObteZo.ObteZowork.OffLine)
            {
                GameObject go = GameObject.FindGameObjectWithTag("NetManager");
                if (go != null)
                    Destroy(go);
            }
        }

        private void getPing()
        {
            txtPing.text = string.Format("Ping:{0}", ObteZo.ObteZowork.GetPing());
        }

        public void ShowAircraftUI()
        {
            btnParachute.gameObject.SetActive(true);
            btnExpress.SetActive(false);
        }

        public void ShowLandUI()
        {
            btnParachute.gameObject.SetActive(false);
            btnExpress.SetActive(true);
        }

        private void ShowLastTime()
        {
            // Minutes and zero-padded seconds: 125 s reads 2:05.
            txtTime.text = (cb.timeCache / 60) + ":" + (cb.timeCache % 60).ToString("d2");
        }

        private void ShowRemainPerson()
        {
            int personCount = rc.GetPlayerAndAICount();
            txtLastPerson.text = string.Format(GameData.getText("154"), personCount, cb.maxPlayerCount);
        }

        private void Update()
        {
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor)
            {
                if (Input.GetKeyDown(KeyCode.Escape))
                {
                    setPanel.GetComponent<UIPanelBase>().Show(true);
                }
            }
        }

        /// <summary>
        /// A squared stick magnitude above 0.001 moves the tank and stretches its movement arrow; a
        /// stick at (1, 0) gives an x scale of 1.5. Otherwise the arrow is hidden and the tank's
        /// sound stops.
        /// </summary>
        public void playerControl()
        {
            if (cb.character)
            {
                Vector3 move = new Vector3(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical"));
                Tank tank = cb.character.GetComponent<Tank>();
                if (move.sqrMagnitude > 0.001f)
                {
                    tank.SenstiveMove(move);
                    tank.movementImage.gameObject.SetActive(true);
                    tank.movementImage.transform.localScale = new Vector2(1 + move.sqrMagnitude / 2, 1);
                }
                else
                {
                    tank.movementImage.gameObject.SetActive(false);
                    if (tank != null && tank.audioSource != null)
                    {
                        tank.audioSource.Stop();
                    }
                }
            }
        }

        public void ShowGameEndDataPanel()
        {
            // Hides the HUD and shows the separate end canvas with the data panel.
            gameObject.SetActive(false);
            gameEndUICanvas.SetActive(true);
            gameEndDataPanel.gameObject.GetComponent<UIPanelBase>().Show(true);

        }

        public void ParachuteClick()
        {
            rc.Parachute();
            ShowLandUI();
        }

        public void ShowSetPanel()
        {
            setPanel.gameObject.GetComponent<UIPanelBase>().Show(true);
        }

        /// <summary>
        /// Rebuilt from scratch every second. World x and z map to minimap offsets through r, which
        /// is 95% of half the minimap size: with a 200-wide minimap (r.x 95) and mapSize.x 300, a
        /// point at x 60 sits at 95 * 60 / 150 = 38, and a circle of radius 120 is drawn 190 * 120
        /// / 150 = 152 wide.
        /// </summary>
        public void RenderSmallMap()
        {
            smallMap.RemoveAllChildren();
            smallMapCircle.RemoveAllChildren();

            GameObject theSafePlace = GameObject.FindGameObjectWithTag("SafePlace");
            if (theSafePlace != null)
            {
                SafePlace sp = theSafePlace.GetComponent<SafePlace>();
                Vector2 r = smallMap.GetComponent<RectTransform>().sizeDelta * 0.95f / 2;
                GameObject go = Instantiate(safeCircleImagePerfab, smallMap.transform);
                go.GetComponent<RectTransform>().anchoredPosition = new Vector2(r.x * theSafePlace.transform.localPosition.x / (rc.mapSize.x / 2), r.y * theSafePlace.transform.localPosition.z / (rc.mapSize.y / 2));
                go.GetComponent<RectTransform>().sizeDelta = new Vector2(r.x * 2 * sp.r / (rc.mapSize.x / 2), r.y * 2 * sp.r / (rc.mapSize.y / 2));

            }

            // The bomb zone goes under smallMapCircle; the other markers go under smallMap.
            GameObject theBombPlace = GameObject.FindGameObjectWithTag("BombPlace");
            if (theBombPlace != null)
            {
                BombPlace sp = theBombPlace.GetComponent<BombPlace>();
                Vector2 r = smallMap.GetComponent<RectTransform>().sizeDelta * 0.95f / 2;
                GameObject go = Instantiate(bombCircleImagePerfab, smallMapCircle.transform);
                go.GetComponent<RectTransform>().anchoredPosition = new Vector2(r.x * theBombPlace.transform.localPosition.x / (rc.mapSize.x / 2), r.y * theBombPlace.transform.localPosition.z / (rc.mapSize.y / 2));
                go.GetComponent<RectTransform>().sizeDelta = new Vector2(r.x * 2 * sp.r / (rc.mapSize.x / 2), r.y * 2 * sp.r / (rc.mapSize.y / 2));
            }

            // Marks the local player, or the aircraft while the player is still on board.
            GameObject go_localPlayerInstance = Tank.LocalPlayerInstance;
            if (go_localPlayerInstance != null)
            {
                Vector2 r = smallMap.GetComponent<RectTransform>().sizeDelta * 0.95f / 2;
                GameObject go = Instantiate(smallPerfabs, smallMap.transform);
                go.GetComponent<RectTransform>().anchoredPosition = new Vector2(r.x * go_localPlayerInstance.transform.localPosition.x / (rc.mapSize.x / 2), r.y * go_localPlayerInstance.transform.localPosition.z / (rc.mapSize.y / 2));
            }
            else
            {
                GameObject theAircraft = GameObject.FindGameObjectWithTag("Aircraft");
                if (theAircraft != null)
                {
                    Vector2 r = smallMap.GetComponent<RectTransform>().sizeDelta * 0.95f / 2;
                    GameObject go = Instantiate(smallPerfabs, smallMap.transform);
                    go.GetComponent<RectTransform>().anchoredPosition = new Vector2(r.x * theAircraft.transform.localPosition.x / (rc.mapSize.x / 2), r.y * theAircraft.transform.localPosition.z / (rc.mapSize.y / 2));

                }
            }
        }

        private bool isPaused = false;
        /// <summary>
        /// Real time at which the app was paused.
        /// </summary>
        private float cacheTime;

        /// <summary>
        /// On pause, a master with other players present hands over the master role, and the real
        /// time is recorded. On resume after more than PAUSE_LIMIT seconds, the client leaves the
        /// room and shows a disconnection notice; confirming it fades to the Main scene and
        /// destroys NetManager if still disconnected.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            isPaused = pauseStatus;

            if (isPaused)
            {
                if (ObteZo.ObteZowork.room != null && ObteZo.ObteZowork.room.PlayerCount > 1 && ObteZo.ObteZowork.IsMasterClient)
                {
                    ObteZo.ObteZowork.SwitchMaster();
                }
                cacheTime = Time.realtimeSinceStartup;
            }
            else
            {
                const float PAUSE_LIMIT = 4.0f;
                if (Time.realtimeSinceStartup - cacheTime > PAUSE_LIMIT)
                {
                    if (ObteZo.ObteZowork.room != null)
                    {
                        ObteZo.ObteZowork.LeaveRoom();
                    }
                    TipsUtils.ShowConifrmPanel("您已掉线！", () =>
                    {
                        sceneFader.FadeTo("Main");
                        if (NetWorkSend.Instance != null && ObteZo.ObteZowork.Connected == false)
                        {
                            GameObject go = GameObject.FindGameObjectWithTag("NetManager");
                            if (go != null)
                            {
                                GameObject.Destroy(go);
                            }
                        }
                    }, () => { }, false);
                }
            }
        }
    }

    /// <summary>
    /// Pairs a start and an end object for one aircraft route.
    /// </summary>
    public class AircfaftLine
    {
        public GameObject startPoint;
        public GameObject endPoint;
    }
}
