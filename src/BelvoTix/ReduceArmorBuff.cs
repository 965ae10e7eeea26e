/*
 * Lowers a unit's Armor by a flat value while active and restores it on removal. ToStuct and Init
 * carry the value as the single parameter.
 */
using UnityEngine;

namespace BelvoTix
{
    public class ReduceArmorBuff : Buff
    {

        public int value;

        public ReduceArmorBuff()
        {

        }


        public override void execute(Unit unit)
        {
            // Armor can drop below zero. In Bullet's damage formula, armor 50 cut by 20 to 30
            // lowers the damage reduction from 75% to about 64%.
            unit.Armor -= value;
        }


        public override void removeFrom(Unit unit)
        {
            unit.Armor += value;
        }


        public override BuffStuct ToStuct()
        {
            BuffStuct buffStuct = new BuffStuct();
            buffStuct.BuffCategory = BuffCategory.ReduceArmorBuff;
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
            // The param must be a boxed int, because the cast unboxes and fails on any other boxed
            // type.
            value = (int)buffStuct.param[0];
        }
    }
}
