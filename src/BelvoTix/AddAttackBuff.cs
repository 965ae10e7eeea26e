/*
 * Timed attack buff: while active it raises a unit's Power by a fraction of PowerBase, and it
 * converts to and from BuffStuct so it can be sent to other clients.
 */
using System;
using UnityEngine;

namespace BelvoTix
{
    public class AddAttackBuff : Buff
    {
        public float value;
        
        public override void execute(Unit unit)
        {
            if (unit is Tank) {
                ((Tank)unit).showBuffStatus(this.EndTime);
            }
            // The bonus is truncated to int, so value 0.25 with PowerBase 90 adds 22, not 22.5.
            unit.Power += (int)(value * unit.PowerBase);
        }

        public override void removeFrom(Unit unit)
        {
            // Recomputes the amount instead of storing it, so it undoes execute exactly only while
            // value and PowerBase are unchanged.
            unit.Power -= (int)(value * unit.PowerBase);
        }

        public override BuffStuct ToStuct()
        {
            return new BuffStuct
            {
                BuffCategory = BuffCategory.AddAttackBuff,
                KeepTime = this.EndTime - Time.time,
                ExecuteCategory = this.ExecuteCategory,
                AbilityCategoryID = this.Ability == null ? 0 : this.Ability.AbilityCategory.ID,
                PropID = PropID,
                param = new System.Object[] { this.value }
            };
        }

        public override void Init(BuffStuct buffStuct)
        {
            // KeepTime is the seconds remaining; adding this client's Time.time turns it back into
            // an end time on the local clock.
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
            this.value = (float)buffStuct.param[0];
        }
    }
}
