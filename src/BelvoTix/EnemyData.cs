using System.Collections.Generic;

namespace BelvoTix
{
    /// <summary>
    /// A computer tank (Data/EnemyData.json): its prefab, its ability categories and its stats, which
    /// Enemy.setData scales by the spawn's ability rate.
    /// </summary>
    public class EnemyData
    {
        public int ID;
        public string Prefabs;
        /// <summary>AbilityCategoryData IDs it can learn as it levels up.</summary>
        public List<int> Abilitys;
        public int Life;
        public int Power;
        public int MoveSpeed;
        public int ShootSpeed;
        public int Armor;
        public float ArmorPenetration;
        public float AttackRange;
        public float BulletSpeed;
        public float CritChance;
        public float DodgeChance;
        public float ExplosionRange;
        public float MagneticRange;
        public int LifeRecovery;
        public float Vampire;
        public float ExperienceSpeed;
        public int CollisionDamage;
        public int ViewSize;
    }
}
