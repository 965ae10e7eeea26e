using System.Collections.Generic;

/// <summary>
/// The player's state of one tank (one per TankData row). Exactly one unlocked tank has IsBattle
/// set: the one taken into battle.
/// </summary>
public class UserHeroData
{
    /// <summary>The TankData ID.</summary>
    public int ID;
    public bool IsUnLocked;
    public bool IsBattle;
    /// <summary>1 when unlocked, 0 while locked.</summary>
    public int Level;
    public int SkillPoint;
    public List<TankSkillLevel> SkillLevels = new List<TankSkillLevel>();
    /// <summary>ColorData ID of the paint; 0 is the tank's own paint.</summary>
    public int CurrentColorID;
    public List<int> CurrentDecorations = new List<int>();
}
