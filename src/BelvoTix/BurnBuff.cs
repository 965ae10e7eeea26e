using UnityEngine;

namespace BelvoTix
{
    public class BurnBuff : Buff
    {
        public int value;

        /// <summary>
        /// The first application deals one tick straight away; executeInterval then deals the rest
        /// of the periodic ticks.
        /// </summary>
        public override void execute(Unit unit)
        {
            unit.TakeDamage(value, ParentUnit);
        }

        public override void executeInterval(Unit unit)
        {
            unit.TakeDamage(value, ParentUnit);
        }

        public override void removeFrom(Unit unit)
        {
            
        }
    }
}
