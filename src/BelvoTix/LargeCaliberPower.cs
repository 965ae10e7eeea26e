/*
 * Applies a single-execution PowerBuff to the caster for Params[0] seconds with Params[1] as its
 * rate; the index order is the reverse of Ignite and FireSuppression, which read the duration
 * last.
 */
using System;
using UnityEngine;
using BelvoTix;

namespace BelvoTix
{
    public class LargeCaliberPower : Ability
    {
        public LargeCaliberPower()
        {
            
        }

        public override void execute()
        {
            float rate = Convert.ToSingle(Params[1]);
            float range = Convert.ToSingle(Params[0]);
            PowerBuff powerBuff  = new PowerBuff();
            powerBuff.EndTime = Time.time + range;
            // PowerBuff raises Power by rate times PowerBase while it lasts.
            powerBuff.rate = rate;
            powerBuff.ExecuteCategory = ExecuteCategory.单次;
            powerBuff.Ability = this;
            ReleaseUnit.addBuff(powerBuff);
        }
    }
}
