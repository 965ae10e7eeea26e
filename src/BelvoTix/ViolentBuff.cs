/*
 * Speeds a unit up by a fraction of its base move speed and gives it collision damage while
 * active, with an effect on tanks. ToStuct and Init carry rate and hurt as the two parameters, in
 * that order.
 */
using UnityEngine;

namespace BelvoTix
{
    public class ViolentBuff : Buff
    {

        public float rate;

        //猛冲停止伤害
        public int hurt;

        public ViolentBuff()
        {

        }


        public override void execute(Unit unit)
        {
            if (unit is Tank )
            {
                unit.GetComponent<TankFX>().ShowFX(FX.Violent);
            }
            // rate 0.5 on base 40 adds 20; removeFrom subtracts the same expression, so rate and
            // base need to be unchanged in between.
            unit.MoveSpeed += (int)(unit.MoveSpeedBase * rate);
            // CollisionDamage is overwritten rather than added to, and removal sets it to 0
            // whatever any other buff set.
            unit.CollisionDamage = hurt;

        }


        public override void removeFrom(Unit unit)
        {
            if (unit is Tank )
            {
                unit.GetComponent<TankFX>().HideFX(FX.Violent);
            }
            unit.MoveSpeed -= (int)(unit.MoveSpeedBase * rate);
            unit.CollisionDamage = 0;
        }

        public override BuffStuct ToStuct()
        {
            BuffStuct buffStuct = new BuffStuct();
            buffStuct.BuffCategory = BuffCategory.ViolentBuff;
            buffStuct.KeepTime = (EndTime - Time.time);
            buffStuct.ExecuteCategory = ExecuteCategory;
            if (Ability != null)
            {
                buffStuct.AbilityCategoryID = Ability.AbilityCategory.ID;
            }
            buffStuct.PropID = PropID;
            buffStuct.param = new object[] { rate, hurt };  //参数根据建立Buff时传入的参数定义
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
            // Index 0 must unbox to float and index 1 to int, matching ToStuct.
            this.rate = (float)buffStuct.param[0];
            this.hurt = (int)buffStuct.param[1];
        }
    }
}
