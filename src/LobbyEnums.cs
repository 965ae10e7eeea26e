/// <summary>
/// Which UserData counter an achievement compares with its Condition (AchievementData.Category).
/// Rank (1) shows its progress as a percentage.
/// </summary>
public enum AchievementCategory
{
    Rank = 1,
    TotalPlay = 2,
    TotalSuccess = 3,
    TotalFailure = 4,
    TotalKill = 5,
    TotalMVP = 6
}

/// <summary>
/// The stat a decoration (or rune) raises (DecorationAdditionalAttribute.AttributeCategory).
/// Armor, Power and Life are flat; MoveSpeed and ShootSpeed are fractions of the base value.
/// </summary>
public enum AdditionalAttributeCategory
{
    Life = 0,
    Power = 1,
    Armor = 2,
    MoveSpeed = 3,
    ShootSpeed = 4
}

/// <summary>
/// How a store item is paid (ChargePointData.CurrencyCategory): gold, gems, real money or by
/// watching an ad.
/// </summary>
public enum CurrentCategory
{
    Gold = 1,
    Gem = 2,
    RMB = 3,
    Ads = 4
}

/// <summary>
/// Kind of a rune recipe ingredient (RuneCompositeData.RuneCompositeCategory): another rune (its id
/// in Remark) or shards.
/// </summary>
public enum RuneCompositeCategory
{
    Rune = 0,
    Shard = 1
}

/// <summary>
/// Kind of a reward item (sign-in, supplies wheel, store things).
/// </summary>
public enum ThingCategory
{
    Gold = 0,
    Gem = 1,
    Shard = 2,
    Tank = 3
}
