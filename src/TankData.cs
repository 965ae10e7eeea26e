using System.Collections.Generic;

/// <summary>
/// A playable tank (Data/TankData.json): its prefabs, its ability categories, its unlock price and
/// its level-1 stats, which Tank.setData scales by level.
/// </summary>
public class TankData
{
    public int ID;
    public string Title;
    public string Description;
    /// <summary>Resources path of the battle prefab, also the name ObteZowork spawns it by.</summary>
    public string Prefabs;
    /// <summary>Resources path of the model shown in the tank factory.</summary>
    public string DisplayPrefabs;
    /// <summary>AbilityCategoryData IDs, one skill slot each.</summary>
    public List<int> Abilitys;
    public TankBuyCondition BuyCondition;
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

/// <summary>
/// Unlock price of a tank: MoneyCategory 0 is gold, any other value gems.
/// </summary>
public class TankBuyCondition
{
    public int MoneyCategory;
    public int MoneyCount;
}
