/*
 * Makes the tank of ParentUnit drop mines while the buff lasts, through the tank's
 * CreateMineGenerator and DestoryMineGenerator. The unit the buff is applied to is not used.
 * ToStuct and Init carry dropInterval and hurt as the two parameters, in that order.
 */
using UnityEngine;

namespace BelvoTix
{
    public class SiegeBuff : Buff
    {
        public float dropInterval;
        public int hurt;

        GameObject mineGenerator;

        public SiegeBuff()
        {

        }

        public override void execute(Unit unit)
        {
            // Nothing is created or destroyed when ParentUnit is null; otherwise ParentUnit is
            // expected to carry a Tank.
            if (ParentUnit != null)
            {
                Tank tank = ParentUnit.GetComponent<Tank>();
                // The generator is kept in mineGenerator, but removal goes through the tank
                // instead of this reference.
                mineGenerator = tank.CreateMineGenerator(dropInterval, hurt);
                
            }        
        }


        public override void removeFrom(Unit unit)
        {
            if (ParentUnit != null)
            {
                Tank tank = ParentUnit.GetComponent<Tank>();
                tank.DestoryMineGenerator();
            }  
        }

        public override BuffStuct ToStuct()
        {
            BuffStuct buffStuct = new BuffStuct();
            buffStuct.BuffCategory = BuffCategory.SiegeBuff;
            buffStuct.KeepTime = (EndTime - Time.time);
            buffStuct.ExecuteCategory = ExecuteCategory;
            if (Ability != null)
            {
                buffStuct.AbilityCategoryID = Ability.AbilityCategory.ID;
            }
            buffStuct.PropID = PropID;
            buffStuct.param = new object[] { dropInterval, hurt };  //参数根据建立Buff时传入的参数定义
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
            //参数根据buff来定
            this.dropInterval = (float)buffStuct.param[0];
            // Index 0 must unbox to float and index 1 to int, matching the order ToStuct writes.
            this.hurt = (int)buffStuct.param[1];
        }
    }
}
