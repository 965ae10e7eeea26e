/*
 * Shared match logic that mode controllers build on. It spawns the local player's tank through
 * ObteZowork and points the camera at it, and the master client fills the map with experience
 * cubes, computer enemies, crates and turrets and removes computers as players join. StartMatch
 * starts the spawners and the one-second clock in timeCache, and UpdateMatch ends the match once
 * that clock reaches the mode's time. The scoreboard comes from the master's enemy views plus the
 * room's player objects, then ranked. The enemys and experienceCubes lists record what this
 * controller spawned, and the cube top-up and computer trimming read their counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Analytics;
using System.Collections;
using ObteZo;

namespace BelvoTix
{
    /// <summary>
    /// Base game controller that spawns the local tank, computer enemies, experience cubes, crates
    /// and turrets, and builds the scoreboard list. Networked spawns go through ObteZowork.
    /// </summary>
    public class ControllerBase : MonoBehaviour
    {
        /// <summary>
        /// Full width and depth of the play area, centred on the origin. GetMapRandomPosition draws
        /// x and z between minus and plus half of each, so the default 80 by 80 passes bounds of
        /// -40 and 40.
        /// </summary>
        public Vector2 mapSize = new Vector2(80, 80);

        public const int GOLD_PER_ONE_KILL = 5;

        public const int EXPERIENCE_CUBE_COUNT = 50;
        /// <summary>
        /// Period in seconds of the cube top-up that SwitchMasterSpawHandle starts; each tick adds
        /// at most one cube.
        /// </summary>
        public const float CUBE_SPAW_TIME = 1.0f;

        public const float CRATE_SPAW_TIME = 30;

        public const float TURRET_SPAW_TIME = 60;

        public const float ABILITY_RATE_MIN = 0.7f;
        public const float ABILITY_RATE_MAX = 1.5f;

        public const int TOTAL_SUCCESS_COUNT_BASE = 100;

        [NonSerialized]
        public int rommKillCount;

        [NonSerialized]
        public List<Enemy> enemys = new List<Enemy>();

        public int maxPlayerCount = 6;

        public GameObject ExperienceCubePrefabs;

        public GameObject CratePrefabs;

        public GameObject TurretNPCPrefabs;

        public GameObject SafeRoomPrefabs;

        public GameObject MinePlacePrefabs;

        [NonSerialized]
        public List<GameObject> experienceCubes = new List<GameObject>();

        [NonSerialized]
        public int timeCache;

        [NonSerialized]
        public GameState gameState;

        [NonSerialized]
        public GameObject character;

        /// <summary>
        /// Period in seconds between ComputerCountHandle passes.
        /// </summary>
        private const float timeBetweenSpawn = 5f;

        [NonSerialized]
        public Sprite[] flags;

        public bool IsShowIamge = true;

        /// <summary>
        /// Candidates for ShowRandomLevelHandle, which picks one index and sends it to every
        /// client.
        /// </summary>
        public List<GameObject> Levels;

        /// <summary>
        /// Spawn points for turrets; like safeRoomPoints and minePlacePoints, each spawn picks one
        /// at random and needs at least one entry, since indexing an empty list throws.
        /// </summary>
        public List<GameObject> turrentPoints;

        public List<GameObject> safeRoomPoints;

        public List<GameObject> minePlacePoints;


        /// <summary>
        /// Spawns the hero the user marked IsBattle at a random map position, set up with the
        /// rune-buffed data. A user with no such hero makes FirstOrDefault return null, and the ID
        /// read then throws. The tank is also stored in character, and the main camera's
        /// orthographic size is set to the tank's ViewSize before the camera starts following it.
        /// </summary>
        public virtual Tank SpawPlayer(float rate)
        {

            UserData userData = GlobalManager.getUserData();

            UserHeroData userHeroData = userData.Heros.FirstOrDefault(a => a.IsBattle == true);

            TankData tankData = GameData.getSingleData<TankData>(userHeroData.ID);

            //应用符文
            TankData tankDataBuff = GlobalManager.ApplyRuneBuff(tankData);


            Vector3 random = GetMapRandomPosition();

            // ObteZowork.Instantiate creates a player-owned object, unlike the
            // InstantiateSceneObject calls used for enemies and pickups.
            GameObject obj = ObteZowork.Instantiate(tankDataBuff.Prefabs, random);

            character = obj;

            Tank playerModel = obj.GetComponent<Tank>();

            playerModel.setData(tankDataBuff, rate, userHeroData.Level);

            Camera.main.GetComponent<Camera>().orthographicSize = tankDataBuff.ViewSize;

            InitCameraFollow(obj.transform);

            return playerModel;

        }

        /// <summary>
        /// Same as the other overload, except that the caller chooses the spawn position.
        /// </summary>
        public virtual Tank SpawPlayer(float rate, Vector3 pos)
        {

            UserData userData = GlobalManager.getUserData();

            UserHeroData userHeroData = userData.Heros.FirstOrDefault(a => a.IsBattle == true);

            TankData tankData = GameData.getSingleData<TankData>(userHeroData.ID);

            //应用符文
            TankData tankDataBuff = GlobalManager.ApplyRuneBuff(tankData);      

            GameObject obj = ObteZowork.Instantiate(tankDataBuff.Prefabs, pos);
            character = obj;

            Tank playerModel = obj.GetComponent<Tank>();

            playerModel.setData(tankDataBuff, rate, userHeroData.Level);

            Camera.main.GetComponent<Camera>().orthographicSize = tankDataBuff.ViewSize;

            InitCameraFollow(obj.transform);

            return playerModel;

        }

        /// <summary>
        /// Scales base and current life and power by rate, truncating each result to an int: with
        /// rate 0.7, a LifeBase of 101 becomes 70.
        /// </summary>
        public void ChangeTankAbility(Tank _playerModel, float rate)
        {
            _playerModel.LifeBase = (int)(_playerModel.LifeBase * rate);
            _playerModel.Life = (int)(_playerModel.Life * rate);
            _playerModel.Power = (int)(_playerModel.Power * rate);
            _playerModel.PowerBase = (int)(_playerModel.PowerBase * rate);

        }

        public void InitCameraFollow(Transform transform)
        {
            // GameObject.Find returns null when no CameraRig exists, and GetComponent on it would
            // then throw, so the null check below only covers a rig without a CameraFollow.
            CameraFollow cameraFollow = GameObject.Find("CameraRig").GetComponent<CameraFollow>();
            if (cameraFollow != null)
            {
                cameraFollow.m_TankToFollowTransform = transform;
            }
        }

        public Vector3 GetMapRandomPosition()
        {
            // Both draws are ints, so spawn positions always have whole-number x and z.
            int x = MathUtils.GetRandomNumber(-(int)(mapSize.x / 2), (int)(mapSize.x / 2));
            int z = MathUtils.GetRandomNumber(-(int)(mapSize.y / 2), (int)(mapSize.y / 2));
            return new Vector3(x, 0.01f, z);
        }

        /// <summary>
        /// Picks a random EnemyData entry, spawns it as a scene object and registers it in enemys.
        /// With no room it spawns nothing and returns null, which callers must check.
        /// </summary>
        public Enemy SpawSingleComputer(Vector3 pos, float abilityRate)
        {
            if (ObteZowork.room != null)
            {
                List<EnemyData> enemyDatas = GameData.getAllData<EnemyData>();
                int num = MathUtils.GetRandomNumber(0, enemyDatas.Count - 1);
                EnemyData enemyData = enemyDatas[num];
                GameObject obj = ObteZowork.InstantiateSceneObject(enemyData.Prefabs, pos);
                Enemy enemy = obj.GetComponent<Enemy>();
                enemy.setData(enemyData, abilityRate);
                enemys.Add(enemy);
                return enemy;
            }
            return null;
        }

        /// <summary>
        /// Runs as a coroutine until the match ends (UpdateMatch stops it). Every timeBetweenSpawn
        /// seconds it removes computer enemies so that players plus computers do not exceed
        /// maxPlayerCount. It reads ObteZowork.room without a null check.
        /// </summary>
        public IEnumerator ComputerCountHandle()
        {
            while (true)
            {
                int playerCount = ObteZowork.room.playerList.Count;
                int computerCount = enemys.Count;
                int totalCount = playerCount + computerCount;
                if (totalCount > maxPlayerCount)
                {
                    // Worked case with maxPlayerCount 6: 3 players and 5 computers make 8, an
                    // excess of 2, which is under 5, so the two oldest computers at the front are
                    // removed. With 6 players and 2 computers, the excess of 2 is not under 2, so
                    // every computer goes.
                    if (totalCount - maxPlayerCount < computerCount)
                    {
                        //少删除一部分
                        for (int i = 0; i < totalCount - maxPlayerCount; i++)
                        {
                            Destroy(enemys[0].gameObject);
                            enemys.RemoveAt(0);
                        }
                    }
                    else
                    {
                        //全删除
                        for (int i = 0; i < computerCount; i++)
                        {
                            Destroy(enemys[i].gameObject);
                        }
                        enemys.Clear();
                    }
                }

                if (GlobalManager.modeCategory == ModeCategory.Team)
                {
                    ChangeEnemyTeam();
                }

                // The first pass runs as soon as the coroutine starts; later passes follow every
                // timeBetweenSpawn seconds.
                yield return new WaitForSeconds(timeBetweenSpawn);
            }
        }

        /// <summary>
        /// Resends each computer's nickname text, image name and a 0 to all clients, and in Team
        /// mode sends its camp to CustomTarget.Othter only.
        /// </summary>
        public void ChangeMasterEnemyHandle()
        {
            foreach (Enemy enemy in enemys)
            {
                enemy.rangerView.RPC("SetNameRPC", CustomTarget.All, new object[] { enemy.nicName.text, enemy.ImageName, 0 });
                if (GlobalManager.modeCategory == ModeCategory.Team)
                {
                    enemy.rangerView.RPC("SetCamp", CustomTarget.Othter, new object[] { enemy.Camp });
                }
            }
        }

        /// <summary>
        /// Appends every object tagged Enemy to enemys without clearing the list first, so entries
        /// already present are added again.
        /// </summary>
        public void AddAllEnemysToStore()
        {
            GameObject[] enemyArray = GameObject.FindGameObjectsWithTag("Enemy");
            foreach (GameObject obj in enemyArray)
            {
                Enemy enemy = obj.GetComponent<Enemy>();
                enemys.Add(enemy);
            }
        }
        /// <summary>
        /// The three spawners are started by method name, so renaming any of those methods stops
        /// that spawner without an error at compile time. Cubes tick every second after 2 s, crates
        /// every 30 s after 5 s, and turrets every 60 s after 5 s.
        /// </summary>
        public void SwitchMasterSpawHandle()
        {
            InvokeRepeating("SceneExperienceCubeHande", 2, CUBE_SPAW_TIME);
            InvokeRepeating("SpawSingleCrate", 5, CRATE_SPAW_TIME);
            InvokeRepeating("SceneTurretHandeInterval", 5f, TURRET_SPAW_TIME);
        }

        /// <summary>
        /// Advances the match clock by one second. Mode controllers run it once a second with
        /// InvokeRepeating from the start of the match.
        /// </summary>
        public void AddTimeCache()
        {
            timeCache++;
        }

        /// <summary>
        /// Starts a Melee or Team match: the master fills the map with cubes and computers
        /// (spawComputer), shows a random level and starts the spawners; every client starts the
        /// match clock and joins the battle scene.
        /// </summary>
        protected void StartMatch(Action spawComputer)
        {
            if (ObteZowork.IsMasterClient)
            {
                SpawExperienceCubes();
                spawComputer();
                ShowRandomLevelHandle();
                SwitchMasterSpawHandle();
                // UpdateMatch's StopAllCoroutines is what ends this loop.
                StartCoroutine(ComputerCountHandle());
            }

            // Every client, not only the master, counts match time, so each client ends the match
            // from its own clock.
            InvokeRepeating("AddTimeCache", 1.0f, 1.0f);
            ObteZowork.JoinBattleScene();
        }

        /// <summary>
        /// Run from Update in Melee and Team. When the clock reaches matchTime the match ends:
        /// ComputerCountHandle stops, caluateResult runs at once, the controller's
        /// DelayShowGameOver (which leaves the room) 3 seconds later.
        /// </summary>
        protected void UpdateMatch(int matchTime, Action caluateResult)
        {
            // The End state makes this fire once. StopAllCoroutines stops every coroutine on this
            // component, not only ComputerCountHandle, and the Invoke needs a DelayShowGameOver
            // method on the concrete controller.
            if (gameState != GameState.End && timeCache >= matchTime)
            {
                gameState = GameState.End;
                StopAllCoroutines();
                caluateResult();
                Invoke("DelayShowGameOver", 3.0f);
            }
        }

        /// <summary>
        /// The computers' ability rate: from ABILITY_RATE_MIN with no wins up to ABILITY_RATE_MAX
        /// at TOTAL_SUCCESS_COUNT_BASE wins.
        /// </summary>
        protected float GetComputerAbilityRate()
        {
            UserData userData = GlobalManager.getUserData();
            // The float cast avoids integer division. Example: 50 wins give grow 0.5 and a rate of
            // 0.7 + 0.8 × 0.5 = 1.1; 200 wins clamp to 1 and give 1.5.
            float grow = Mathf.Clamp01((float)userData.TotalSuccessCount / TOTAL_SUCCESS_COUNT_BASE);
            return ABILITY_RATE_MIN + (ABILITY_RATE_MAX - ABILITY_RATE_MIN) * grow;
        }

        /// <summary>
        /// Brings the dead local tank back at place(), on every client; not after the match end.
        /// </summary>
        protected void ResetPlayerAt(Func<Vector3> place)
        {
            if (character == null || gameState == GameState.End)
            {
                return;
            }
            Tank tank = character.GetComponent<Tank>();
            // place is called once, so the direct local call and the RPC sent with target
            // CustomTarget.Othter carry the same position, together with the tank's current
            // decorations.
            object[] param = new object[] { SVector3.VToSV(place()), tank.currentDecorations };
            tank.ResetPlayerRPC(param);
            tank.rangerView.RPC("ResetPlayerRPC", CustomTarget.Othter, param);
        }

        /// <summary>
        /// The end scoreboard: every tank by score, ranked, the first one MVP.
        /// </summary>
        protected List<TopItem> GetResultList()
        {
            // Sorting by score must come before AddPlayerListSort, because the ranking only
            // compares each entry with the one before it.
            List<TopItem> list = AddPlayerListSort(GetAllPlayerAndAiList().OrderByDescending(a => a.Score).ToList());
            if (list.Count > 0)
            {
                list[0].IsMVP = true;
            }
            return list;
        }

        /// <summary>
        /// Saves the player's rewards of a Melee or Team match. The gold is the match gold plus
        /// GOLD_PER_ONE_KILL a kill, with 20% more for VIP; it is returned.
        /// </summary>
        protected int SaveMatchRewards(int gold, int killCount, int experience, int shards, int star, bool mvp, bool success)
        {
            // Example: 100 match gold and 4 kills give 120, and for VIP that becomes 120 + 24 =
            // 144. Kill gold is added first, so the VIP bonus applies to it too.
            gold += killCount * GOLD_PER_ONE_KILL;
            if (GlobalManager.getUserData().IsVip == 1)
            {
                gold += (int)(gold * 0.2f);
            }

            GlobalManager.AddStar(star);
            GlobalManager.AddAdShowCount();
            if (mvp)
            {
                GlobalManager.AddMvpCount();
            }
            GlobalManager.AddTotalPlay(success);
            GlobalManager.AddKillCount(killCount);
            GlobalManager.AddGold(gold);
            GlobalManager.AddShareCount(shards);
            GlobalManager.AddLevelExperience(experience);
            return gold;
        }

        public void ChangeEnemyTeam()
        {
        }

        /// <summary>
        /// Fills the map with EXPERIENCE_CUBE_COUNT cubes at once, without the spawn effect and
        /// without the room check that the single-cube versions make.
        /// </summary>
        public void SpawExperienceCubes()
        {
            for (int i = 0; i < EXPERIENCE_CUBE_COUNT; i++)
            {
                Vector3 random = GetMapRandomPosition();
                GameObject obj = ObteZowork.InstantiateSceneObject(ExperienceCubePrefabs.name, random);
                experienceCubes.Add(obj);
            }
        }

        public void SpawSingleExperienceCube()
        {
            if (ObteZowork.room != null)
            {
                Vector3 random = GetMapRandomPosition();
                GameObject obj = ObteZowork.InstantiateSceneObject(ExperienceCubePrefabs.name, random);
                // Single cubes play their spawn effect, unlike the cubes from the initial fill.
                obj.GetComponent<ExperienceCube>().showSpawnFX();
                experienceCubes.Add(obj);
            }
        }
        public void SpawSingleExperienceCube(Vector3 pos)
        {
            if (ObteZowork.room != null)
            {
                GameObject obj = ObteZowork.InstantiateSceneObject(ExperienceCubePrefabs.name, pos);
                obj.GetComponent<ExperienceCube>().showSpawnFX();
                experienceCubes.Add(obj);
            }
        }


        /// <summary>
        /// Runs every CUBE_SPAW_TIME on the master and adds one cube only while fewer than
        /// EXPERIENCE_CUBE_COUNT are listed, so a depleted map refills one cube a second rather
        /// than all at once.
        /// </summary>
        public void SceneExperienceCubeHande()
        {
            if (experienceCubes.Count < EXPERIENCE_CUBE_COUNT)
            {
                SpawSingleExperienceCube();
            }
        }

        public void SceneTurretHandeInterval()
        {
            SpawSceneTurret();
        }

        private void SpawSceneTurret()
        {
            // Adds a turret only when no object tagged TurretNPC exists, so repeated ticks do not
            // stack turrets.
            GameObject turret = GameObject.FindGameObjectWithTag("TurretNPC");
            if (turret == null)
            {
                // Random.Range with int bounds excludes the upper bound, so the index stays within
                // the list.
                int num = UnityEngine.Random.Range(0, turrentPoints.Count);
                Vector3 pos = turrentPoints[num].transform.position;
                ObteZowork.InstantiateSceneObject(TurretNPCPrefabs.name, pos);
            }
        }

        public void SpawSceneSafeRoomPlace()
        {
            int num = UnityEngine.Random.Range(0, safeRoomPoints.Count);
            Vector3 pos = safeRoomPoints[num].transform.position;
            ObteZowork.InstantiateSceneObject(SafeRoomPrefabs.name, pos);
        }
        public void SpawSceneMinePlace()
        {
            int num = UnityEngine.Random.Range(0, minePlacePoints.Count);
            Vector3 pos = minePlacePoints[num].transform.position;
            ObteZowork.InstantiateSceneObject(MinePlacePrefabs.name, pos);
        }


        public void SpawSingleCrate()
        {
            if (ObteZowork.room != null)
            {
                Vector3 random = GetMapRandomPosition();
                // The crate is created 10 units above the random map position.
                ObteZowork.InstantiateSceneObject(CratePrefabs.name, random + new Vector3(0, 10, 0));
            }
        }

        public virtual void ResetPlayer()
        {

        }

        /// <summary>
        /// Collects scoreboard rows from two sources: computers are found among the master player's
        /// views by the Enemy tag, and players come from each room player's playerObject. Only the
        /// local tank's row has IsMine set, and ID is 0 on every row. With no room the list is
        /// empty, and with no master it holds players only.
        /// </summary>
        public List<TopItem> GetAllPlayerAndAiList()
        {
            List<TopItem> playerList = new List<TopItem>();
            if (ObteZowork.room != null)
            {
                RangerPlayer master = ObteZowork.Master;
                if (master != null)
                {
                    List<RangerView> lists = master.views;
                    foreach (RangerView view in lists)
                    {
                        if (view.gameObject != null && view.gameObject.tag.Equals("Enemy"))
                        {
                            Enemy enemy = view.GetComponent<Enemy>();
                            if (enemy != null)
                            {
                                playerList.Add(new TopItem()
                                {
                                    ID = 0,
                                    Name = enemy.NickName,
                                    KillCount = enemy.KillCount,
                                    DeadCount = enemy.DeadCount,
                                    Score = enemy.TotalScore,
                                    Camp = enemy.Camp,
                                    obj = view.gameObject

                                });
                            }
                        }

                    }
                }
            }

            if (ObteZowork.room != null)
            {
                List<RangerPlayer> serverPlayerLists = ObteZowork.room.playerList;
                if (serverPlayerLists != null)
                {
                    foreach (RangerPlayer serverPlayer in serverPlayerLists)
                    {
                        if (serverPlayer.playerObject != null)
                        {
                            Tank enemy = serverPlayer.playerObject.GetComponent<Tank>();
                            if (enemy != null)
                            {
                                if (enemy.rangerView.isMine)
                                {
                                    playerList.Add(new TopItem()
                                    {
                                        ID = 0,
                                        Name = enemy.NickName,
                                        KillCount = enemy.KillCount,
                                        DeadCount = enemy.DeadCount,
                                        Score = enemy.TotalScore,
                                        Camp = enemy.Camp,
                                        IsMine = true,
                                        obj = serverPlayer.playerObject

                                    });
                                }
                                else
                                {
                                    playerList.Add(new TopItem()
                                    {
                                        ID = 0,
                                        Name = enemy.NickName,
                                        KillCount = enemy.KillCount,
                                        DeadCount = enemy.DeadCount,
                                        Score = enemy.TotalScore,
                                        Camp = enemy.Camp,
                                        obj = serverPlayer.playerObject
                                    });
                                }
                            }
                        }
                    }
                }
            }
            return playerList;
        }

        /// <summary>
        /// Gives competition ranks to a list already sorted by descending score: equal scores share
        /// a rank, and the next lower score takes its position. Scores 30, 20, 20, 10 give 1, 2, 2,
        /// 4: the second 20 is not below the first and copies rank 2, and 10 takes i + 1 = 4. An
        /// empty list is returned unchanged.
        /// </summary>
        public List<TopItem> AddPlayerListSort(List<TopItem> list)
        {
            if (list.Count >= 1)
            {
                list[0].Sort = 1;
                for (int i = 1; i < list.Count; i++)
                {
                    if (list[i].Score < list[i - 1].Score)
                    {
                        list[i].Sort = i + 1;
                    }
                    else
                    {
                        list[i].Sort = list[i - 1].Sort;
                    }
                }
            }
            return list;
        }

        public void playSoundEffect(AudioClip clip)
        {
            // Sounds play through the object tagged Sound, and nothing plays if there is none.
            // Setting a new clip and calling Play cuts off whatever that source was playing.
            GameObject obj = GameObject.FindGameObjectWithTag("Sound");
            if (obj != null)
            {
                AudioSource source = obj.GetComponent<AudioSource>();
                source.clip = clip;
                source.Play();
            }
        }

        public void ShowRandomLevelHandle()
        {
            if (Levels != null && Levels.Count > 0)
            {
                // The master draws one index, shows that level locally by a direct call and sends
                // the same index to the others, so every client shows the same level. Without a
                // GlobalRPCCallBack in the scene, nothing is shown or sent.
                int randowmNum = UnityEngine.Random.Range(0, Levels.Count);
                GlobalRPCCallBack globalCallBack = GameObject.FindObjectOfType<GlobalRPCCallBack>();
                if (globalCallBack != null)
                {
                    globalCallBack.ShowRandomLevelRPC(new object[] { randowmNum });
                    ObteZowork.SendGlobalRPC("ShowRandomLevelRPC", CustomTarget.Othter, new object[] { randowmNum });
                }
            }
        }
    }
}
