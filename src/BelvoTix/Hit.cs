using System;
using UnityEngine;
using BelvoTix;

namespace BelvoTix
{
    public class Hit : Ability
    {
        public Hit()
        {
            
        }

        public override void execute(object[] targets)
        {
            // Params[0] is the stun chance 0..1 and Params[1] the stun length; the rolls work as
            // in FrozenShoot, 0 never stunning.
            float probability = Convert.ToSingle(Params[0]);
            float range = Convert.ToSingle(Params[1]);
            Unit tar = targets[0] as Unit;
            int ra = UnityEngine.Random.Range(0, 1000);
            if (probability * 1000 > ra)
            {
                SwoonBuff swoonBuff  = new SwoonBuff();
                swoonBuff.EndTime = Time.time + range;
                swoonBuff.ExecuteCategory = ExecuteCategory.单次;
                swoonBuff.Ability = this;
                // addBuff is used here, so repeated hits can give the target more than one stun.
                tar.addBuff(swoonBuff);
            }
        }
    }
}
