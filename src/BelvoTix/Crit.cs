/*
 * Sets the caster's CritChance to Params[0] when run against targets; the targets themselves are
 * not used.
 */
using System;
using UnityEngine;

namespace BelvoTix
{
    public class Crit : Ability
    {
        public Crit()
        {
            
        }

        public override void execute(object[] targets)
        {
            float power = Convert.ToSingle(Params[0]);
            ReleaseUnit.CritChance = power;
        }
    }
}
