/*
 * Heals a unit by value once when applied and again on each interval tick; removal undoes nothing.
 */
using UnityEngine;

namespace BelvoTix
{
    public class AddLifeBuff : Buff
    {
        public int value;
        
        public override void execute(Unit unit)
        {
            unit.AddLife(value);
        }

        public override void executeInterval(Unit unit)
        {
            unit.AddLife(value);
        }

        public override void removeFrom(Unit unit)
        {
        }
    }
}
