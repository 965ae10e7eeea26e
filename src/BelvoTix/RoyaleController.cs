/*
 * Runs a battle-royale match for one client. On start, the master client alone seeds room state,
 * AI opponents, props and scene hazards, while every client starts a one-second match clock and,
 * from 35 s, a survivor check. Update drives a RoyaleState machine keyed to that clock: aircraft
 * flight, parachute drop, a bomb zone at 40 s, and a safe circle at 55 s that shrinks at 105 s and
 * 135 s and vanishes at 165 s. When the survivor check sees one or fewer tanks and enemies it sets
 * GameOver. The result is then computed once, rewards are recorded through GlobalManager, the end
 * panels are filled, and the room is left three seconds later. RoyaleUIController is found at
 * start and works with this class in both directions: the parachute button and the automatic drop
 * both lead to Parachute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BelvoTix
{
    public class RoyaleController : ControllerBase
    {
        /// <summary>
        /// Found on the "UI" object in Start; it holds the aircraft and end-of-match panels and the
        /// kill and death counters.
        /// </summary>
        [NonSerialized] public RoyaleUIController ruc;

        public GameObject aircraftPrefab;

        /// <summary>
        /// Current phase of the match; Update advances it one step per clock threshold, and
        /// ExecutePersonCount can jump it to GameOver from any phase except End.
        /// </summary>
        public RoyaleState royaleState;

        /// <summary>
        /// Each point gets a scatter of props within PROP_RADIUS of it when the master client
        /// starts the match.
        /// </summary>
        public List<GameObject> bulidingPoints;

        /// <summary>
        /// Radii of the three safe-circle rounds (120, then 80, then 40) and of the bomb scatter
        /// around the bomb zone centre.
        /// </summary>
        public const float DEFAULT_SAFE_RADIUS = 120.0f;
        public const float DEFAULT_Bomb_RADIUS = 100.0f;
        public const float TwoRound_SAFE_RADIUS = 80.0f;
        public const float ThreeRound_SAFE_RADIUS = 40.0f;
        /// <summary>
        /// Seconds on the match clock: AI drops are scheduled between these two, and from
        /// PARACHUTE_END the player is dropped automatically and survivors are counted.
        /// </summary>
        private const float PARACHUTE_START = 2.0f;
        private const float PARACHUTE_END = 35.0f;

        /// <summary>
        /// Radius announced for the current safe circle; set at 55 s and given to the rebuilt
        /// circle at each shrink.
        /// </summary>
        [NonSerialized]
        public float safePlaceRadius;
        /// <summary>
        /// Copied from safePlaceRadius only at 75 s and at each shrink, and set to 0 once the
        /// circle disappears, so between 55 and 75 s it still holds its earlier value.
        /// </summary>
        public float realSafePlaceRadius;

        /// <summary>
        /// Set once the safe circle is removed at 165 s.
        /// </summary>
        [NonSerialized]
        public bool isSafePlaceDisappear = false;

        public int safePoisonInterval = 30;

        public GameObject safePlaceCirclePrefab, bombPlaceCirclePrefab;
        /// <summary>
        /// Set when the survivor check finds one or fewer left, so the result ranks this client
        /// first without recounting.
        /// </summary>
        private bool isKing = false;

        /// <summary>
        /// Indexed together: the aircraft starts at start point r and flies to end point r, with r
        /// from 0 to 3, so each list needs at least four entries.
        /// </summary>
        public List<GameObject> aircraftStartPoints;
        public List<GameObject> aircraftEndPoints;
        /// <summary>
        /// Base AI strength and aim, computed once in SpawComputer and jittered for each AI
        /// spawned.
        /// </summary>
        [NonSerialized]
        private float computerAblitityRate;
        [NonSerialized]
        private float computerShootAccuracy;

        public GameObject bombPointPrefab;

        /// <summary>
        /// Centre of the current air-raid zone, chosen when the bombing starts.
        /// </summary>
        [NonSerialized]
        public Vector3 bombPlaceCenterPoint;

        /// <summary>
        /// Experience passed to AddLevelExperience at the end of every match.
        /// </summary>
        public const int GRADE_EXPERIENCE = 0;
        /// <summary>
        /// Props land at a random point inside a circle of this radius around their building point.
        /// </summary>
        public const float PROP_RADIUS = 30.0f;

        /// <summary>
        /// Shared setup runs only on the master client; every client starts the survivor check and
        /// the match clock and joins the battle scene.
        /// </summary>
        private void Start()
        {
            flags = Resources.LoadAll<Sprite>("Graphics/Flags");

            ruc = GameObject.Find("UI").GetComponent<RoyaleUIController>();

            if (ObteZo.ObteZowork.IsMasterClient)
            {
                // The room-wide kill count starts at 0; before the drop ends, GetPlayerAndAICount
                // subtracts it from maxPlayerCount.
                Hashtable data = new Hashtable();
                data.Add("ROOM_KILL_COUNT", 0);
                ObteZo.ObteZowork.room.SetCustomProperties(data, null, false);

                ObteZo.ObteZowork.InstantiateSceneObject("ObteZoManager", Vector3.zero);

                // AI drops are only scheduled here; each arrives between 2 and 35 s later.
                SpawComputer();
                List<RoyalePropData> propData = GameData.getAllData<RoyalePropData>();
                foreach (GameObject point in bulidingPoints)
                {
                    foreach (RoyalePropData info in propData)
                    {
                        // Each prop entry is tried Count times per building point: ground
                        // buildings always spawn, other categories only when GetRandomNumber(0, 1)
                        // returns 1.
                        for (int i = 0; i < info.Count; i++)
                        {
                            if (info.Category == (int)RoyalePropGategory.GroundBuilding)
                            {
                                Vector2 randomCircle = UnityEngine.Random.insideUnitCircle * PROP_RADIUS;
                                Vector3 pos = point.transform.position + new Vector3(randomCircle.x, 0, randomCircle.y);
                                ObteZo.ObteZowork.InstantiateSceneObject(info.Prefabs, pos);
                            }
                            else
                            {
                                int r = MathUtils.GetRandomNumber(0, 1);
                                if (r == 1)
                                {
                                    Vector2 randomCircle = UnityEngine.Random.insideUnitCircle * PROP_RADIUS;
                                    Vector3 pos = point.transform.position + new Vector3(randomCircle.x, 0, randomCircle.y);
                                    ObteZo.ObteZowork.InstantiateSceneObject(info.Prefabs, pos);
                                }
                            }
                        }
                    }
                }

                ShowRandomLevelHandle();
                // First turret handling at 20 s, then every 60 s.
                InvokeRepeating("SceneTurretHandeInterval", 20, 60);
                SpawSceneMinePlace();
            }

            // Survivor checks start at 35 s, once the drop is over, and repeat every 3 s.
            InvokeRepeating("ExecutePersonCount", PARACHUTE_END, 3.0f);
            // The match clock: timeCache counts whole seconds from the start of the match.
            InvokeRepeating("AddTimeCache", 1.0f, 1.0f);

            ObteZo.ObteZowork.JoinBattleScene();
        }
        /// <summary>
        /// Runs on the master, scheduled 50 times when the bombing starts; each bomb lands
        /// uniformly inside a disc of radius 100 around bombPlaceCenterPoint.
        /// </summary>
        private void SpawBombPoint()
        {
            Vector2 randomCircle = UnityEngine.Random.insideUnitCircle * RoyaleController.DEFAULT_Bomb_RADIUS;
            Vector3 pos = this.bombPlaceCenterPoint + new Vector3(randomCircle.x, 0, randomCircle.y);
            ObteZo.ObteZowork.InstantiateSceneObject(this.bombPointPrefab.name,  pos);
        }

        /// <summary>
        /// Ends the match when one or fewer tanks and enemies remain after the drop; the End check
        /// keeps a finished match from being reopened.
        /// </summary>
        private void ExecutePersonCount()
        {
            if (timeCache >= PARACHUTE_END && royaleState != RoyaleState.End)
            {
                int count = GetPlayerAndAICount();
                if (count <= 1)
                {
                    royaleState = RoyaleState.GameOver;
                    isKing = true;
                }
            }
        }

        /// <summary>
        /// Drops the local player at the aircraft's position, or at the origin if no aircraft is
        /// found, and wires its death and kill events to the HUD. totalKillCount follows the kill
        /// event for the end-of-match rewards. Moving to Battle stops Update from dropping the
        /// player again.
        /// </summary>
        public void Parachute()
        {
            GameObject aircraft = GameObject.FindGameObjectWithTag("Aircraft");
            Vector3 pos = Vector3.zero;
            if (aircraft != null)
            {
                pos = aircraft.transform.position;
            }
            Tank player = SpawPlayer(1.0f, pos);
            player.onDead += (count) => { ruc.deadCountText.text = count.ToString(); };
            player.onKill += (count) => { ruc.killCountText.text = count.ToString(); totalKillCount = count; };
            royaleState = RoyaleState.Battle;
        }

        /// <summary>
        /// Spawns the hero marked IsBattle with rune buffs applied to its stats, and stores it in
        /// character, which the UI reads for movement input; the camera's orthographic size comes
        /// from the hero's ViewSize.
        /// </summary>
        public override Tank SpawPlayer(float rate, Vector3 pos)
        {
            UserData user = GlobalManager.getUserData();

            var userHeroData = user.Heros.FirstOrDefault(a => a.IsBattle == true);
            TankData data = GameData.getSingleData<TankData>(userHeroData.ID);
            data = GlobalManager.ApplyRuneBuff(data);

            GameObject player = ObteZo.ObteZowork.Instantiate(data.Prefabs, pos);
            character = player;
            Tank tank = player.GetComponent<Tank>();
            tank.setData(data, rate, userHeroData.Level);

            //Adjust camera
            Camera.main.GetComponent<Camera>().orthographicSize = data.ViewSize;
            InitCameraFollow(player.transform);

            return tank;
        }

        /// <summary>
        /// Fills each seat the room lacks with an AI: with maxPlayerCount 10 and 3 players, 7
        /// SpawSingleComputer calls are scheduled at random times from 2 to 35 s. Nothing is
        /// scheduled when there is no room.
        /// </summary>
        public void SpawComputer()
        {
            UserData userData = GlobalManager.getUserData();
            // Opponent strength grows with the player's win count, using TOTAL_SUCCESS_COUNT_BASE
            // (100) as the divisor. For 40 wins, ability = 1 + 0.4 * 0.5 = 1.2 and accuracy =
            // 10 - 4 = 6.
            computerAblitityRate = 1.0f + (float)userData.TotalSuccessCount / TOTAL_SUCCESS_COUNT_BASE * 0.5f;
            // Accuracy falls linearly with wins and reaches 0 at 100 wins.
            computerShootAccuracy = 10 - 10 * ((float)userData.TotalSuccessCount / TOTAL_SUCCESS_COUNT_BASE);
            if (ObteZo.ObteZowork.room != null)
            {
                int n = maxPlayerCount - ObteZo.ObteZowork.room.PlayerCount;
                if (n > 0)
                {
                    for (int i = 0; i < n; i++)
                    {
                        float seconds = UnityEngine.Random.Range(PARACHUTE_START, PARACHUTE_END);
                        Invoke("SpawSingleComputer", seconds);
                    }
                }
            }
        }

        /// <summary>
        /// Spawns a random enemy type 2 units below the aircraft and adds it to enemys; skipped
        /// once the match has ended, since these delayed calls can still be pending.
        /// </summary>
        public void SpawSingleComputer()
        {
            if (royaleState != RoyaleState.End)
            {
                GameObject aircraft = GameObject.FindGameObjectWithTag("Aircraft");
                Vector3 pos = Vector3.zero;
                if (aircraft != null)
                {
                    pos = aircraft.transform.position - new Vector3(0, 2, 0);
                }
                List<EnemyData> datas = GameData.getAllData<EnemyData>();
                int _index = MathUtils.GetRandomNumber(0, datas.Count - 1);
                EnemyData data = datas[_index];

                GameObject enemy = ObteZo.ObteZowork.InstantiateSceneObject(data.Prefabs, pos);
                Enemy ai = enemy.GetComponent<Enemy>();

                // With a base of 1.2, the ability falls in 1.0 to 1.4; with a base accuracy of 6,
                // the accuracy falls in 4 to 8.
                float _ablitity = UnityEngine.Random.Range(computerAblitityRate - 0.2f, computerAblitityRate + 0.2f);
                ai.setData(data, _ablitity);
                float _shootAccuracy = UnityEngine.Random.Range(computerShootAccuracy - 2, computerShootAccuracy + 2);
                ai.shootAccuracy = _shootAccuracy;
                enemys.Add(ai);
            }
        }
        /// <summary>
        /// Every case after Start waits for a clock threshold and then advances state, so each
        /// phase runs at most once per match: 40 s bomb zone, 55 s safe circle of radius 120, 60 s
        /// bomb zone removed, 65 s warning, 75 s radius takes effect, 105 s shrink to 80, 135 s
        /// shrink to 40, 165 s circle gone.
        /// </summary>
        private void Update()
        {
            switch (royaleState)
            {
                case RoyaleState.None:
                    royaleState = RoyaleState.Start; 
                    break;
                case RoyaleState.Start:
                    if (ObteZo.ObteZowork.IsMasterClient)
                    {
                        // Random.Range with ints excludes 4, so r picks one of the first four
                        // start and end points.
                        int r = UnityEngine.Random.Range(0, 4);
                        GameObject aircraft = ObteZo.ObteZowork.InstantiateSceneObject(aircraftPrefab.name, aircraftStartPoints[r].transform.position);
                        Aircraft controller = aircraft.GetComponent<Aircraft>();
                        controller.endPoint = aircraftEndPoints[r].transform.position;
                        ShowRandomLevelHandle();
                    }
                    ruc.ShowAircraftUI();
                    royaleState = RoyaleState.Aircraft;
                    break;
                case RoyaleState.Aircraft:
                    if (timeCache >= PARACHUTE_END)
                    {
                        // Drops the player automatically at 35 s if the button was not pressed;
                        // Parachute moves state to Battle, which ends this case.
                        ruc.ParachuteClick();
                    }
                    break;
                case RoyaleState.Battle:
                    // Bombing starts 5 s after the automatic drop.
                    if (timeCache >= 40)
                    {
                        TipsUtils.ShowTips(GameData.getText("162"));

                        // The bomb zone centre is chosen on every client, but only the master's
                        // circle and bombs are spawned, within 135 of the origin.
                        Vector2 randomCircleSafe = UnityEngine.Random.insideUnitCircle * 135.0f;
                        this.bombPlaceCenterPoint = new Vector3(randomCircleSafe.x, 0, randomCircleSafe.y);

                        if (ObteZo.ObteZowork.IsMasterClient)
                        {
                            ObteZo.ObteZowork.InstantiateSceneObject(this.bombPlaceCirclePrefab.name, this.bombPlaceCenterPoint);
                            // 50 bombs, each after a whole-second delay from 0 to 19.
                            for (int i = 0; i < 50; i++)
                            {
                                int time = UnityEngine.Random.Range(0, 20);
                                Invoke("SpawBombPoint" , time);
                            }
                        }
                        royaleState = RoyaleState.BombStart;
                    }
                    break;
                case RoyaleState.BombStart:
                    if (timeCache >= (40 + 15))
                    {
                        TipsUtils.ShowTips(GameData.getText("150"));
                        // Every client records the radius, but only the master spawns the circle,
                        // within 135 of the origin.
                        safePlaceRadius = DEFAULT_SAFE_RADIUS;

                        if (ObteZo.ObteZowork.IsMasterClient)
                        {
                            Vector2 randomCircleSafe = UnityEngine.Random.insideUnitCircle * 135.0f;
                            Vector3 pos = new Vector3(randomCircleSafe.x, 0, randomCircleSafe.y);
                            ObteZo.ObteZowork.InstantiateSceneObject(safePlaceCirclePrefab.name, pos);

                        }
                        royaleState = RoyaleState.SafeRefresh;
                    }
                    break;

                case RoyaleState.SafeRefresh:
                    if (timeCache >= (40 + 20))
                    {
                        TipsUtils.ShowTips(GameData.getText("163"));
                        GameObject theBombPlace = GameObject.FindGameObjectWithTag("BombPlace");
                        if (theBombPlace != null)
                        {
                            // Each client removes the bomb zone circle locally.
                            ObteZo.ObteZowork.DestoryLocal(theBombPlace);
                        }
                        royaleState = RoyaleState.PoisonusTip;
                    }
                    break;
                case RoyaleState.PoisonusTip:
                    if (timeCache >= (40 + 25))
                    {
                        TipsUtils.ShowTips(GameData.getText("147"));
                        royaleState = RoyaleState.BombEnd;
                    }
                    break;

                case RoyaleState.BombEnd:
                    if (timeCache >= (40 + 35))
                    {
                        TipsUtils.ShowTips(GameData.getText("151"));
                        // The announced radius of 120 only takes effect here, 20 s after the
                        // circle appears.
                        realSafePlaceRadius = safePlaceRadius;
                        royaleState = RoyaleState.PoisonousFamine;
                    }
                    break;

                case RoyaleState.PoisonousFamine:
                    if (timeCache >= (40 + 35 + 30))
                    {
                        TipsUtils.ShowTips(GameData.getText("152"));
                        safePlaceRadius = TwoRound_SAFE_RADIUS;
                        // The circle shrinks by replacing the tagged SafePlace object with a new
                        // one from Unity's Instantiate at the same spot, with r set to the new
                        // radius; if none is found, only the radii change.
                        GameObject safePlace = GameObject.FindGameObjectWithTag("SafePlace");
                        if (safePlace != null)
                        {
                            Vector3 pos = safePlace.transform.position;
                            ObteZo.ObteZowork.DestoryLocal(safePlace);
                            GameObject go = Instantiate(safePlaceCirclePrefab, pos, Quaternion.identity);
                            SafePlace sp = go.GetComponent<SafePlace>();
                            if (sp != null)
                            {
                                sp.r = safePlaceRadius;
                            }
                        }

                        realSafePlaceRadius = safePlaceRadius;
                        royaleState = RoyaleState.SafeSmallOne;
                    }
                    break;

                case RoyaleState.SafeSmallOne:
                    if (timeCache >= (40 + 35 + 30 + 30))
                    {
                        TipsUtils.ShowTips(GameData.getText("152"));
                        // Second shrink, the same replacement as the first, now to radius 40.
                        safePlaceRadius = ThreeRound_SAFE_RADIUS;

                        GameObject safePlace = GameObject.FindGameObjectWithTag("SafePlace");
                        if (safePlace != null)
                        {
                            Vector3 pos = safePlace.transform.position;
                            ObteZo.ObteZowork.DestoryLocal(safePlace);
                            GameObject go = Instantiate(safePlaceCirclePrefab, pos, Quaternion.identity);
                            SafePlace sp = go.GetComponent<SafePlace>();
                            if (sp != null)
                            {
                                sp.r = safePlaceRadius;
                            }
                        }

                        realSafePlaceRadius = safePlaceRadius;
                        royaleState = RoyaleState.SafeSmallTwo;

                    }
                    break;

                case RoyaleState.SafeSmallTwo:
                    if (timeCache >= (40 + 35 + 30 + 30 + 30))
                    {
                        // Radius 0 and isSafePlaceDisappear mark the circle as gone; unlike the
                        // shrinks, the object is destroyed with Unity's Destroy and not replaced.
                        realSafePlaceRadius = 0.0f;
                        isSafePlaceDisappear = true;
                        TipsUtils.ShowTips(GameData.getText("153"));
                        GameObject safePlace = GameObject.FindGameObjectWithTag("SafePlace");
                        if (safePlace != null)
                        {
                            Destroy(safePlace);
                        }
                        royaleState = RoyaleState.SafeDisappear;
                    }
                    break;
                case RoyaleState.SafeDisappear:
                    break;

                case RoyaleState.GameOver:
                    // Results are computed once: moving to End keeps both this case and
                    // ExecutePersonCount from running again, and the end panel follows 3 s later.
                    CaluateResult();
                    Invoke("DelayShowGameOver", 3.0f);
                    royaleState = RoyaleState.End;
                    break;
            }
        }

        /// <summary>
        /// Shows the final data panel and leaves the room.
        /// </summary>
        private void DelayShowGameOver()
        {
            ruc.ShowGameEndDataPanel();
            ObteZo.ObteZowork.LeaveRoom();
        }

        /// <summary>
        /// Gold and gem rules used by GetSortGold and GetSortGem.
        /// </summary>
        public const int GET_GOLD_BASE = 100;
        public const int GET_GOLD_BASE_REDUCE = 10;
        public const int GET_GOLD_BASE_PER_KILL = 10;
        public const int GET_GEM_BASE = 3;

        /// <summary>
        /// Kept in step with the player's onKill count; adds 10 gold per kill and feeds the kill
        /// statistics.
        /// </summary>
        [NonSerialized] 
        public int totalKillCount = 0;

        /// <summary>
        /// Until 35 s the count is maxPlayerCount minus the room kill count, since tanks may not
        /// have landed yet; after that it counts objects tagged Tank and Enemy. The UI also calls
        /// this every second.
        /// </summary>
        public int GetPlayerAndAICount()
        {
            int count = 0;
            if (timeCache <= PARACHUTE_END)
            {
                int roomKillCount = 0;
                if (ObteZo.ObteZowork.room != null)
                {
                    Hashtable data = ObteZo.ObteZowork.room.CustomProperties;
                    if (data["ROOM_KILL_COUNT"] != null)
                    {
                        // Read as an int, as the master stored it in Start.
                        roomKillCount = (int)data["ROOM_KILL_COUNT"];
                    }
                }
                count = maxPlayerCount - roomKillCount;
            }
            else
            {
                GameObject[] p = GameObject.FindGameObjectsWithTag("Tank");
                GameObject[] e = GameObject.FindGameObjectsWithTag("Enemy");
                count = p.Length + e.Length;
            }
            return count;
        }

        /// <summary>
        /// A client that lost ranks one place behind those still standing: with 3 tanks and enemies
        /// left, its rank is 4. Rank then sets stars, gold, statistics and every end-panel text.
        /// </summary>
        private void CaluateResult()
        {
            int count = 0;
            int rank = 0;

            if (isKing == false)
            {
                //Getting Rank
                count = GetPlayerAndAICount();
                rank = count + 1;
            }
            else
            {
                //First
                rank = 1;
            }

            // Rank 4 gives 0 stars, which hides the rank panel and the star reward line.
            int star = GetSortRank(rank);
            GlobalManager.AddStar(star);
            GlobalManager.AddAdShowCount();

            if (rank == 1)
            {
                GlobalManager.AddMvpCount();
                GlobalManager.AddChickenCount(1);
                GlobalManager.AddTotalPlay(true);
            }
            else
            {
                GlobalManager.AddTotalPlay(false);
            }

            GlobalManager.AddKillCount(totalKillCount);
            GlobalManager.AddLevelExperience(GRADE_EXPERIENCE);

            RoyaleGameEndPanel panelGameEnd = ruc.gameEndPanel.GetComponent<RoyaleGameEndPanel>();
            // Chinese rank text reading "place N", with the number in green.
            panelGameEnd.txtRank.text = string.Format("第<color=#00EC15FF>{0}</color>名", rank);
            if (star == 0)
            {
                panelGameEnd.isShowRankPanel = false;
            }

            RoyaleGameEndRankPanel panelGameEndRank = ruc.gameEndRankPanel.GetComponent<RoyaleGameEndRankPanel>();
            panelGameEndRank.ShowRank(star);

            UserData user = GlobalManager.getUserData();
            RoyaleGameEndDataPanel panelGameEndData = ruc.gameEndDataPanel.GetComponent<RoyaleGameEndDataPanel>();
            panelGameEndData.txtName.text = user.Name;
            if (rank == 1)
            {
                panelGameEndData.txtDes.text = GameData.getText("142");
            }
            else
            {
                panelGameEndData.txtDes.text = GameData.getText("143");
            }

            if (user.IsVip == 1)
            {
                panelGameEndData.labVip.gameObject.SetActive(true);
                panelGameEndData.labVip.text = "VIP +" + 20.0f + "%";
            }
            else
            {
                panelGameEndData.labVip.gameObject.SetActive(false);
            }

            int earnedGold = GetSortGold(rank);
            if (user.IsVip == 1)
            {
                // VIP adds 20% rounded down: 57 gold becomes 57 + 11 = 68.
                earnedGold = earnedGold + (int)(earnedGold * 0.2f);
            }

            panelGameEndData.imgGold.sprite = Resources.Load<UnityEngine.Sprite>("Graphics/GUI Kit/07_Message/icon_coin");
            panelGameEndData.txtGetGold.text = earnedGold.ToString();
            GlobalManager.AddGold(earnedGold);

            if (star == 0)
            {
                panelGameEndData.starRewardPanel.gameObject.SetActive(false);
            }
            else if (star == 1)
            {
                panelGameEndData.labStartReward.text = "增加:";
            }
            else if (star == -1)
            {
                panelGameEndData.labStartReward.text = "减少:";
            }
            // Stars are shown without a sign; the label set above says gain or loss.
            panelGameEndData.txtGetStar.text = Mathf.Abs(star).ToString();

            panelGameEndData.txtJuxian.text = GlobalManager.GetRankTitle(user.Rank) + " Lv" + user.Level.ToString();
            panelGameEndData.txtKill.text = string.Format(GameData.getText("30"), totalKillCount);
            panelGameEndData.txtRank.text = string.Format(GameData.getText("144"), rank, maxPlayerCount);

            panelGameEnd.gameObject.SetActive(true);
        }

        /// <summary>
        /// Gems: 3, 2 and 1 for ranks 1 to 3, and 0 for any other rank.
        /// </summary>
        public int GetSortGem(int sort)
        {
            int gem = 0;
            if (sort == 1)
            {
                gem = GET_GEM_BASE;
            }
            else if (sort == 2)
            {
                gem = 2;
            }
            else if (sort == 3)
            {
                gem = 1;
            }
            return gem;
        }
        /// <summary>
        /// Rank 1 earns 100, ranks 2 to 9 earn 100 minus 10 per place, rank 10 and beyond earn 10,
        /// and any rank below 1 earns nothing; 10 per kill is added. Rank 5 with 2 kills gives 50 +
        /// 20 = 70.
        /// </summary>
        public int GetSortGold(int sort)
        {
            int gold = 0;
            if (sort == 1)
            {
                gold += GET_GOLD_BASE;
            }
            else if (sort >= 2 && sort <= 9)
            {
                gold += GET_GOLD_BASE - sort * GET_GOLD_BASE_REDUCE;
            }
            else if (sort >= 10)
            {
                gold += GET_GOLD_BASE_REDUCE;
            }

            gold += totalKillCount * GET_GOLD_BASE_PER_KILL;
            return gold;
        }

        /// <summary>
        /// Star change by rank: +1 for ranks 1 to 3, 0 for ranks 4 to 8, and -1 otherwise,
        /// including rank 0 or below.
        /// </summary>
        public int GetSortRank(int sort)
        {
            int rank = 0;
            if (sort >= 1 && sort <= 3)
            {
                rank = 1;
            }
            else if (sort >= 4 && sort <= 8)
            {
                rank = 0;
            }
            else
            {
                rank = -1;
            }
            return rank;
        }
    }
}
