/*
 * Raises the caster's BulletSpeedBase by the fraction Params[0] each run; 0.2 turns 50 into 60,
 * and repeated runs compound.
 */
using System;
using UnityEngine;

namespace BelvoTix
{
    public class ElectromagneticCatapult : Ability
    {
        public ElectromagneticCatapult()
        {
            
        }

        public override void execute(object[] targets)
        {
            float power = Convert.ToSingle(Params[0]);
            ReleaseUnit.BulletSpeedBase += ReleaseUnit.BulletSpeedBase * power;
        }
    }
}
