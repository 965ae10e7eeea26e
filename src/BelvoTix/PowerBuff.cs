using UnityEngine;

namespace BelvoTix
{
    public class PowerBuff : Buff
    {
        public float rate;
        /// <summary>
        /// Turns special bullets on and restarts their timer; rate is not read here and removeFrom
        /// reverts nothing.
        /// </summary>
        public override void execute(Unit unit)
        {
            if (unit is Tank) {
                ((Tank)unit).CreateSpecialBullet = true;
                ((Tank)unit).ResetSpecialBulletTime();
            }
        }

        public override void removeFrom(Unit unit)
        {
        }
    }
}
