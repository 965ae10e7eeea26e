/// <summary>
/// Which pool an enemy's level-up took its upgrade from; sent as an int in LevelUpRPC (0 = none).
/// </summary>
public enum BaseLevelType
{
    /// <summary>A base stat entry.</summary>
    BASEABILITY = 1,
    /// <summary>An extra ability of the enemy.</summary>
    ENEMYABILITY = 2
}
