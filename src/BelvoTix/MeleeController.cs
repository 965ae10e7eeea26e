using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObteZo;

namespace BelvoTix
{
    /// <summary>
    /// Free-for-all mode (scene "Melee"). Every tank fights every other; the match runs for
    /// MATCH_TIME seconds on the match clock, and the score list decides the places and rewards.
    /// </summary>
    public class MeleeController : ControllerBase
    {
        [NonSerialized]
        public MeleeUIController muc;

        /// <summary>
        /// Length of a match in seconds.
        /// </summary>
        public const int MATCH_TIME = 180;

        /// <summary>
        /// Gold per place above last: with 6 tanks, 1st gets 60, 6th gets 10.
        /// </summary>
        public const int GOLD_PER_PLACE = 10;

        /// <summary>
        /// Places that gain a ladder star.
        /// </summary>
        public const int STAR_PLACE = 3;

        [NonSerialized]
        public int totalKillCount;

        private bool isMaster;
        private List<TopItem> resultList;
        private int gold, experience, shards, star;

        private void Start()
        {
            flags = Resources.LoadAll<Sprite>("Graphics/Flags");
            muc = GameObject.Find("UI").GetComponent<MeleeUIController>();

            Tank player = SpawPlayer(1.0f);
            player.onKill += (count) => { totalKillCount = count; };

            isMaster = ObteZowork.IsMasterClient;
            if (isMaster)
            {
                SpawExperienceCubes();
                SpawComputer();
                ShowRandomLevelHandle();
                SwitchMasterSpawHandle();
                StartCoroutine(ComputerCountHandle());
            }

            InvokeRepeating("AddTimeCache", 1.0f, 1.0f);
            ObteZowork.JoinBattleScene();
        }

        /// <summary>
        /// Fills the empty player slots with computers. They get stronger as the player wins more:
        /// from ABILITY_RATE_MIN with no wins up to ABILITY_RATE_MAX at TOTAL_SUCCESS_COUNT_BASE wins.
        /// </summary>
        public void SpawComputer()
        {
            UserData userData = GlobalManager.getUserData();
            float grow = Mathf.Clamp01((float)userData.TotalSuccessCount / TOTAL_SUCCESS_COUNT_BASE);
            float rate = ABILITY_RATE_MIN + (ABILITY_RATE_MAX - ABILITY_RATE_MIN) * grow;
            if (ObteZowork.room != null)
            {
                int n = maxPlayerCount - ObteZowork.room.PlayerCount;
                for (int i = 0; i < n; i++)
                {
                    SpawSingleComputer(GetMapRandomPosition(), rate);
                }
            }
        }

        private void Update()
        {
            // A client that becomes master during the match takes over the computers and spawners.
            if (!isMaster && ObteZowork.IsMasterClient)
            {
                isMaster = true;
                AddAllEnemysToStore();
                ChangeMasterEnemyHandle();
                SwitchMasterSpawHandle();
                StartCoroutine(ComputerCountHandle());
            }

            if (gameState != GameState.End && timeCache >= MATCH_TIME)
            {
                gameState = GameState.End;
                CaluateResult();
                Invoke("DelayShowGameOver", 3.0f);
            }
        }

        /// <summary>
        /// Brings the dead local tank back at a random place, on every client.
        /// </summary>
        public override void ResetPlayer()
        {
            if (character == null || gameState == GameState.End)
            {
                return;
            }
            Tank tank = character.GetComponent<Tank>();
            object[] param = new object[] { SVector3.VToSV(GetMapRandomPosition()), tank.currentDecorations };
            tank.ResetPlayerRPC(param);
            tank.rangerView.RPC("ResetPlayerRPC", CustomTarget.Othter, param);
        }

        /// <summary>
        /// Places by score, then the player's rewards: gold for the place and the kills, experience
        /// from the score, shards and a star for the top places. VIP adds 20% gold.
        /// </summary>
        private void CaluateResult()
        {
            resultList = AddPlayerListSort(GetAllPlayerAndAiList().OrderByDescending(a => a.Score).ToList());
            if (resultList.Count > 0)
            {
                resultList[0].IsMVP = true;
            }
            TopItem mine = resultList.FirstOrDefault(a => a.IsMine);
            int rank = mine != null ? mine.Sort : resultList.Count + 1;
            int score = mine != null ? mine.Score : 0;

            UserData user = GlobalManager.getUserData();
            gold = Math.Max(1, maxPlayerCount - rank + 1) * GOLD_PER_PLACE + totalKillCount * GOLD_PER_ONE_KILL;
            if (user.IsVip == 1)
            {
                gold += (int)(gold * 0.2f);
            }
            experience = score / 10;
            shards = rank <= 3 ? 4 - rank : 0;
            star = rank <= STAR_PLACE ? 1 : 0;

            GlobalManager.AddStar(star);
            GlobalManager.AddAdShowCount();
            if (rank == 1)
            {
                GlobalManager.AddMvpCount();
            }
            GlobalManager.AddTotalPlay(rank == 1);
            GlobalManager.AddKillCount(totalKillCount);
            GlobalManager.AddGold(gold);
            GlobalManager.AddShareCount(shards);
            GlobalManager.AddLevelExperience(experience);
        }

        private void DelayShowGameOver()
        {
            muc.ShowGameEnd(resultList, gold, experience, shards, star != 0);
            ObteZowork.LeaveRoom();
        }
    }
}
