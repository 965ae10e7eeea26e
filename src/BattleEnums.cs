/// <summary>
/// Names each Buff subclass that travels to other clients: ToStuct writes it into BuffStuct and
/// Buff.StuctToBuff picks the class to rebuild from it.
/// </summary>
public enum BuffCategory
{
    AddAttackBuff,
    AddMoveSpeedBuff,
    AddShootSpeedBuff,
    FireSuppressionBuff,
    ShieldBuff,
    SiegeBuff,
    SwoonBuff,
    ViolentBuff,
    BurnBuff,
    DecelerateBuff,
    ElectromagneticAttackBuff,
    PowerBuff,
    ReduceArmorBuff,
    FireAttackBuff
}

/// <summary>
/// How a buff runs: 单次 (once) runs execute on its first frame only; 周期 (periodic) also runs
/// executeInterval every Buff.IntervalTime seconds until EndTime.
/// </summary>
public enum ExecuteCategory
{
    单次,
    周期
}

/// <summary>
/// The effect slots of TankFX, each a particle child of the tank.
/// </summary>
public enum FX
{
    ItemPick,
    HitIce,
    Position,
    Shield,
    Heal,
    FireSuppression,
    SonicStrike,
    Violent,
    OverlaodArc,
    PowerUp
}

/// <summary>
/// When an ability runs; AbilityCategoryData.TriggerScene holds the number.
/// 即时触发 (0): cast from its button. 升级触发 (1): runs once when learnt or levelled up.
/// 子弹击中触发 (2): runs on each shell hit, with the unit hit as target. GoalGet (3): a computer
/// tank casts it when it picks a target.
/// </summary>
public enum TriggerScene
{
    即时触发,
    升级触发,
    子弹击中触发,
    GoalGet
}

/// <summary>
/// Kind of a RoyalePropData row (its Category): a ground building is placed at every building
/// point each time; a prop only on a 1-in-2 roll.
/// </summary>
public enum RoyalePropGategory
{
    Prop,
    GroundBuilding
}
