using System;

/// <summary>
/// Saved level of one skill of a tank (UserHeroData.SkillLevels).
/// </summary>
[Serializable]
public class TankSkillLevel
{
    public int AbilityCategoryID;
    public int Level;
}
