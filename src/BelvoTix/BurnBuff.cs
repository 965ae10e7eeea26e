/*
 * Damage over time: it deals value damage to the unit, passing ParentUnit as the source, once in
 * execute and again in each executeInterval tick, and keeps a fire effect on tanks until removal.
 */
using UnityEngine;


namespace BelvoTix
{
    public class BurnBuff : Buff
    {
        public int value;

        public BurnBuff()
        {

        }

        public override void execute(Unit unit)
        {
            if (unit is Tank )
            {
                // FX.Position is the effect shown while burning; removeFrom hides the same one.
                unit.GetComponent<TankFX>().ShowFX(FX.Position);
            }
            unit.TakeDamage(value, ParentUnit);
        }
        public override void executeInterval(Unit unit)
        {
            unit.TakeDamage(value, ParentUnit);
        }

        public override void removeFrom(Unit unit)
        {
            if (unit is Tank )
            {
                unit.GetComponent<TankFX>().HideFX(FX.Position);
            }
        }

        public override BuffStuct ToStuct()
        {
            BuffStuct buffStuct = new BuffStuct();
            buffStuct.BuffCategory = BuffCategory.BurnBuff;
            // Sends the seconds left, not the absolute end time; Init adds the receiver's
            // Time.time back.
            buffStuct.KeepTime = (EndTime - Time.time);
            buffStuct.ExecuteCategory = ExecuteCategory;
            if (Ability!=null) {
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
            // (int) unboxes, so param[0] must be a boxed int as ToStuct writes it; a boxed float
            // there throws InvalidCastException.
            value = (int)buffStuct.param[0];
        }

    }
}
