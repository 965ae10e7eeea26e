using UnityEngine;

namespace BelvoTix
{
    /// <summary>
    /// While active it sets the unit's DodgeChance to 1 and shows the shield effect on tanks;
    /// removal sets DodgeChance to 0 and hides it. Only timing, category, ability ID and PropID go
    /// through BuffStuct.
    /// </summary>
    public class ShieldBuff : Buff
    {

        public ShieldBuff()
        {

        }


        public override void execute(Unit unit)
        {
            if (unit is Tank)
            {
                unit.GetComponent<TankFX>().ShowFX(FX.Shield);
            }
            // In BombPoint damage applies only when the roll is at least DodgeChance, so at 1 only
            // a roll of exactly 1.0 lets blast damage through.
            unit.DodgeChance = 1;
        }

        public override void removeFrom(Unit unit)
        {
            if (unit is Tank)
            {
                unit.GetComponent<TankFX>().HideFX(FX.Shield);
            }
            // Sets 0 outright rather than a value saved in execute.
            unit.DodgeChance = 0;
            
        }

        public override BuffStuct ToStuct()
        {
            BuffStuct buffStuct = new BuffStuct();
            buffStuct.BuffCategory = BuffCategory.ShieldBuff;
            buffStuct.KeepTime = (EndTime - Time.time);
            buffStuct.ExecuteCategory = ExecuteCategory;
            if (Ability != null)
            {
                buffStuct.AbilityCategoryID = Ability.AbilityCategory.ID;
            }
            buffStuct.PropID = PropID;
            return buffStuct;
        }


        public override void Init(BuffStuct buffStuct)
        {
            EndTime = buffStuct.KeepTime + Time.time;
            ExecuteCategory = buffStuct.ExecuteCategory;
            if (buffStuct.AbilityCategoryID > 0)
            {
                Ability = new Ability();
                AbilityCategory abilityCategory = new AbilityCategory();
                abilityCategory.ID = buffStuct.AbilityCategoryID;
                Ability.AbilityCategory = abilityCategory;
            }
           
            PropID = buffStuct.PropID;
        }
    }
}
