/*
 * Runs the wave defence mode, in which the local tank and a princess enemy, both on the Red camp,
 * face waves of computer enemies that grow in number and strength. Update drives a state machine:
 * it announces a wave, waits, spawns the wave's enemies one per second, waits for the enemys list
 * to empty, pauses, and moves on to the next wave. When the player tank or the princess is gone,
 * the run ends: shards are awarded, the best wave and kill count are saved, and the success panel
 * follows three seconds later. Resurrection clears the field and replays the current wave.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace BelvoTix
{
    public class DefenseController : ControllerBase
    {
        [NonSerialized]
        public DefenseUIController duc;

        public GameObject princessPerfabs;

        [NonSerialized]
        public int Wave = 1;

        [NonSerialized]
        public DefenseState defenseState;

        public const int QuantityRateBase = 1;
        public const int QuantityRateMax = 10;
        public const int QuantityRate = 1;

        public const float AbilityRateBase = 0.4f;

        /// <summary>
        /// Added to AbilityRateBase once per wave: wave 10 gives 0.4 + 10 × 0.035 = 0.75.
        /// </summary>
        public const float AbilityRate = 0.035f;

        public const float DelayTime = 4f;

        public const float StartWaitTime = 1f;

        public const float WaveWaitTime = 2f;

        public const int BaseMoveSpeed = 150;

        public const float generateInterval = 1f;

        /// <summary>
        /// Time.time stamp of the last state change or spawn; it is separate from the base class's
        /// whole-second match clock.
        /// </summary>
        private float timeCache;

        /// <summary>
        /// Enemies still to spawn in the current wave.
        /// </summary>
        private int generateCount;

        private GameObject princessGameObject;

        private bool isResurrection;
       

        public int totalKillCount;

        // Use this for initialization
        void Start()
        {
            Tank tank = SpawPlayer(1.0f);

            // The handler stores the count it is given rather than adding to it.
            tank.onKill += (count) =>
            {
                totalKillCount = count;
            };
            tank.Camp = ObteZo.Camp.Red;
            SpawPrincess();
            duc = GameObject.Find("UI").GetComponent<DefenseUIController>();
            // Crates drop every 60 s starting after the first minute, and the waves begin
            // DelayTime seconds after start.
            InvokeRepeating("SpawSingleCrate", 60, 60);
            Invoke("DelayStart", DelayTime);
        }

        public void TestLevelUp()
        {
            character.GetComponent<Tank>().LevelUp();
        }

        public void SpawPrincess()
        {
            // The princess uses the first EnemyData entry at ability 1.4 with ShootSpeed 0. It is
            // not added to enemys, so a wave counts as cleared without it.
            List<EnemyData> enemyDatas = GameData.getAllData<EnemyData>();
            EnemyData enemyData = enemyDatas[0];
           
            GameObject obj = ObteZo.ObteZowork.InstantiateSceneObject(princessPerfabs.name, new Vector3(0f, 0.1f, 0f));
            Enemy enemy = obj.GetComponent<Enemy>();
            enemy.setData(enemyData, 1.4f);
            enemy.MoveSpeed = BaseMoveSpeed;
            enemy.ShootSpeed = 0;
            enemy.Camp = ObteZo.Camp.Red;
            princessGameObject = obj;
            enemy.isPrincess = true;
        }

        private void DelayStart()
        {
            defenseState = DefenseState.Start;
        }
        // Update is called once per frame
        void Update()
        {
            switch (defenseState)
            {
                case DefenseState.Start:
                    defenseState = DefenseState.StartWait;
                    duc.ShowTips(string.Format(GameData.getText("55"), Wave.ToString()));
                    timeCache = Time.time;
                    break;
                case DefenseState.StartWait:
                    if (Time.time - timeCache > StartWaitTime)
                    {
                        defenseState = DefenseState.OutMonster;
                    }
                    break;
                case DefenseState.OutMonster:
                    defenseState = DefenseState.OutingMonster;
                    timeCache = Time.time;
                    // Wave size is 1 + Wave / 2 in integer division, capped at QuantityRateMax:
                    // wave 1 gives 1, wave 5 gives 3, and wave 18 or later gives 10.
                    generateCount = QuantityRateBase + Wave / 2;
                    if (generateCount >= QuantityRateMax)
                    {
                        generateCount = QuantityRateMax;
                    }
                    break;
                case DefenseState.OutingMonster:
                    OutMonster();
                    if (generateCount <= 0  )
                    {
                        defenseState = DefenseState.EndMonster;
                    }
                    break;
                case DefenseState.EndMonster:
                    // Loss is checked only in this state, so a player or princess lost while a
                    // wave is still spawning is noticed once its spawns finish. Unity's null
                    // comparison is true for destroyed objects.
                    if (character == null || princessGameObject == null)
                    {
                        defenseState = DefenseState.End;
                        //计算分数
                        CaluateResult();
                        //成功面板

                        UserData userData = GlobalManager.getUserData();
                        // The best wave is saved only when this run completed more waves; dying in
                        // wave 4 records 3.
                        if (userData.Wave < this.Wave - 1)
                        {
                            userData.Wave = this.Wave - 1;
                            GlobalManager.saveUserData(userData);
                        }
                        GlobalManager.recordData();
                        GlobalManager.AddKillCount(totalKillCount);
                        Invoke("DelayShowSuccess", 3);
                    }
                    else if (enemys.Count == 0)
                    {
                        timeCache = Time.time;
                        defenseState = DefenseState.EndWait;
                    }
                    break;
                case DefenseState.EndWait:
                    if (Time.time - timeCache > WaveWaitTime)
                    {
                        Wave++;
                        defenseState = DefenseState.Start;
                    }
                    break;
                case DefenseState.End:
                    break;
            }
        }

        int GetShareCount(int wave)
        {
            int shareCount = 0;
            // Three shards per completed wave. CaluateResult and DelayShowSuccess each work out
            // the same total, VIP bonus included, so the two must change together. Example: 3
            // waves give 9, and VIP adds (int)1.8 = 1, for 10.
            shareCount += wave * 3;
            return shareCount;
        }

        void CaluateResult()
        {
            UserData userData = GlobalManager.getUserData();
            int shareCount = GetShareCount(this.Wave - 1);
            if (userData.IsVip == 1)
            {
                shareCount += (int)(shareCount * 0.2f);
            }
            GlobalManager.AddShareCount(shareCount);
        }

        void DelayShowSuccess()
        {
            var scPanel = duc.defenseSuccessPanel.GetComponent<DefenseSuccessPanel>();
            int count = GetShareCount(Wave - 1);
            UserData userData = GlobalManager.getUserData();
            if (userData.IsVip == 1)
            {
                scPanel.labVip.gameObject.SetActive(true);
                scPanel.labVip.text = "VIP +" + 20 + "%";
                count += (int)(count * 0.2f);
            }
            else
            {
                scPanel.labVip.gameObject.SetActive(false);
            }
            duc.ShowSuccessPanel();
            scPanel.ShowResult(Wave - 1, totalKillCount, count);
        }

        void DelayShowAd() 
        {
            // Offers a revival: accepting clears the field and restarts the current wave, and
            // declining shows the success panel after 3 s.
            duc.ShowConifrmPanel(GameData.getText("93"), () =>
            {
                isResurrection = true;
                Resurrection();
                duc.ShowTips(GameData.getText("94"));
            }, () =>
            {
                Invoke("DelayShowSuccess", 3);
            }, true);
        }

        void OutMonster()
        {
            // Spawns at most one enemy per generateInterval. The count drops and the timer resets
            // even when SpawSingleComputer returns null because there is no room, so the wave
            // still ends.
            if (Time.time - timeCache > generateInterval)
            {

                Vector3 mapRandomPosition = GetMapRandomPosition();
                Enemy enemy = SpawSingleComputer(mapRandomPosition, (AbilityRateBase + Wave * AbilityRate));
                if (enemy != null)
                {
                    // Accuracy falls by 1 per wave from MAX_SHOOT_ACCURACY and stops at
                    // MIN_SHOOT_ACCURACY.
                    float shootAccuracy = Enemy.MAX_SHOOT_ACCURACY - Wave;
                    if (shootAccuracy < Enemy.MIN_SHOOT_ACCURACY)
                    {
                        shootAccuracy = Enemy.MIN_SHOOT_ACCURACY;
                    }
                    enemy.shootAccuracy = shootAccuracy;
                }
                timeCache = Time.time;
                generateCount--;
            }
        }

        /// <summary>
        /// Destroys the player, the princess and every enemy, respawns the player and princess, and
        /// restarts the state machine through DelayStart after 3 s. Wave is not changed, so the
        /// same wave is replayed.
        /// </summary>
        private void Resurrection()
        {
            if (character != null)
            {
                Destroy(character);
            }
            if (princessGameObject != null)
            {
                Destroy(princessGameObject);
            }
            //关闭怪物攻击
            for (int i = 0; i < enemys.Count; i++)
            {
                if (enemys[i] != null)
                {
                    Destroy(enemys[i].gameObject);
                }
            }
            enemys.Clear();
            SpawPlayer(1.0f);
            Tank playerControl =character.GetComponent<Tank>();
            playerControl.Camp = ObteZo.Camp.Red;
            SpawPrincess();
            Invoke("DelayStart",3);
        }
    }
}
