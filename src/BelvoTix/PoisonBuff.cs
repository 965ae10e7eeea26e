/*
 * Damages a unit by value when applied and again on each interval tick, with no source unit, and
 * shows a poison effect on tanks while active.
 */
using UnityEngine;

namespace BelvoTix
{
    public class PoisonBuff : Buff
    {
        public int value;

        public PoisonBuff()
        {

        }


        public override void execute(Unit unit)
        {
            if (unit is Tank )
            {
                unit.GetComponent<TankFX>().ShowFX(FX.Position);
            }
            unit.TakeDamage(value, null);
        }

        public override void executeInterval(Unit unit)
        {
            unit.TakeDamage(value, null);
        }
        public override void removeFrom(Unit unit)
        {
            if (unit is Tank )
            {
                unit.GetComponent<TankFX>().HideFX(FX.Position);
            }
        }
    }
}
