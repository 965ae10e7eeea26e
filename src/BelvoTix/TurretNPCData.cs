/*
 * Plain data with no logic: one public field per stat, int for whole-number stats and float for
 * fractional ones, each starting at zero until a row is loaded into it.
 */
namespace BelvoTix
{
    /// <summary>
    /// The turret NPC's stats (Data/TurretNPCData.json); TurretNPC reads row 1.
    /// </summary>
    public class TurretNPCData
    {
        public int ID;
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
