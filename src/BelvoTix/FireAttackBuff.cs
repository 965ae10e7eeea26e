using UnityEngine;

namespace BelvoTix
{
    public class FireAttackBuff : Buff
    {
        public FireAttackBuff()
        {
            
        }

        /// <summary>
        /// This buff is purely visual: it shows the fire effect on tanks and changes no stats.
        /// </summary>
        public override void execute(Unit unit)
        {
            if (unit is Tank)
            {
                ((Tank)unit).GetComponent<TankFX>().ShowFX(FX.Fire);
            }
        }

        public override void removeFrom(Unit unit)
        {
            
        }
    }
}
