/*
 * Applies a single-execution ViolentBuff to the caster for Params[2] seconds, with Params[0] as
 * its rate and Params[1] as hurt, tied to this ability.
 */
using System;
using UnityEngine;
using BelvoTix;

namespace BelvoTix
{
    public class Violent : Ability
    {
        public Violent()
        {
            
        }

        public override void execute()
        {
            float probability = Convert.ToSingle(Params[0]);
            int hurt = Convert.ToInt32(Params[1]);
            float range = Convert.ToSingle(Params[2]);
            ViolentBuff violentBuff  = new ViolentBuff();
            violentBuff.EndTime = Time.time + range;
            violentBuff.rate = probability;
            violentBuff.hurt = hurt;
            violentBuff.ExecuteCategory = ExecuteCategory.单次;
            violentBuff.Ability = this;
            ReleaseUnit.addBuff(violentBuff);
        }
    }
}
