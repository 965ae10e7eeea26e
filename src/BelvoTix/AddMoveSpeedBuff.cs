/*
 * Timed speed buff: while active it raises MoveSpeed by value times MoveSpeedBase, and it
 * round-trips through BuffStuct for network sync.
 */
using System;
using UnityEngine;

namespace BelvoTix
{
    public class AddMoveSpeedBuff : Buff
    {
        public float value;
        
        public override void execute(Unit unit)
        {
            if (unit is Tank) {
                ((Tank)unit).showBuffStatus(this.EndTime);
            }
            // The cast truncates, so value 0.3 with MoveSpeedBase 5 gives (int)1.5 = 1 added.
            unit.MoveSpeed += (int)(value * unit.MoveSpeedBase);
        }

        public override void removeFrom(Unit unit)
        {
            // Subtracts a freshly computed amount, which matches what execute added only while
            // value and MoveSpeedBase stay the same.
            unit.MoveSpeed -= (int)(value * unit.MoveSpeedBase);
        }

        public override BuffStuct ToStuct()
        {
            return new BuffStuct
            {
                BuffCategory = BuffCategory.AddMoveSpeedBuff,
                KeepTime = this.EndTime - Time.time,
                ExecuteCategory = this.ExecuteCategory,
                AbilityCategoryID = this.Ability == null ? 0 : this.Ability.AbilityCategory.ID,
                PropID = PropID,
                param = new System.Object[] { this.value }
            };
        }

        public override void Init(BuffStuct buffStuct)
        {
            this.EndTime = buffStuct.KeepTime + Time.time;
            this.ExecuteCategory = buffStuct.ExecuteCategory;
            if (buffStuct.AbilityCategoryID > 0)
            {
                this.Ability = new Ability
                {
                    AbilityCategory = new AbilityCategory
                    {
                        ID = buffStuct.AbilityCategoryID
                    }
                };
            }
            this.PropID = buffStuct.PropID;
            // The (float) cast unboxes, so param[0] must hold a boxed float, as ToStuct writes it.
            this.value = (float)buffStuct.param[0];
        }
    }
}
