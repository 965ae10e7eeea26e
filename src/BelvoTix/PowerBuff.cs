/*
 * Timed power-up: while active it adds rate times PowerBase to the unit's Power and shows the
 * Violent and PowerUp effects on tanks; removal reverses both. rate travels as param[0] in
 * BuffStuct.
 */
using UnityEngine;

namespace BelvoTix
{
    public class PowerBuff : Buff
    {

        public float rate;


        public PowerBuff()
        {

        }


        public override void execute(Unit unit)
        {
            if (unit is Tank)
            {
                Debug.Log("power up buff added");
                // Both effects are shown here together and hidden together in removeFrom.
                unit.GetComponent<TankFX>().ShowFX(FX.Violent);
                unit.GetComponent<TankFX>().ShowFX(FX.PowerUp);
            }
            
            // Truncates to int, so PowerBase 75 with rate 0.5 adds 37.
            unit.Power += (int)(unit.PowerBase * rate);
        }


        public override void removeFrom(Unit unit)
        {

            if (unit is Tank)
            {
                Debug.Log("power up buff removed");
                unit.GetComponent<TankFX>().HideFX(FX.Violent);
                unit.GetComponent<TankFX>().HideFX(FX.PowerUp);
            }
            
            // Recomputes the bonus, so it cancels execute exactly only while PowerBase and rate
            // are unchanged.
            unit.Power -= (int)(unit.PowerBase * rate);
        }


        public override BuffStuct ToStuct()
        {
            BuffStuct buffStuct = new BuffStuct();
            buffStuct.BuffCategory = BuffCategory.PowerBuff;
            // Sends remaining seconds; Init adds the receiver's Time.time to restore an end time.
            buffStuct.KeepTime = (EndTime - Time.time);
            buffStuct.ExecuteCategory = ExecuteCategory;
            if (Ability != null)
            {
                buffStuct.AbilityCategoryID = Ability.AbilityCategory.ID;
            }
            buffStuct.PropID = PropID;
            buffStuct.param = new object[] { rate };  //参数根据建立Buff时传入的参数定义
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
            // (float) unboxes, so param[0] must be a boxed float, as ToStuct stores it.
            rate = (float)buffStuct.param[0];
        }
    }
}
