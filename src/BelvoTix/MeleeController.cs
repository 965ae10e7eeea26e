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

        private List<TopItem> resultList;
        private int gold, experience, shards, star;

        private void Start()
        {
            flags = Resources.LoadAll<Sprite>("Graphics/Flags");
            muc = GameObject.Find("UI").GetComponent<MeleeUIController>();

            Tank player = SpawPlayer(1.0f);
            player.onKill += (count) => { totalKillCount = count; };
            StartMatch(SpawComputer);
        }

        /// <summary>
        /// Fills the empty player slots with computers. They get stronger as the player wins more.
        /// </summary>
        public void SpawComputer()
        {
            float rate = GetComputerAbilityRate();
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
            UpdateMatch(MATCH_TIME, CaluateResult);
        }

        /// <summary>
        /// Brings the dead local tank back at a random place, on every client.
        /// </summary>
        public override void ResetPlayer()
        {
            ResetPlayerAt(GetMapRandomPosition);
        }

        /// <summary>
        /// Places by score, then the player's rewards: gold for the place and the kills, experience
        /// from the score, shards and a star for the top places. VIP adds 20% gold.
        /// </summary>
        private void CaluateResult()
        {
            resultList = GetResultList();
            TopItem mine = resultList.FirstOrDefault(a => a.IsMine);
            int rank = mine != null ? mine.Sort : resultList.Count + 1;
            int score = mine != null ? mine.Score : 0;
            experience = score / 10;
            shards = rank <= 3 ? 4 - rank : 0;
            star = rank <= STAR_PLACE ? 1 : 0;
            gold = SaveMatchRewards(Math.Max(1, maxPlayerCount - rank + 1) * GOLD_PER_PLACE, totalKillCount, experience, shards, star, rank == 1, rank == 1);
        }

        private void DelayShowGameOver()
        {
            muc.ShowGameEnd(resultList, gold, experience, shards, star != 0);
            ObteZowork.LeaveRoom();
        }
    }
}
