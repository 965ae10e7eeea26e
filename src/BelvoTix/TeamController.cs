using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ObteZo;

namespace BelvoTix
{
    /// <summary>
    /// Red against blue (scene "Team"). Each camp is born on its own side of the map, the computers
    /// fill the camps up evenly and drive to the capture points, and when the match clock reaches
    /// MATCH_TIME the camp whose tanks scored more wins.
    /// </summary>
    public class TeamController : ControllerBase
    {
        [NonSerialized]
        public TeamUIController tuc;

        /// <summary>
        /// The capture points of the map (objects tagged "ResourcePoint").
        /// </summary>
        [NonSerialized]
        public List<GameObject> resourcePoints;

        /// <summary>
        /// Length of a match in seconds.
        /// </summary>
        public const int MATCH_TIME = 180;

        /// <summary>
        /// Gold for a win, a draw and a loss, before the kill gold.
        /// </summary>
        public const int WIN_GOLD = 80;
        public const int DRAW_GOLD = 50;
        public const int LOSE_GOLD = 30;

        /// <summary>
        /// The local player's camp.
        /// </summary>
        [NonSerialized]
        public Camp playerCamp;

        [NonSerialized]
        public int totalKillCount;

        private int result, gold, experience, star;
        private List<List<TopItem>> campLists;

        private void Start()
        {
            flags = Resources.LoadAll<Sprite>("Graphics/Flags");
            tuc = GameObject.Find("UI").GetComponent<TeamUIController>();
            resourcePoints = GameObject.FindGameObjectsWithTag("ResourcePoint").ToList();

            // The room gives each player a camp; alone or offline the player plays red.
            playerCamp = Camp.Red;
            if (ObteZowork.player != null && ObteZowork.player.Camp != Camp.None)
            {
                playerCamp = ObteZowork.player.Camp;
            }
            Tank player = SpawPlayer(1.0f, GetBirthRandomPos(playerCamp));
            player.Camp = playerCamp;
            player.onKill += (count) => { totalKillCount = count; };
            StartMatch(SpawComputer);
        }

        /// <summary>
        /// A random place on the camp's side of the map: red in the left quarter, blue in the right
        /// quarter, anywhere for no camp.
        /// </summary>
        public Vector3 GetBirthRandomPos(Camp camp)
        {
            if (camp == Camp.None)
            {
                return GetMapRandomPosition();
            }
            int half = (int)(mapSize.x / 2);
            int x = MathUtils.GetRandomNumber(half / 2, half);
            if (camp == Camp.Red)
            {
                x = -x;
            }
            int z = MathUtils.GetRandomNumber(-(int)(mapSize.y / 2), (int)(mapSize.y / 2));
            return new Vector3(x, 0.01f, z);
        }

        /// <summary>
        /// Fills the empty player slots with computers, each joining the smaller camp.
        /// </summary>
        public void SpawComputer()
        {
            if (ObteZowork.room == null)
            {
                return;
            }
            List<RangerPlayer> players = ObteZowork.room.playerList;
            int red = players.Count(a => a.Camp != Camp.Blue);
            int blue = players.Count(a => a.Camp == Camp.Blue);
            float rate = GetComputerAbilityRate();
            int n = maxPlayerCount - ObteZowork.room.PlayerCount;
            for (int i = 0; i < n; i++)
            {
                Camp camp = red <= blue ? Camp.Red : Camp.Blue;
                if (camp == Camp.Red)
                {
                    red++;
                }
                else
                {
                    blue++;
                }
                Enemy enemy = SpawSingleComputer(GetBirthRandomPos(camp), rate);
                enemy.Camp = camp;
            }
        }

        /// <summary>
        /// A camp's score: the sum of its tanks' scores, which kills and capture points raise.
        /// </summary>
        public int GetCampScore(List<TopItem> list, Camp camp)
        {
            return list.Where(a => a.Camp == camp).Sum(a => a.Score);
        }

        private void Update()
        {
            UpdateMatch(MATCH_TIME, CaluateResult);
        }

        /// <summary>
        /// Brings the dead local tank back on its camp's side, on every client.
        /// </summary>
        public override void ResetPlayer()
        {
            ResetPlayerAt(() => GetBirthRandomPos(playerCamp));
        }

        /// <summary>
        /// Win (1), draw (0) or loss (-1) for the player's camp, then the rewards: gold for the
        /// result and the kills (VIP +20%), experience from the player's score, a star for a win.
        /// </summary>
        private void CaluateResult()
        {
            List<TopItem> all = GetResultList();
            campLists = new List<List<TopItem>>
            {
                all.Where(a => a.Camp == Camp.Red).ToList(),
                all.Where(a => a.Camp == Camp.Blue).ToList()
            };
            int own = GetCampScore(all, playerCamp);
            int other = GetCampScore(all, playerCamp == Camp.Red ? Camp.Blue : Camp.Red);
            result = own > other ? 1 : (own == other ? 0 : -1);

            TopItem mine = all.FirstOrDefault(a => a.IsMine);
            experience = mine != null ? mine.Score / 10 : 0;
            star = result == 1 ? 1 : 0;
            gold = SaveMatchRewards(result == 1 ? WIN_GOLD : (result == 0 ? DRAW_GOLD : LOSE_GOLD), totalKillCount, experience, 0, star, mine != null && mine.IsMVP, result == 1);
        }

        private void DelayShowGameOver()
        {
            tuc.ShowGameEnd(result, totalKillCount, gold, experience, star != 0, campLists);
            ObteZowork.LeaveRoom();
        }
    }
}
