/*
 * Slows a unit by a fraction of its base move speed while active, and shows an ice effect on
 * tanks. ToStuct and Init turn the buff into a BuffStuct and back, with the fraction as the single
 * parameter.
 */
using UnityEngine;

namespace BelvoTix
{
    public class DecelerateBuff : Buff
    {

        public float value;

        public DecelerateBuff()
        {

        }


        public override void execute(Unit unit)
        {
            if (unit is Tank)
            {
                unit.GetComponent<TankFX>().ShowFX(FX.HitIce);
            }
            // Subtracts (int)(value * MoveSpeedBase), so value 0.3 on base 50 takes 15; removeFrom
            // adds the same expression back, so both calls need the same value and base.
            unit.MoveSpeed -= (int)(value * unit.MoveSpeedBase);
        }


        public override void removeFrom(Unit unit)
        {
            if (unit is Tank)
            {
                unit.GetComponent<TankFX>().HideFX(FX.HitIce);
            }
            unit.MoveSpeed += (int)(value * unit.MoveSpeedBase);
        }
        public override BuffStuct ToStuct()
        {
            BuffStuct buffStuct = new BuffStuct();
            buffStuct.BuffCategory = BuffCategory.DecelerateBuff;
            // Only the remaining time is stored; Init adds it to the receiving side's Time.time to
            // rebuild EndTime.
            buffStuct.KeepTime = (EndTime - Time.time);
            buffStuct.ExecuteCategory = ExecuteCategory;
            if (Ability != null)
            {
                buffStuct.AbilityCategoryID = Ability.AbilityCategory.ID;
            }
            buffStuct.PropID = PropID;
            buffStuct.param = new object[] { value };  //参数根据建立Buff时传入的参数定义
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
            // The param must hold a boxed float, because unboxing to float fails for any other
            // boxed type.
            value = (float)buffStuct.param[0];
        }

    }
}
