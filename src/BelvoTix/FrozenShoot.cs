/*
 * On a hit, rolls the Params[0] chance to slow the target with a DecelerateBuff whose value is
 * Params[1] and which lasts Params[2] seconds.
 */
using System;
using UnityEngine;

namespace BelvoTix
{
    public class FrozenShoot : Ability
    {
        public FrozenShoot()
        {
            
        }

        public override void execute(object[] targets)
        {
            Unit tar = targets[0] as Unit;
            float probability = Convert.ToSingle(Params[0]);
            float speedRate = Convert.ToSingle(Params[1]);
            float range = Convert.ToSingle(Params[2]);
            // Random.Range(0, 1000) returns 0..999, so probability 0 never fires and 1.0 always
            // fires.
            int ra = UnityEngine.Random.Range(0, 1000);
            // Example: probability 0.25 gives 250 > ra, true for rolls 0 to 249, so 250 of the
            // 1000 outcomes slow the target.
            if (probability * 1000 > ra)
            {
                DecelerateBuff decelerateBuff  = new DecelerateBuff();
                decelerateBuff.EndTime = Time.time + range;
                decelerateBuff.value = speedRate;
                decelerateBuff.ExecuteCategory = ExecuteCategory.单次;
                decelerateBuff.Ability = this;
                tar.addBuff(decelerateBuff);
            }
        }
    }
}
