using ObteZo;
using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// One row of the scoreboard: a player or computer tank with its counts, its rank (Sort) and
    /// its GameObject.
    /// </summary>
    public class TopItem
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public Camp Camp { get; set; }
        public int KillCount { get; set; }
        public int DeadCount { get; set; }
        public int Score { get; set; }
        public int Sort { get; set; }
        public bool IsMine { get; set; }
        public bool IsMVP { get; set; }
        public GameObject obj { get; set; }
    }
}
