/*
 * While active it sets the unit's SuppressionCount to count and shows the fire-suppression effect
 * on tanks; removal resets the count to 0 and hides the effect. count travels as param[0] in
 * BuffStuct.
 */
using UnityEngine;

namespace BelvoTix
{
    public class FireSuppressionBuff : Buff
    {

        public int count;

        public FireSuppressionBuff()
        {

        }

        public override void execute(Unit unit)
        {
            if (unit is Tank )
            {
                unit.GetComponent<TankFX>().ShowFX(FX.FireSuppression);
            }
            // The count is assigned, not added: with two such buffs the latest count holds, and
            // removing either sets it to 0.
            unit.SuppressionCount = count;
        }

        public override void removeFrom(Unit unit)
        {
            if (unit is Tank)
            {
                unit.GetComponent<TankFX>().HideFX(FX.FireSuppression);
            }
            unit.SuppressionCount = 0;
        }

        public override BuffStuct ToStuct()
        {
            BuffStuct buffStuct = new BuffStuct();
            buffStuct.BuffCategory = BuffCategory.FireSuppressionBuff;
            // Seconds remaining, turned back into an end time with the receiver's Time.time in
            // Init.
            buffStuct.KeepTime = (EndTime - Time.time);
            buffStuct.ExecuteCategory = ExecuteCategory;
            if (Ability != null)
            {
                buffStuct.AbilityCategoryID = Ability.AbilityCategory.ID;
            }
            buffStuct.PropID = PropID;
            buffStuct.param = new object[] { count };  //参数根据建立Buff时传入的参数定义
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
            // (int) unboxes, so param[0] must be the boxed int that ToStuct writes.
            count = (int)buffStuct.param[0];
        }

    }
}
