/*
 * Timed fire-rate buff: while active it raises ShootSpeed by value times ShootSpeedBase, and it
 * round-trips through BuffStuct for network sync.
 */
using System;
using UnityEngine;

namespace BelvoTix
{
    public class AddShootSpeedBuff : Buff
    {
        public float value;

        public override void execute(Unit unit)
        {
            if (unit is Tank) {
                ((Tank)unit).showBuffStatus(this.EndTime);
            }
            // The cast truncates, so value 0.5 with ShootSpeedBase 3 gives (int)1.5 = 1 added.
            unit.ShootSpeed += (int)(value * unit.ShootSpeedBase);
        }

        public override void removeFrom(Unit unit)
        {
            // Subtracts a recomputed amount, which matches execute only while value and
            // ShootSpeedBase are unchanged.
            unit.ShootSpeed -= (int)(value * unit.ShootSpeedBase);
        }

        public override BuffStuct ToStuct()
        {
            return new BuffStuct
            {
                BuffCategory = BuffCategory.AddShootSpeedBuff,
                KeepTime = this.EndTime - Time.time,
                ExecuteCategory = this.ExecuteCategory,
                AbilityCategoryID = this.Ability == null ? 0 : this.Ability.AbilityCategory.ID,
                PropID = PropID,
                param = new System.Object[] { this.value }
            };
        }

        public override void Init(BuffStuct buffStuct)
        {
            // KeepTime holds the seconds left; adding the local Time.time rebuilds an end time on
            // this client's clock.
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
