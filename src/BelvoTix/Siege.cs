/*
 * Applies a single-execution SiegeBuff to the caster with Params[0] as dropInterval, Params[1] as
 * hurt and Params[2] as its duration in seconds, setting the caster as ParentUnit.
 */
using System;
using UnityEngine;
using BelvoTix;

namespace BelvoTix
{
    public class Siege : Ability
    {
        public Siege()
        {
            
        }

        public override void execute()
        {
            float dropInterval = Convert.ToSingle(Params[0]);
            int hurt = Convert.ToInt32(Params[1]);
            float range = Convert.ToSingle(Params[2]);
            SiegeBuff siegeBuff  = new SiegeBuff();
            siegeBuff.EndTime = Time.time + range;
            siegeBuff.dropInterval = dropInterval;
            siegeBuff.hurt = hurt;
            siegeBuff.ExecuteCategory = ExecuteCategory.单次;
            siegeBuff.Ability = this;
            siegeBuff.ParentUnit = ReleaseUnit;
            ReleaseUnit.addBuff(siegeBuff);
        }
    }
}
