/*
 * Sets the target burning with a periodic BurnBuff that deals Params[0] damage per one-second
 * interval for Params[1] seconds, with the caster as ParentUnit so damage is attributed to it.
 */
using System;
using UnityEngine;
using BelvoTix;

namespace BelvoTix
{
    public class Ignite : Ability
    {
        public Ignite()
        {
            
        }

        public override void execute(object[] targets)
        {
            Unit tar = targets[0] as Unit;
            int power = Convert.ToInt32(Params[0]);
            float range = Convert.ToSingle(Params[1]);
            BurnBuff burnBuff = new BurnBuff();
            burnBuff.ExecuteCategory = ExecuteCategory.周期;
            burnBuff.IntervalTime = 1;
            burnBuff.EndTime = Time.time + range;
            burnBuff.Ability = this;
            burnBuff.value = power;
            burnBuff.ParentUnit = ReleaseUnit;
            tar.addBuff(burnBuff);
        }
    }
}
